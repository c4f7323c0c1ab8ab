/*
 * Spawns the enemy waves for one song and tracks score, lives and the game-over result. reset
 * seeds patMagicNumber from the song's magic number, derives per-run settings from it and builds
 * the pattern templates. Each frame process ends the game when the song (or trial limit) is over;
 * otherwise it counts down the wave timer and either calls launchWave or advances active pattern
 * instances. launchWave turns the bullets-per-sample ratio into a 0-99 difficulty, picks an
 * asteroid, boss, bulldog or normal wave and queues instances through firePat. processPat then
 * spawns ships from those instances, usually as a reflected pair.
 */
namespace AudioGame {
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


/// <summary>
/// One queued spawn run: each time processPat finds its timer below zero it spawns one ship (or a
/// pair) and advances shipNum; when shipNum reaches maxShips it clears inUse.
/// </summary>
public class CpatternInst
{
  public bool inUse = false;
  public EpatternType type;
  public float timer = 0.0f;
  public int difficulty = 0;
  public bool flip=false;
  public bool mirror=false;

  /// <summary>
  /// Choose how the second ship of a pair is reflected from the first: X only, Y only, or both axes
  /// when neither is set.
  /// </summary>
  public bool flipX2=false;
  public bool flipY2=false;

  public bool isAsteroid=false;
  public bool isMiniBoss=false;
  public bool isSuperBoss=false;
  public bool isBullDog=false;

  /// <summary>
  /// Ships spawned so far; it also multiplies the template's position and velocity increments, so
  /// later ships in a run start and aim further along.
  /// </summary>
  public int shipNum=0;
  public int maxShips = 0;

  public bool aimAtPlayer1 = false;

  /// <summary>
  /// Passed to createShip for the first ship; the second ship of a pair gets patId+1.
  /// </summary>
  public int patId = 0;
}

public class CgameMgr
{
  /// <summary>
  /// Wave timer defaults, counted down by game.frameTimeX; launchWave picks one per wave type.
  /// </summary>
  private const float waveTimerShip = 14.0f;
  private const float waveTimerAsteroid = 24.0f;
  private const float waveTimerMiniBoss = 28.0f;
  /// <summary>
  /// Clamp range for the bullets-per-sample ratio before launchWave maps it onto 0-90 difficulty.
  /// </summary>
  private const float minDiff = 0.7f;
  private const float maxDiff = 5.0f;
  /// <summary>
  /// Size of the instance ring; its value 50 is also used directly as a number in scoring,
  /// difficulty tests, the warning position and pattern increments, so changing it changes those.
  /// </summary>
  private const int   numPatInst = 50;

  private Game1 game = null;
  private float timer = 0.0f;
  private bool  gameOver = false;
  public EgameOverState gameOverState;
  public int waveNum = 0;
  private float percentComplete = 0.0f;

  private int patNum;

  private int songWaveNum;
  private int wavesToBombPickup;
  /// <summary>
  /// launchWave divides numBulletsTotal by numSamples to set difficulty and then zeroes both;
  /// process adds one sample per frame.
  /// </summary>
  public int numBulletsTotal=0;
  public int numSamples=0;
  /// <summary>
  /// Deterministic generator state: each incPatMagicNum call advances it, so adding or removing a
  /// call shifts every later choice for the song.
  /// </summary>
  private int patMagicNumber;

  /// <summary>
  /// Three distinct values in 13..16 cast to EshipElement, picked in reset.
  /// </summary>
  public EshipElement[] bossTurret = new EshipElement[3];
  public Edifficulty gameDifficulty = Edifficulty.Medium;
  private bool  lastWaveWasBoss = false;

  private bool aimAtPlayer1 = false;

  /// <summary>
  /// Templates indexed by EpatternType; createPattern fills indices 0 through bossPat, so bossPat
  /// must stay below 5.
  /// </summary>
  private Spattern[]   pat = new Spattern[5];
  private CpatternInst[] patInst = new CpatternInst[numPatInst];


  /// <summary>
  /// Copy of the latest wave's difficulty for other code.
  /// </summary>
  public int gDifficulty = 0;

  public  int  score=0;
  public  int  numLives=0;
  public  int  numSuperBombs = 0;
  public int rank = 0;

  /// <summary>
  /// firePat advances this before use, so slot 0 is used only after wrapping, and an active
  /// instance is overwritten once 50 newer ones are queued.
  /// </summary>
  private int patInstIdx = 0;

  public CgameMgr(Game1 gamePtr)
  {
    game = gamePtr;

    for (int i=0;i<numPatInst;i++)
    {
        patInst[i] = new CpatternInst();
        patInst[i].inUse=false;
    }
  }

  public bool isGameOver()
  {
    return (gameOver);
  }

