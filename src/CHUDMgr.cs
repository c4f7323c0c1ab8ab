/*
 * Draws the in-game heads-up display and tracks two per-song records: beating the stored high
 * score and passing the stored completion point. openHUD must run before a song starts, because it
 * loads the stored records from game.music and sets the timers and bar geometry that process and
 * draw read. process runs each frame; it stamps record messages once, counts down to the game-over
 * screen and eases the pickup bars toward their targets. draw then renders the song progress bar,
 * title, score column and the volume and weapon-power bars. volUpTimer and powUpTimer are public
 * and are counted down inside drawPowVol.
 */
#pragma warning disable 168

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace AudioGame
{
    public class CHUDMgr
    {
        /// <summary>
        /// Alpha applied to most HUD text, so labels stay faint over the playfield.
        /// </summary>
        private const byte txtAlpha = 70;

        /// <summary>
        /// Eased scale of the small logo; it only decays and re-grows while isBeatHazard is set.
        /// </summary>
        private float smallLogoScale = 1.0f;

        private Game1 game; //parent

        /// <summary>
        /// Starts as the stored song score and is raised to follow the live score once that passes
        /// it, so the HUD always shows the best seen so far.
        /// </summary>
        private Int32 currHighScore;
        /// <summary>
        /// When true, the "high score" stamp has already been shown, or is suppressed because no
        /// score was stored.
        /// </summary>
        private Boolean gotHighScore;
        private Boolean gotPercentComplete;

        /// <summary>
        /// flashTimer is the total remaining flash time in seconds; flashTimer2 cycles through 0.2
        /// s and sets the red phase of the progress bar.
        /// </summary>
        private float flashTimer;
        private float flashTimer2;

        /// <summary>
        /// Seconds to wait after game over before leaving the HUD.
        /// </summary>
        private float gameOverTimer;

        /// <summary>
        /// volProg and powProg are eased fill fractions, where 1.0 means five pickups.
        /// </summary>
        private float volProg;
        public float volUpTimer;
        private float powProg;
        public float powUpTimer;

        /// <summary>
        /// Bar geometry set in openHUD; with safeX 64 each bar is 526 px wide, and a 100 px gap is
        /// left around screen centre.
        /// </summary>
        Int32 powVolWidth;
        Int32 powVolSpace;
        Int32 powVolHeight;

        public CHUDMgr(Game1 gamePtr)
        {
            game = gamePtr;
        }

        public void openHUD()
        {
            // A stored score of 0 marks the record as already reached, so a first play never
            // stamps "high score".
            currHighScore = game.music.getCurrSongScore();
            if (currHighScore == 0) {
                gotHighScore = true;
            } else {
                gotHighScore = false;
            }

            // The same rule applies to completion: with no stored percentage there is no "new
            // track record" stamp.
            if (game.music.getCurrSongPercentComplete() == 0) {
                gotPercentComplete = true;
            } else {
                gotPercentComplete = false;
            }

            gameOverTimer = 2;

            flashTimer = 0;
            flashTimer2 = 0;

            volProg = 0;
            powProg = 0;

            // The volume bar runs from safeX to 640-powVolSpace, and the power bar from
            // 640+powVolSpace to 1280-safeX. The bars sit 5 px above the bottom safe margin; for
            // example, safeY 36 gives a bar top of 679.
            powVolSpace = 50;
            powVolWidth = 640 - (powVolSpace + game.safeX);
            powVolHeight = 720 - (game.safeY + 5);
        }

        public void process()
        {
            // Only the first time the live score passes the stored best is the stamp shown; later
            // frames just keep currHighScore in step with the score.
            if (currHighScore < game.gameMgr.score)
            {
                if (gotHighScore == false)
                {
                    Vector2 strPos = new Vector2();
                    gotHighScore = true;
                    // The stamp shows currHighScore before it is overwritten, so the value is the
                    // old best score.
                    String temstr = currHighScore.ToString();
                    game.convertNumToScore(ref temstr);
                    temstr = strings.HighScore + temstr;
                    strPos.X = 1280 / 2;
                    strPos.Y = game.safeY + 26 + 20;
                    game.spotEffectMgr.doStampOutEffect(temstr, null, strPos, game.colWhite, 0, .35f, 0, false);

                }
                currHighScore = game.gameMgr.score;
            }


            if (gotPercentComplete == false)
            {
                // A new record needs the song position (0..1) to pass the stored completion.
                if (game.music.getCurrSongPercentComplete() < game.music.getSongFloatLeft())
                {
                    Vector2 strPos = new Vector2();
                    gotPercentComplete = true;
                    String temstr = strings.NewTrackRecord;
                    strPos.X = 640;
                    strPos.Y = game.safeY + 26 + 20;
                    game.spotEffectMgr.doStampOutEffect(temstr, null, strPos, game.colWhite, 0, .35f, 0, false);

                    // Starts a 5 s flash of the progress bar, which drawSongProgress plays out.
                    flashTimer = 5;
                    flashTimer2 = .2f;
                }
            }

            if (game.gameMgr.isGameOver()) {
                // The wait is counted in frameTimeX, so the game-over screen appears about 2 s
                // after isGameOver first returns true.
                gameOverTimer -= game.frameTimeX;
                if (gameOverTimer < 0) {
                    if (Guide.IsTrialMode)
                    {
                        // Trial players see the unlock message first, with EgameMode.GameOver
                        // passed to setErrorMsg.
                        game.errorUI.setErrorMsg(strings.TrailModeGameOver, strings.UnlockMsg, EgameMode.GameOver);
                        game.setGameMode(EgameMode.Error);
                    }
                    else
                    {
                        game.setGameMode(EgameMode.GameOver);
                    }
                }
            }

            // The target fill is pickups/5, and each call moves 2% of the remaining gap. For
            // example, with 2 power pickups the target is 0.4 and the first step adds 0.008.
            float prog = (float)game.multiplierMgr.getNumPowPickups();
            prog /= 5;
            powProg += (prog - powProg) * .02f;

                prog = (float)game.multiplierMgr.getNumVolPickups();
                prog /= 5;
                volProg += (prog - volProg) * .02f;
        }


        /// <summary>
        /// Draw order matters only for overlap; the song bar comes first and the pickup bars and
        /// logo last.
        /// </summary>
        public void draw()
        {
            drawSongProgress();
            drawSongTitle();
            drawScore();
            drawPowVol();
        }

       

        /// <summary>
        /// Lays out a left-hand column from the top safe margin: score, multiplier, lives and super
        /// bombs. Each label is drawn small (0.35) and its value drawn below it at full scale.
        /// </summary>
        private void drawScore()
        {
            String temstr;
            String scorestr;
            Vector2 strPos = Vector2.Zero;

           
            scorestr = ((int)game.gameMgr.score).ToString();
            game.convertNumToScore(ref scorestr);

            //score
            temstr = strings.Score;
            strPos.X = game.safeX;
            strPos.Y = game.safeY + 40;
            Color tempCol = game.colWhite;
            tempCol.A = txtAlpha;
            game.drawString(temstr, strPos, .1f, tempCol, .35f,false,false,false,false);
            strPos.Y += 10;
            tempCol.A = txtAlpha;
            game.drawString(scorestr, strPos, .1f, tempCol, 1f,false,false,false,false);

            //multiplier
            temstr = strings.Multiplier;
            strPos.Y += 60;
            tempCol.A = txtAlpha;
            game.drawString(temstr, strPos, .1f, tempCol, .35f,false,false,false,false);
            temstr = "x" + game.multiplierMgr.getMultiplier();
            strPos.Y += 10;
            tempCol.A = txtAlpha;
            // The multiplier value is scaled by the pulse, so it swells when the multiplier
            // pulses.
            game.drawString(temstr, strPos, .1f, tempCol, 1f * game.multiplierMgr.getPulse(),false,false,false,false);

            //lives
            temstr = strings.Lives;
            strPos.Y += 60;
            tempCol.A = txtAlpha;
            game.drawString(temstr, strPos, .1f, tempCol, .35f,false,false,false,false);


            strPos.Y += 20;
            tempCol.A = txtAlpha;
            // Each life is a white-pixel square of scale 15, stepped 20 px right and 2 px down.
            // With 3 lives the squares start at safeX, safeX+20 and safeX+40.
            for (Int32 x = 0; x < game.gameMgr.numLives; x++) {
                game.sysSpriteDraw(game.sprSheetTex, strPos, game.spriteMgr.getSpriteRect(Esprite.whitePixel),tempCol, .1f, Vector2.Zero, 15, SpriteEffects.None);
                strPos.X += 20;
                strPos.Y += 2;
            }

            //missiles
            temstr = strings.SuperBombs;
            // The lives loop moved X along, so X is reset before the next label.
            strPos.X = game.safeX;
            strPos.Y += 40;
            tempCol.A = txtAlpha;
            game.drawString(temstr, strPos, .1f, tempCol, .35f,false,false,false,false);


            strPos.Y += 20;
            tempCol.A = txtAlpha;
            for (Int32 x = 0; x < game.gameMgr.numSuperBombs; x++) {
                game.sysSpriteDraw(game.sprSheetTex, strPos, game.spriteMgr.getSpriteRect(Esprite.whitePixel),tempCol, .1f, Vector2.Zero, 15, SpriteEffects.None);
                strPos.X += 20;
                strPos.Y += 2;
            }

            // The daredevil gauge appears once its timer passes 0.75, and the survivor gauge once
            // its timer passes 25, beside each active ship.
            if (game.multiplierMgr.getDareDevilTimer() > .75f)
            {
                drawDareDevil(0);
                if (game.coopMode)
                {
                    drawDareDevil(1);
                }
            }

            if (game.multiplierMgr.getSurvivorTimer() > 25)
            {
                drawSurvivor(0);
                if (game.coopMode)
                {
                    drawSurvivor(1);
                }
            }

            // A pulse above 1 shows a fading copy of the multiplier above each ship. At pulse 1.5
            // it sits 125 px above the ship with alpha 64.
            if (game.multiplierMgr.getPulse() > 1)
            {
                temstr = "x" + game.multiplierMgr.getMultiplier();
                strPos = game.shipMgr.ship[0].getPos();
                strPos.Y -= 200;
                strPos.Y += game.multiplierMgr.getPulse() * 50;
                strPos.X -= 20;
                tempCol = game.colWhite;
                tempCol.A = (byte)((game.multiplierMgr.getPulse() - 1) * 128);
                game.drawString(temstr, strPos, .1f, tempCol, 1,false,false,false,false);
                if (game.coopMode)
                {
                    strPos = game.shipMgr.ship[1].getPos();
                    strPos.Y -= 200;
                    strPos.Y += game.multiplierMgr.getPulse() * 50;
                    strPos.X -= 20;
                    tempCol = game.colWhite;
                    tempCol.A = (byte)((game.multiplierMgr.getPulse() - 1) * 128);
                    game.drawString(temstr, strPos, .1f, tempCol, 1,false,false,false,false);
                }
            }
        }
        
        /// <summary>
        /// Draws a faint full-width track, the played portion over it, a marker at the furthest
        /// point reached and the elapsed-time text. It also plays the red flash started by a new
        /// track record.
        /// </summary>
        private void drawSongProgress()
        {
            //bg of song progress bar

            float progress;

            Vector2 pos = Vector2.Zero;
            Vector2 scale = Vector2.One;
            Color tempCol = game.colWhite;

            // The flashTimer countdown lives here in draw, so it only runs while the HUD is drawn.
            // flashTimer2 wraps every 0.2 s and is red during its last 0.1 s, giving five red
            // blinks per second for 5 s.
            if (flashTimer > 0)
            {
                flashTimer -= game.frameTimeX;
                flashTimer2 -= game.frameTimeX;
                if (flashTimer2 < 0)
                {
                    flashTimer2 = .2f;
                }
                if (flashTimer2 < .1f)
                {
                    tempCol = Color.Red;
                }
            }
            tempCol.A = 20;
            //song progress bar
            pos.X = (float)game.safeX;
            // The track spans the screen width minus both safe margins; safeX 64 gives 1152 px.
            scale.X = 1280 - (game.safeX * 2);
            pos.Y = game.safeY;
            scale.Y = 5;
            game.sysSpriteDraw(game.sprSheetTex, pos, game.spriteMgr.getSpriteRect(Esprite.whitePixel), tempCol, 0, Vector2.Zero, scale, SpriteEffects.None);


            //draw the other one
            tempCol.A = 120;
            //song progress bar
            pos.X = (float)game.safeX;
            // The width comes from getSongFloatLeft, used here as a 0..1 fraction of the track.
            scale.X = ((1280 - (game.safeX * 2))) * game.music.getSongFloatLeft();
            pos.Y = game.safeY + 2;
            scale.Y = 2;
            game.sysSpriteDraw(game.sprSheetTex, pos, game.spriteMgr.getSpriteRect(Esprite.whitePixel), tempCol, 0, Vector2.Zero, scale, SpriteEffects.None);
            // Next(5) yields 0..4, so about one frame in five sparks debris at the bar's leading
            // tip.
            if (game.rand.Next(5) == 1)
            {
                pos.X += scale.X;
                game.effectMgr.thrustDebris(pos, game.vecZero);
            }

            //do the lead on bar
            progress = game.music.getCurrSongPercentComplete();
            // The marker sits at the larger of the stored completion and the current position.
            // With a 1152 px track and progress 0.5, it is drawn at safeX+576.
            if (game.music.getSongFloatLeft() > progress) {
                progress = game.music.getSongFloatLeft();
            }
            pos.X = game.safeX + ((1280 - (game.safeX * 2))) * (progress);
            scale.X = 5;
            pos.Y = game.safeY;
            scale.Y = 6;
            game.sysSpriteDraw(game.sprSheetTex, pos, game.spriteMgr.getSpriteRect(Esprite.whitePixel), tempCol, 0, Vector2.Zero, scale, SpriteEffects.None);

            //Do Track Time Text
            float pprog = game.music.getSongFloatLeft();
            float ptime = game.music.getSongFloatLeftInSecs();
            String temstr = "";
            // The time label follows the playhead, 12 px above the bar. It reuses tempCol, so it
            // also flashes red during a record flash.
            game.convertTimeToString(ptime, ref temstr,100,false);
            pos.X = game.safeX + ((1280 - (game.safeX * 2)) * (pprog));
            pos.Y = game.safeY - 12;
            game.drawString(temstr, pos, 0, tempCol, .5f, true, true, true,false);


        }

       
        /// <summary>
        /// Draws the song title at the top left and the running best score centred under the
        /// progress bar.
        /// </summary>
        private void drawSongTitle()
        {
            String temstr = game.music.getCurrSongTitleFast();
            Vector2 strPos = Vector2.Zero;

            //display song title

            strPos.X = game.safeX;
            strPos.Y = 6 + game.safeY;
            Color tempCol = game.colWhite;
            tempCol.A = txtAlpha;
            game.drawString(temstr, strPos, 0, tempCol, .35f,false,false,false,false);

            strPos.Y += 15;
            temstr = currHighScore.ToString();
            game.convertNumToScore(ref temstr);
            temstr = strings.HighScore + temstr;
            Vector2 strSize = game.font.MeasureString(temstr) * .45f;
            // The X position centres the string on 640 from the font's measured width, scaled by
            // .45 and .35.
            strPos.X = (1280 / 2) - (strSize.X * .35f / 2);
            game.drawString(temstr, strPos, 0, tempCol, .35f,false,false,false,false);
        }

        /// <summary>
        /// Draws the volume bar growing rightward from the left margin and the weapon-power bar
        /// growing leftward from the right margin, each over a faint track. It then draws the small
        /// logo at bottom centre.
        /// </summary>
        private void drawPowVol()
        {
            Color tempCol = game.colWhite;
            Vector2 pos = Vector2.Zero;
            Vector2 scale = Vector2.One;



            tempCol.A = 20;
            pos.X = (float)(game.safeX);
            scale.X = (float)(powVolWidth);
            pos.Y = (float)(powVolHeight);
            scale.Y = 5;
            game.sysSpriteDraw(game.sprSheetTex, pos, game.spriteMgr.getSpriteRect(Esprite.whitePixel), tempCol, 0, Vector2.Zero, scale, SpriteEffects.None);

            tempCol.A = 120;
            pos.X = (float)(game.safeX);
            scale.X = (float)(powVolWidth);

            scale.X = scale.X * volProg;

            // While volUpTimer runs, the fill gets taller about its centre line: height
            // 2+int(t*50), raised by int(t*25). At t=0.4 the bar is 22 px tall and 10 px higher.
            if (volUpTimer > 0)
            {
                pos.Y = (float)(powVolHeight + 2 - (int)(volUpTimer * 25));
                scale.Y = (float)(2 + (int)(volUpTimer * 50));
            }
            else
            {
                pos.Y = (float)(powVolHeight + 2);
                scale.Y = 2;
            }
            game.sysSpriteDraw(game.sprSheetTex, pos, game.spriteMgr.getSpriteRect(Esprite.whitePixel), tempCol, 0, Vector2.Zero, scale, SpriteEffects.None);

            if (volUpTimer > 0)
            {
                // The pickup burst timer is decremented here, so a burst lasts volUpTimer seconds
                // of frameTimeX. Effects fire from the bar's right tip.
                volUpTimer -= game.frameTimeX;
                pos.Y = (float)(powVolHeight + 2);
                pos.X += scale.X;
                if (game.rand.Next(5) == 0)
                {
                    game.effectMgr.ring(pos);
                }
                game.effectMgr.thrustExplo(pos, (float)Math.PI / 2);
                game.effectMgr.thrustDebris(pos, game.vecZero);
            }
            else
            {
                pos.X += scale.X;
                // Idle sparks appear with chance pickups/8 each frame; for example, 5 volume
                // pickups gives 5/8.
                if (game.rand.Next(8) < game.multiplierMgr.getNumVolPickups())
                {
                    game.effectMgr.thrustDebris(pos, game.vecZero);
                    game.effectMgr.thrustExplo(pos, (float)(Math.PI / 2 + (game.rand.NextDouble() - .5) * .1));
                }
            }

            pos.X = (float)(game.safeX);
            pos.Y = (float)(powVolHeight - 20);
            tempCol.A = (byte)(txtAlpha + 20);
            game.drawString(strings.Volume, pos, 0, tempCol, .3f,false,false,false,false);

            //PoweFire

            tempCol.A = 20;
            pos.X = (float)(640 + powVolSpace);
            scale.X = (float)(powVolWidth);
            pos.Y = (float)(powVolHeight);
            scale.Y = 5;
            game.sysSpriteDraw(game.sprSheetTex, pos, game.spriteMgr.getSpriteRect(Esprite.whitePixel), tempCol, 0, Vector2.Zero, scale, SpriteEffects.None);

            //draw it in reverse power up will be white   
            pos.X = (float)(1280 - game.safeX);
            // Moves the label left by its measured width, times .3 and .45, so it ends near the
            // right safe margin.
            pos.X -= game.font.MeasureString(strings.WeaponPower).X * .3f * .45f;
            pos.Y = (float)(powVolHeight - 20);
            tempCol.A = (byte)(txtAlpha + 20);
            game.drawString(strings.WeaponPower, pos, 0, tempCol, .3f, false, false, false, false);

            tempCol.A = 120;
            pos.X = (float)(1280 - game.safeX);
            // The power fill is anchored at the right margin, so pos.X is its left edge. That left
            // edge is the growing tip where the effects below are placed, with thrust pointed at
            // -PI/2 rather than PI/2.
            pos.X -= (float)(powVolWidth) * powProg;
            scale.X = (float)(powVolWidth) * powProg;

            if (powUpTimer > 0)
            {
                pos.Y = (float)(powVolHeight + 2- (int)(powUpTimer * 25));
                scale.Y = (float)(2 + (int)(powUpTimer * 50));
            }
            else
            {
                pos.Y = (float)(powVolHeight + 2);
                scale.Y = 2;
            }
            game.sysSpriteDraw(game.sprSheetTex, pos, game.spriteMgr.getSpriteRect(Esprite.whitePixel), tempCol, 0, Vector2.Zero, scale, SpriteEffects.None);

            if (powUpTimer > 0)
            {
                powUpTimer -= game.frameTimeX;
                pos.Y = (float)(powVolHeight + 2);
                if (game.rand.Next(5) == 0)
                {
                    game.effectMgr.ring(pos);
                }
                game.effectMgr.thrustExplo(pos, (float)-Math.PI / 2);
                game.effectMgr.thrustDebris(pos, game.vecZero);
            }
            else
            {
                if (game.rand.Next(8) < game.multiplierMgr.getNumPowPickups())
                {
                    game.effectMgr.thrustDebris(pos, game.vecZero);
                    game.effectMgr.thrustExplo(pos, (float)(-Math.PI / 2 + (game.rand.NextDouble() - .5) * .1));
                }
            }


            pos.X = 1280/2;
            pos.Y = 720 - game.safeY;
            Color tempCol2;
            if (game.multiplierMgr.isBeatHazard == true) {
                tempCol2 = game.colWhite;
                tempCol2.A = 200;
                // In beat-hazard mode the logo shrinks 5% per frame but snaps up to .8 + 0.8 × the
                // band-50 frequency power. A power of 0.5 gives a scale of 1.2, so the logo pulses
                // to the music.
                smallLogoScale *= .95f;
                if (.8f + game.music.getFreqPower(50) *.8f > smallLogoScale) {
                    smallLogoScale = .8f + game.music.getFreqPower(50) * .8f;
                }
            } else {
                smallLogoScale = 1;
                tempCol2 = game.colWhite;
                tempCol2.A = 30;
            }

            game.spriteDraw(game.sprSheetTex, pos, tempCol2, 0, smallLogoScale, false, false,0,Esprite.LogoSmall);
            
            if (game.multiplierMgr.isBeatHazard == true)
            {
                game.effectMgr.thrustExplo(pos, (float)game.rand.NextDouble() * 6.2f);
            }
        }

        /// <summary>
        /// Draws a gauge under the given ship: a label 20 px below, a 50×5 track at +40, and a 3 px
        /// fill whose width is 10 × the daredevil timer. A timer of 5 fills the track.
        /// </summary>
        private void drawDareDevil(int shipNum)
        {
            Vector2 strPos;
            Vector2 strScale = Vector2.One;
            String temstr = strings.DareDevil;
            strPos = game.shipMgr.ship[shipNum].getPos();
            strPos.Y += 20;
            strPos.X -= 40;
            Color tempCol = game.colWhite;
            tempCol.A = 100;
            game.drawString(temstr, strPos, .1f, tempCol, .35f,false,false,false,false);

            strScale.X = 50;
            strScale.Y = 5;
            tempCol.A = 50;
            strPos = game.shipMgr.ship[shipNum].getPos();
            strPos.Y += 40;
            strPos.X -= 40;
            game.sysSpriteDraw(game.sprSheetTex, strPos, game.spriteMgr.getSpriteRect(Esprite.whitePixel), tempCol, .1f, Vector2.Zero, strScale, SpriteEffects.None);

            strScale.X = game.multiplierMgr.getDareDevilTimer() * 10;
            strScale.Y = 3;
            tempCol.A = 170;
            strPos = game.shipMgr.ship[shipNum].getPos();
            strPos.Y += 41;
            strPos.X -= 40;
            game.sysSpriteDraw(game.sprSheetTex, strPos, game.spriteMgr.getSpriteRect(Esprite.whitePixel), tempCol, .1f, Vector2.Zero, strScale, SpriteEffects.None);
        }

        /// <summary>
        /// Draws the same gauge layout as drawDareDevil, fed by the survivor timer minus 25, so a
        /// timer of 30 fills the 50 px track.
        /// </summary>
        private void drawSurvivor(int shipNum)
        {
            Vector2 strPos;
            Vector2 strScale = Vector2.One;
            int adjust = 0;

            // When the daredevil gauge is also shown, this gauge moves 40 px lower so the two
            // stack instead of overlapping.
            if (game.multiplierMgr.getDareDevilTimer() > .75f)
            {
                adjust = 40;
            }
            String temstr = strings.Survivor;
            strPos = game.shipMgr.ship[shipNum].getPos();
            strPos.Y += (20 + adjust);
            strPos.X -= 40;
            Color tempCol = game.colWhite;
            tempCol.A = 100;
            game.drawString(temstr, strPos, .1f, tempCol, .35f,false,false,false,false);

            strScale.X = 50;
            strScale.Y = 5;
            tempCol.A = 50;
            strPos = game.shipMgr.ship[shipNum].getPos();
            strPos.Y += (40 + adjust);
            strPos.X -= 40;
            game.sysSpriteDraw(game.sprSheetTex, strPos, game.spriteMgr.getSpriteRect(Esprite.whitePixel), tempCol, .1f, Vector2.Zero, strScale, SpriteEffects.None);

            strScale.X = (game.multiplierMgr.getSurvivorTimer() - 25) * 10;
            strScale.Y = 3;
            tempCol.A = 170;
            strPos = game.shipMgr.ship[shipNum].getPos();
            strPos.Y += (41 + adjust);
            strPos.X -= 40;
            game.sysSpriteDraw(game.sprSheetTex, strPos, game.spriteMgr.getSpriteRect(Esprite.whitePixel), tempCol, .1f, Vector2.Zero, strScale, SpriteEffects.None);
        }




    }
}