  /// <summary>
  /// The order of the calls below matters, since each incPatMagicNum result feeds the next.
  /// </summary>
  public void reset()
  {
    numBulletsTotal=0;
    numSamples=0;
    timer = 0.5f;
    // The wave layout derives from this seed and waveNum; only AsteroidB velocities use game.rand.
    patMagicNumber = game.music.getSongMagicNumber();
    score=0;
    rank=game.rankMgr.getCurrentRank();

    // Rank 10 or more gives 3 lives instead of 2; rank 15 or more gives 2 super bombs instead of
    // 1.
    if (game.gameMgr.rank>=10)
      numLives=3;
    else
      numLives=2;

    if (game.gameMgr.rank>=15)
      numSuperBombs=2;
    else
      numSuperBombs=1;

    gameOver=false;
    gameOverState = EgameOverState.Lost;
    waveNum=0;

    patNum = 0;

    lastWaveWasBoss = false;
    percentComplete = 0.0f;
    gDifficulty = 0;

    incPatMagicNum();
    // 3 to 6, e.g. a remainder of 2 gives 5; launchWave divides the ship count by this and uses it
    // as the pattern count.
    songWaveNum = 3 + patMagicNumber%4;

    incPatMagicNum();
    // Waves until the next super bomb pickup, 4 to 7.
    wavesToBombPickup = 4 + patMagicNumber%4;

    incPatMagicNum();
    bossTurret[0]=(EshipElement)(13+patMagicNumber%4);

    incPatMagicNum();
    bossTurret[1]=(EshipElement)(13+patMagicNumber%4);

    incPatMagicNum();
    bossTurret[2]=(EshipElement)(13+patMagicNumber%4);

    // Turret 0 is kept and turrets 1 and 2 are redrawn until all three differ.
    while ((bossTurret[0] == bossTurret[1]) ||
           (bossTurret[0] == bossTurret[2]) ||
           (bossTurret[1] == bossTurret[2]))
    {
      incPatMagicNum();
      bossTurret[1]=(EshipElement)(13+patMagicNumber%4);
      incPatMagicNum();
      bossTurret[2]=(EshipElement)(13+patMagicNumber%4);
    }

    foreach (CpatternInst pInst in patInst)
        pInst.inUse=false;

    // Builds every template including bossPat, whose positions createBossPattern later overwrites.
    for (int i=0;i<=(int)EpatternType.bossPat;i++)
      createPattern((EpatternType)i);
  }

  public void process()
  {
    if (gameOver)
      return;

    bool  doingMissionCompleteAni=false;

    // In trial mode, built-in songs with index below 3 are exempt from the cut-off below; any
    // other song ends once getSongFloatLeft exceeds 0.5.
    if ((game.isTrialMode) &&
        (!game.music.currFromMediaLibrary) &&
        (game.music.getCurrSongIdx()<3))
    {
        doingMissionCompleteAni=true;
    }

    if ((!doingMissionCompleteAni)&&
        (game.isTrialMode) &&
        (game.music.getSongFloatLeft()>0.5f))
    {
        // Each active ship fires a super bomb before the game ends.
        game.shipMgr.ship[0].doSuperBomb();

        if (game.coopMode)
        {
          game.shipMgr.ship[1].doSuperBomb();
        }

        setGameOver(true);
        return;
    }

    if (game.music.songFinished())
    {
        game.shipMgr.ship[0].doSuperBomb();

        if (game.coopMode)
        {
          game.shipMgr.ship[1].doSuperBomb();
        }

        setGameOver(true);
        return;
    }

    // When the timer expires, that frame runs launchWave instead of processPat.
    timer-=game.frameTimeX;

    numSamples++;

    // launchWave may replace this default with the asteroid, boss or first-wave timer.
    if (timer<0.0f)
    {
      // reset timer
      timer = waveTimerShip;
      launchWave();
    }
    else
      processPat();
  }


  private void firePat(EpatternType type,bool isAsteroid, bool isMiniBoss, bool isSuperBoss, bool isBullDog,  int difficulty, int maxShips, float startDelay, bool flip, bool mirror, bool bAimAtPlayer1)
  {
    // Only non-asteroid, non-boss patterns get a wave track; a mirrored one registers two
    // consecutive ids.
    if ((isAsteroid == false) && (isMiniBoss == false))
    {
      patNum++;

      game.waveBusterMgr.addWaveTrack(patNum,maxShips);
      if (mirror)
      {
        patNum++;
        game.waveBusterMgr.addWaveTrack(patNum,maxShips);
      }
    }

    // Ring-buffer slot choice that ignores inUse.
    patInstIdx = (patInstIdx+1)%numPatInst;

    int idx = patInstIdx;

    patInst[idx].inUse=true;
    patInst[idx].patId = patNum;
    patInst[idx].timer=0.0f;
    patInst[idx].type=type;
    patInst[idx].shipNum=0;
    patInst[idx].mirror=mirror;
    patInst[idx].flip=flip;
    patInst[idx].difficulty=difficulty;
    patInst[idx].isAsteroid=isAsteroid;
    patInst[idx].isMiniBoss=isMiniBoss;
    patInst[idx].isSuperBoss=isSuperBoss;
    patInst[idx].isBullDog=isBullDog;
    patInst[idx].timer=startDelay;
    patInst[idx].maxShips = maxShips;
    patInst[idx].aimAtPlayer1 = bAimAtPlayer1;

    patInst[idx].flipX2=false;
    patInst[idx].flipY2=false;
    // Varies per call because launchWave advances the number before each pattern: remainder 0
    // reflects the second ship on both axes, 1 on X, 2 on Y.
    switch (patMagicNumber%3)
    {
      case 1:patInst[idx].flipX2=true;break;
      case 2:patInst[idx].flipY2=true;break;
    }
  }

  private void processPat()
  {
     foreach (CpatternInst pInst in patInst)
     {
       if (pInst.inUse)
       {
         int patIdx = (int)pInst.type;

         pInst.timer-=game.frameTimeX;

         // After spawning, the timer is reloaded with the template's fireDelay.
         if ((pInst.timer<0.0f))
         {
           // While a player is invincible, ordinary runs count ships without spawning them; the
           // timer is not reloaded, so one ship per frame is skipped until the run ends.
           if ((pInst.isMiniBoss==false)&&(game.isEitherPlayerInvincible()))
           {
             pInst.shipNum++;
             if (pInst.shipNum==pInst.maxShips)
                 pInst.inUse = false;
           }
           else
           {
             float overlap=0.0f;

             Spattern lPat = pat[patIdx], rPat;

             // Bulldogs aim at their own start point and, with fireDelay 0, spawn on consecutive
             // frames.
             if (pInst.isBullDog==true)
             {
               lPat.endX = lPat.startX;
               lPat.endY = lPat.startY;
               lPat.fireDelay = 0.0f;
            }

             // Reflects across the screen width, e.g. width 1280 and startX 100 give 1180, and
             // negates the matching increments and velocities.
             if (pInst.mirror)
             {
                lPat.endX = (int)Game1.width-lPat.endX;
                lPat.endXinc = -lPat.endXinc;

                lPat.incVelX = -lPat.incVelX;
                lPat.startVelX = -lPat.startVelX;

                lPat.startX = (int)Game1.width-lPat.startX;
                lPat.startXinc = -lPat.startXinc;
             }

             if (pInst.flip)
             {
                lPat.endY = (int)Game1.height-lPat.endY;
                lPat.endYinc = -lPat.endYinc;

                lPat.incVelY = -lPat.incVelY;
                lPat.startVelY = -lPat.startVelY;

                lPat.startY = (int)Game1.height-lPat.startY;
                lPat.startYinc = -lPat.startYinc;
             }

             // The second ship starts from the already mirrored or flipped first pattern and is
             // reflected again.
             rPat = lPat;

             if (pInst.flipX2)
             {
                rPat.endX = (int)Game1.width-rPat.endX;
                rPat.endXinc = -rPat.endXinc;

                rPat.incVelX = -rPat.incVelX;
                rPat.startVelX = -rPat.startVelX;

                rPat.startX = (int)Game1.width-rPat.startX;
                rPat.startXinc = -rPat.startXinc;
             }
             else
             if (pInst.flipY2)
             {
                rPat.endY = (int)Game1.height-rPat.endY;
                rPat.endYinc = -rPat.endYinc;

                rPat.incVelY = -rPat.incVelY;
                rPat.startVelY = -rPat.startVelY;

                rPat.startY = (int)Game1.height-rPat.startY;
                rPat.startYinc = -rPat.startYinc;
             }
             else
             {
                rPat.endX = (int)Game1.width-rPat.endX;
                rPat.endXinc = -rPat.endXinc;

                rPat.incVelX = -rPat.incVelX;
                rPat.startVelX = -rPat.startVelX;

                rPat.startX = (int)Game1.width-rPat.startX;
                rPat.startXinc = -rPat.startXinc;

                rPat.endY = (int)Game1.height-rPat.endY;
                rPat.endYinc = -rPat.endYinc;

                rPat.incVelY = -rPat.incVelY;
                rPat.startVelY = -rPat.startVelY;

                rPat.startY = (int)Game1.height-rPat.startY;
                rPat.startYinc = -rPat.startYinc;
             }

             pInst.timer = lPat.fireDelay;

             EshipType   shipType;

             if (pInst.isBullDog)
             {
               shipType = EshipType.BullDog;
             }
             else
             if (pInst.isSuperBoss)
             {
               shipType = EshipType.SuperBoss;
             }
             else
             if (pInst.isMiniBoss)
             {
               shipType = EshipType.MiniBoss;
             }
             else
               shipType = getShipType(pInst.difficulty, pInst.shipNum, pInst.isAsteroid);

             // e.g. startX 300, startXinc -10, shipNum 3 gives 270.
             int X = lPat.startX+(lPat.startXinc*pInst.shipNum);
             int Y = lPat.startY+(lPat.startYinc*pInst.shipNum);

             // Pushes the spawn point off-screen on both axes: 300 on a 1280 width becomes -safeX,
             // and 900 becomes at least 1280+safeX.
             if (X<Game1.width/2)
               X = (int)System.Math.Min(X,-game.safeX);
             else
               X = (int)System.Math.Max(X,Game1.width+game.safeX);

             if (Y<Game1.height/2)
               Y = (int)System.Math.Min(Y,-game.safeY);
             else
               Y = (int)System.Math.Max(Y,Game1.height+game.safeY);

             int idx = game.shipMgr.createShip(shipType,false,X,Y,pInst.patId,overlap,pInst.aimAtPlayer1);

             // Mini bosses alternate the aim flag passed to createShip at each spawn.
             if (pInst.isMiniBoss)
               pInst.aimAtPlayer1 = !pInst.aimAtPlayer1;

             // The aim point, unlike the start, is clamped inside the safe area.
             X = lPat.endX+(lPat.endXinc*pInst.shipNum);
             Y = lPat.endY+(lPat.endYinc*pInst.shipNum);

             X = (int)System.Math.Max(X,game.safeX);
             X = (int)System.Math.Min(X,Game1.width-game.safeX);
             Y = (int)System.Math.Max(Y,game.safeY);
             Y = (int)System.Math.Min(Y,Game1.height-game.safeY);

             game.vecTmp.X = X;
             game.vecTmp.Y = Y;
             game.shipMgr.ship[idx].setAimPos(game.vecTmp);

             float sVelX = lPat.startVelX+(lPat.incVelX*pInst.shipNum);
             float sVelY = lPat.startVelY+(lPat.incVelY*pInst.shipNum);

             // Large asteroids ignore the template and get a random velocity in [-3,3) per axis.
             if (shipType == EshipType.AsteroidB)
             {
               sVelX = (float)game.rand.NextDouble()*6-3;
               sVelY = (float)game.rand.NextDouble()*6-3;
             }

             game.vecTmp.X = sVelX;
             game.vecTmp.Y = sVelY;
             game.shipMgr.ship[idx].setVel(game.vecTmp);

             bool doRightWing=true;

             // A mini boss spawns a second copy only in mirrored patterns, and none while either
             // player is invincible.
             if ((pInst.isMiniBoss==true)&&((pInst.mirror==false)||game.isEitherPlayerInvincible()))
               doRightWing=false;

             if (doRightWing)
             {
               X = rPat.startX+rPat.startXinc*pInst.shipNum;
               Y = rPat.startY+rPat.startYinc*pInst.shipNum;

               if (X<Game1.width/2)
                 X = (int)System.Math.Min(X,-game.safeX);
               else
                 X = (int)System.Math.Max(X,Game1.width+game.safeX);

               if (Y<Game1.height/2)
                 Y = (int)System.Math.Min(Y,-game.safeY);
               else
                 Y = (int)System.Math.Max(Y,Game1.height+game.safeY);

                if (!game.isEitherPlayerInvincible())
                  idx = game.shipMgr.createShip(shipType,false,X,Y,pInst.patId+1,overlap,pInst.aimAtPlayer1);

               X = rPat.endX+rPat.endXinc*pInst.shipNum;
               Y = rPat.endY+rPat.endYinc*pInst.shipNum;

               X = (int)System.Math.Max(X,game.safeX);
               X = (int)System.Math.Min(X,Game1.width-game.safeX);
               Y = (int)System.Math.Max(Y,game.safeY);
               Y = (int)System.Math.Min(Y,Game1.height-game.safeY);

               game.vecTmp.X = X;
               game.vecTmp.Y = Y;
               game.shipMgr.ship[idx].setAimPos(game.vecTmp);

               sVelX = rPat.startVelX+(rPat.incVelX*pInst.shipNum);
               sVelY = rPat.startVelY+(rPat.incVelY*pInst.shipNum);

               if (shipType == EshipType.AsteroidB)
               {
                 sVelX = (float)game.rand.NextDouble()*6-3;
                 sVelY = (float)game.rand.NextDouble()*6-3;
               }

               game.vecTmp.X = sVelX;
               game.vecTmp.Y = sVelY;
               game.shipMgr.ship[idx].setVel(game.vecTmp);

             }

             // maxShips is at least 1, so the run ends after its last ship.
             pInst.shipNum ++;
             if (pInst.shipNum==pInst.maxShips)
                 pInst.inUse = false;
           }
         }
       }
     }
  }

  private void launchWave()
  {
      int difficulty;
      int maxShipInst;
      float dFactor;

      bool doFlip = false;

      bool doMirror = false;
      bool isBullDog = false;

      incPatMagicNum();
      // Saved and restored at the end, so each wave advances the persistent sequence by one step
      // however many values the wave drew.
      int oldNum = patMagicNumber;
      incPatMagicNum();


      if (patMagicNumber%2==1)
        doMirror=true;
      incPatMagicNum();
      if (patMagicNumber%2==1)
        doFlip=true;

      game.colourMgr.createNewColours();

      // numSamples is at least 1 here because process counts the frame before calling launchWave.
      dFactor = (float)numBulletsTotal / (float)numSamples;

      dFactor=System.Math.Min(dFactor,maxDiff);
      dFactor=System.Math.Max(dFactor,minDiff);

      dFactor-=minDiff;

      dFactor/=(maxDiff-minDiff);

      // e.g. ratio 2.85 gives (2.85-0.7)/4.3 = 0.5 and difficulty 45.
      difficulty = (int)(dFactor*(float)90);

      // Eases the wave after a boss.
      if (lastWaveWasBoss)
        difficulty-=30;

      // hard coded songs dificulty do not get harder from wave to wave
      // only downloaded songs do
      if (game.music.currFromMediaLibrary)
          difficulty += System.Math.Min(waveNum*5,25);
      else
          difficulty+=30;

      difficulty = (int)System.Math.Min(99,difficulty);
      difficulty = (int)System.Math.Max(0,difficulty);

      gDifficulty = difficulty;

      // e.g. difficulty 45 gives 22 ships, divided by songWaveNum 5 gives 4; Hard makes it 6, Easy
      // 1.
      maxShipInst = (int)(10 + difficulty/3.5f);

      int numPats;
      int pType;

      int iSongWaveNum = songWaveNum;

      maxShipInst /= iSongWaveNum;

      if (gameDifficulty == Edifficulty.Easy)
      {
        maxShipInst = (int)(maxShipInst / 2.5f);
      }
      else
      if (gameDifficulty == Edifficulty.Hard)
      {
        maxShipInst = (int)(maxShipInst * 1.5f);
      } else if (gameDifficulty == Edifficulty.Insane)
      {
        maxShipInst = (int)(maxShipInst * 2.0f);
        iSongWaveNum++;
      }

      // Easy can round to zero, so at least one ship per pattern.
      maxShipInst = System.Math.Max(1,maxShipInst);

      incPatMagicNum();
      bool doAsteroid;

      // Asteroids on the first wave or when the remainder of 5 is zero.
      if ((patMagicNumber%5==0) || (waveNum==0))
      {
        doAsteroid = true;

        // The first wave is a short opener: one pattern of 2 asteroids and a 10-unit timer.
        if (waveNum==0)
        {
          timer = 10.0f;

          iSongWaveNum = 1;
          maxShipInst  = 2;
        }
        else
        {
          timer = waveTimerAsteroid;

          if (gameDifficulty == Edifficulty.Insane)
          {
              maxShipInst  = (int)(maxShipInst * 1.5f);
          }

          if (difficulty>90)
          {
            iSongWaveNum = 2;
            maxShipInst /= 2;
            maxShipInst = System.Math.Max(5,maxShipInst);
          }
          else
          if (difficulty>70)
          {
            iSongWaveNum = 2;
            maxShipInst /= 3;
            maxShipInst = System.Math.Max(4,maxShipInst);
          }
          else
          {
            iSongWaveNum = 2;
            maxShipInst /= 3;
            maxShipInst = System.Math.Max(3,maxShipInst);
          }
        }
      }
      else
      {
        doAsteroid =false;
      }

      incPatMagicNum();

      // A boss needs a non-boss previous wave, waveNum above 1, a remainder of 6 that is zero, and
      // getSongFloatLeft below 0.8.
      if ((!lastWaveWasBoss)&&(waveNum>1)&&
          (patMagicNumber%6==0) &&
          (game.music.getSongFloatLeft()<0.8f))
      {
        bool bSuperBoss = false;
        string sWarning = strings.Warning;

        // Stamps the warning twice at one spot with colours 0 and 1, placed 50 (numPatInst's
        // value) plus safeY above the bottom edge.
        game.spotEffectMgr.doStampOutEffect(sWarning,null,new Vector2(Game1.width/2,Game1.height-(game.safeY+numPatInst)), game.colourMgr.getColour(0),0.0f, 1.0f, 2.0f,false);
        game.spotEffectMgr.doStampOutEffect(sWarning,null,new Vector2(Game1.width/2,Game1.height-(game.safeY+numPatInst)), game.colourMgr.getColour(1),0.0f, 1.0f, 1.9f,true);

        lastWaveWasBoss = true;
        incPatMagicNum();
        // Easy never gets a super boss; Medium needs remainder 5-9 or difficulty above 90, and
        // Hard or Insane remainder 5-9 or difficulty above 80.
        if ((difficulty<numPatInst)&&(gameDifficulty == Edifficulty.Easy))
          bSuperBoss=false;
        else
        if (gameDifficulty == Edifficulty.Medium)
        {
          if ((patMagicNumber%10>=5)||(difficulty>90))
            bSuperBoss=true;
        }
        else
        if (gameDifficulty == Edifficulty.Hard)
        {
          if ((patMagicNumber%10>=5)||(difficulty>80))
            bSuperBoss=true;
        } else
        if (gameDifficulty == Edifficulty.Insane)
        {
          if ((patMagicNumber%10>=5)||(difficulty>80))
            bSuperBoss=true;
        }

        // Only the boss start and end points are redrawn; increments, velocities and fireDelay
        // stay from reset's createPattern.
        createBossPattern(bSuperBoss);

        // Each boss run spawns one boss after 5 units; mirror true adds the second copy, which
        // happens on Insane or when difficulty is 40+ and not Easy.
        if (bSuperBoss)
        {
          firePat(EpatternType.bossPat,false,true,bSuperBoss,false,difficulty,1,5.0f,doFlip,false,false );
          timer = waveTimerMiniBoss*1.5f;
        }
        else
        {
          if ((difficulty<40)||(gameDifficulty == Edifficulty.Easy))
          {
            if (gameDifficulty != Edifficulty.Insane)
            {
              firePat(EpatternType.bossPat,false,true,bSuperBoss,false,difficulty,1,5.0f,doFlip,false,false );
              if (gameDifficulty != Edifficulty.Easy)
                timer = waveTimerMiniBoss*0.6f;
              else
                timer = waveTimerMiniBoss;
            }
            else
            {
              firePat(EpatternType.bossPat,false,true,bSuperBoss,false,difficulty,1,5.0f,doFlip,true,false );
              timer = waveTimerMiniBoss;
            }
          }
          else
          {
            firePat(EpatternType.bossPat,false,true,bSuperBoss,false,difficulty,1,5.0f,doFlip,true,false );
            timer = waveTimerMiniBoss;
          }
        }

        // The loop below still runs once, adding one ordinary pattern with no start delay.
        iSongWaveNum = 1;
      }
      else
      {
          lastWaveWasBoss = false;

          // Uses the same number as the boss test; bulldogs need waveNum above 1, remainder above
          // 70 of 100 and difficulty above 50, and come as one unmirrored run of 3 to 8.
          if ((waveNum>1) &&
              (patMagicNumber%100>70)&&
              (difficulty>numPatInst))
          {
            isBullDog = true;
            maxShipInst = (int)(maxShipInst / 1.2f);
            maxShipInst = System.Math.Max(3,maxShipInst);
            maxShipInst = System.Math.Min(8,maxShipInst);
            iSongWaveNum = 1;
            doMirror = false;

            timer = waveTimerShip;
          }
      }

      for (int i=0;i<iSongWaveNum;i++)
      {
        incPatMagicNum();

        // A 1-in-20 chance turns the last pattern into a 2-ship asteroid run.
        if ((patMagicNumber%20==1) && (i==iSongWaveNum-1))
        {
          doAsteroid=true;
          maxShipInst = 2;
        }

        incPatMagicNum();
        // Any pattern type below bossPat.
        numPats = (patMagicNumber%(int)EpatternType.bossPat);
        pType=numPats;

        // Staggers starts: with timer 14 and 5 patterns, extendDelay is 14/6 ≈ 2.33, so patterns
        // begin at 0, 2.33, 4.67 and so on.
        float extendDelay = timer/(iSongWaveNum+1);

        firePat((EpatternType)pType,doAsteroid,false,false,isBullDog, difficulty,maxShipInst,i*extendDelay,doFlip,doMirror,aimAtPlayer1);

        // Alternates target across patterns and carries over into the next wave.
        aimAtPlayer1 = !aimAtPlayer1;
      }

      numSamples=0;
      numBulletsTotal=0;
      waveNum++;
      wavesToBombPickup--;

      // Drops a super bomb pickup at the top centre, then schedules the next in 4 to 7 waves.
      if (wavesToBombPickup==0)
      {
          game.multiplierMgr.addPickUp(new Vector2(Game1.width*0.5f,0.0f),pickupType.superBomb,true);
          wavesToBombPickup = 4 + patMagicNumber%4;
      }


      setPatMagicNum(oldNum);
  }

  /// <summary>
  /// Maps a 0-99 difficulty and position in the run to Scout, ArmedScout or Fighter, or AsteroidB
  /// for asteroid runs.
  /// </summary>
  private EshipType getShipType(int difficulty, int shipNum, bool isAsteroid)
  {
    EshipType   shipType = EshipType.AsteroidS;

    int [,]waves = new int [10,5] {
      { 1, 1, 1, 1, 1 },
      { 1, 1, 2, 1, 1 },
      { 1, 2, 1, 2, 1 },
      { 2, 1, 2, 1, 2 },
      { 2, 1, 2, 1, 2 },
      { 2, 2, 1, 2, 2 },
      { 2, 3, 2, 3, 2 },
      { 3, 2, 2, 2, 3 },
      { 2, 3, 2, 3, 2 },
      { 3, 3, 3, 3, 3 }
    };

    // Scaled and capped, e.g. 45 becomes 67.
    difficulty = (int)(difficulty * 1.5f);

    if (difficulty>99)
        difficulty = 99;

    if (isAsteroid)
    {
      shipType = EshipType.AsteroidB;
    }
    else
    {
      // With 67 the row limit is 6 and magic%7 picks any row 0..6, so higher difficulty unlocks
      // later, tougher rows; the column cycles with shipNum%5.
      int idx = difficulty / 10;
      idx = patMagicNumber%(idx+1);

      switch (waves[idx,shipNum%5])
      {
        case 1:shipType = EshipType.Scout;break;
        case 2:shipType = EshipType.ArmedScout;break;
        case 3:shipType = EshipType.Fighter;break;
      }
    }

    return (shipType);
  }

  /// <summary>
  /// numLives counts spare lives: losing one with none left ends the game.
  /// </summary>
  public void decLives()
  {
    if (numLives==0)
      setGameOver(true);
    else
      numLives--;
  }

  public void incScore(EshipType shipType)
  {
    // Kills while either player is dying score nothing.
    if (game.isEitherPlayersDying())
      return;

    int points = 0;

    // Base points times the multiplier, e.g. ArmedScout with multiplier 3 on Hard gives 25*3*2 =
    // 150; an unknown type reports an error and adds 0.
    switch (shipType)
    {
      case EshipType.Fighter:       points = numPatInst*game.multiplierMgr.getMultiplier();break;
      case EshipType.AsteroidB:     points =            game.multiplierMgr.getMultiplier();break;
      case EshipType.AsteroidM:     points =       2 *  game.multiplierMgr.getMultiplier();break;
      case EshipType.AsteroidS:     points =       5 *  game.multiplierMgr.getMultiplier();break;
      case EshipType.Scout:         points =      10 *  game.multiplierMgr.getMultiplier();break;
      case EshipType.ArmedScout:    points =      25 *  game.multiplierMgr.getMultiplier();break;
      case EshipType.MiniBoss:      points =     200 *  game.multiplierMgr.getMultiplier();game.achievementMgr.checkKill8Bosses();break;
      case EshipType.BossMissile:   points =            game.multiplierMgr.getMultiplier();break;
      case EshipType.BossMissile2:  points =            game.multiplierMgr.getMultiplier();break;
      case EshipType.SuperBoss:     points =     500 *  game.multiplierMgr.getMultiplier();game.achievementMgr.checkKill8Bosses();break;
      case EshipType.BullDog:       points =      30 *  game.multiplierMgr.getMultiplier();break;

      default:
        game.error("Unknown Ship Type");
        break;
    }

    if (gameDifficulty == Edifficulty.Easy)
      points = (int)(points * 0.5f);
    else
    if (gameDifficulty == Edifficulty.Medium)
      points = (int)(points * 1.0f);
    else
    if (gameDifficulty == Edifficulty.Hard)
      points = (int)(points * 2.0f);
    else
    if (gameDifficulty == Edifficulty.Insane)
      points = (int)(points * 4.0f);

    score += points;

    game.statsMgr.incPointsScored(points);

    game.achievementMgr.check100KillStrek();

  }

  /// <summary>
  /// Records the result: a finished song sets percentComplete 1 and Completed or Perfect; otherwise
  /// Lost with getSongFloatLeft as the progress.
  /// </summary>
  public void setGameOver(bool state)
  {
    gameOver=state;

    if (game.music.songFinished())
    {
      percentComplete = 1.0f;
      // Perfect needs exactly 3 lives at the end, the reset value only at rank 10 or more.
      if (game.gameMgr.numLives==3)
        gameOverState = EgameOverState.Perfect;
      else
        gameOverState = EgameOverState.Completed;
    }
    else
    {
      percentComplete = game.music.getSongFloatLeft();
      gameOverState = EgameOverState.Lost;
    }
  }

  public float getPercentComplete()
  {
     return (percentComplete);
  }

  /// <summary>
  /// Boss start lies on the top edge within the first third of the width, or on the left edge
  /// within the first third of the height; a later draw may move it to the bottom.
  /// </summary>
  private void createBossPattern(bool superBoss)
  {
    int idx = (int)EpatternType.bossPat;

    incPatMagicNum();
    if (patMagicNumber%2==0)
    {
      pat[idx].startX = patMagicNumber%(Game1.width/3);
      pat[idx].startY = -game.safeY*2;
    }
    else
    {
      pat[idx].startX = -game.safeX*2;
      pat[idx].startY = patMagicNumber%(Game1.height/3);
    }

    incPatMagicNum();
    if (patMagicNumber%2==0)
      pat[idx].startY = (int)Game1.height-pat[idx].startY;

    // Super bosses end at half height and mini bosses at a quarter; each axis may then be
    // reflected, and super bosses may also reflect the start.
    if (superBoss)
    {
      pat[idx].endX = Game1.width/4;
      pat[idx].endY = Game1.height/2;

    incPatMagicNum();
      if (patMagicNumber%2==0)
        pat[idx].endX = (int)Game1.width-pat[idx].endX;
    incPatMagicNum();
      if (patMagicNumber%2==0)
        pat[idx].endY = (int)Game1.height-pat[idx].endY;

    incPatMagicNum();
      if (patMagicNumber%2==0)
        pat[idx].startX = (int)Game1.width-pat[idx].startX;
    incPatMagicNum();
      if (patMagicNumber%2==0)
        pat[idx].startY = (int)Game1.height-pat[idx].startY;
    }
    else
    {
      pat[idx].endX = Game1.width/4;
      pat[idx].endY = Game1.height/4;

      incPatMagicNum();
      if (patMagicNumber%2==0)
        pat[idx].endX = (int)Game1.width-pat[idx].endX;
      incPatMagicNum();
      if (patMagicNumber%2==0)
        pat[idx].endY = (int)Game1.height-pat[idx].endY;

    }
  }

  /// <summary>
  /// Fills one template from consecutive draws; ranges below assume a non-negative number.
  /// </summary>
  private void createPattern(EpatternType type)
  {
    int idx = (int)type;

    incPatMagicNum();
    if (patMagicNumber%2==0)
    {
      incPatMagicNum();
      pat[idx].startX = patMagicNumber%(int)(Game1.width);
      pat[idx].startY = -game.safeY*2;
    }
    else
    {
      incPatMagicNum();
      pat[idx].startX = -game.safeX*2;
      pat[idx].startY = patMagicNumber%(int)(Game1.height);
    }

    incPatMagicNum();
    if (patMagicNumber%2==0)
      pat[idx].startY = (int)(Game1.height)-pat[idx].startY;

    incPatMagicNum();
    // Per-ship start offset of -25 to 24.
    pat[idx].startXinc = patMagicNumber%numPatInst;pat[idx].startXinc-=(numPatInst/2);

    incPatMagicNum();
    pat[idx].startYinc = patMagicNumber%numPatInst;pat[idx].startYinc-=(numPatInst/2);

    incPatMagicNum();
    // (remainder of 10 minus 5) halved, giving a small value centred near zero.
    pat[idx].startVelX = patMagicNumber%10; pat[idx].startVelX -= 5;pat[idx].startVelX/=2;
    incPatMagicNum();
    pat[idx].incVelX   = patMagicNumber%10; pat[idx].incVelX -= 5;pat[idx].incVelX/=2;

    incPatMagicNum();
    pat[idx].startVelY = patMagicNumber%10; pat[idx].startVelY -= 5;pat[idx].startVelY/=2;
    incPatMagicNum();
    pat[idx].incVelY   = patMagicNumber%10; pat[idx].incVelY -= 5;pat[idx].incVelY/=2;

    // End point at 200..1079 by 200..519, with per-ship steps of -75..74 below.
    incPatMagicNum();pat[idx].endX = 200 +patMagicNumber%880;
    incPatMagicNum();pat[idx].endY = 200 +patMagicNumber%320;

    incPatMagicNum();pat[idx].endXinc = patMagicNumber%150-75;
    incPatMagicNum();pat[idx].endYinc = patMagicNumber%150-75;

    // From 0.11 up to about 0.517, e.g. remainder 9 gives 9/27+0.11 ≈ 0.443.
    incPatMagicNum();pat[idx].fireDelay = (patMagicNumber%12)/27.0f+0.11f;
  }

  /// <summary>
  /// Advances the state: x becomes (int)(x*1.3)+1+song magic+waveNum, e.g. 100 with song magic 7
  /// and wave 2 gives 140.
  /// </summary>
  private void incPatMagicNum()
  {
    patMagicNumber = (int)(patMagicNumber * 1.3f);
    patMagicNumber ++;
    patMagicNumber += game.music.getSongMagicNumber() + waveNum;

    // If growth turns the value negative, it restarts from (song magic + waveNum*33)*5.
    if (patMagicNumber<0)
    {
      patMagicNumber = game.music.getSongMagicNumber() + waveNum * 33;
      patMagicNumber *= 5;
    }
  }

  public int getMagicNum()
  {
    return (patMagicNumber);
  }

  /// <summary>
  /// launchWave uses this to rewind the sequence after a wave.
  /// </summary>
  private void setPatMagicNum(int n)
  {
    patMagicNumber = n;
  }

}
}
