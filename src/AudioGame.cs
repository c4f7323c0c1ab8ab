/*
 * Declares the enumerations and plain value-type structs shared across the AudioGame namespace,
 * with no behaviour of their own. Several enums end in a NumTypes or numTypes member, which takes
 * the count of the members before it because values run from 0 upward.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace AudioGame
{
    /// <summary>
    /// Members take their default values 0 to 26 in the order listed, so inserting one renumbers
    /// every later member.
    /// </summary>
    public enum EgameMode
    {
        PressStart, PressStartTheViz, MainMenu, SelectMusic, SelectMusicPC, SelectMediaSource,
        Playing, GameOver, Paused, Intro, Tutorial, AlbumCleared, Stats, Achievements, Error, Credits, Confirm,
        Exit, ExitTheViz, Loading, MivaVex, LeaderBoards, Rank, PressStart2, Options, Difficulty,
        XboxTest
    }

    /// <summary>
    /// numTypes is 5, the count of the five members before it.
    /// </summary>
    public enum EpatternType { sweepLeftToMiddile, topDown, sideTopDown, crossOverBottomUp, bossPat, numTypes };

    /// <summary>
    /// NumTypes is 11, one past SuperBoss at 9 and BullDog at 10.
    /// </summary>
    public enum EshipType
    {
        Fighter, AsteroidB, AsteroidM, AsteroidS, Scout, ArmedScout, MiniBoss, BossMissile,
        BossMissile2, SuperBoss, BullDog, NumTypes
    }

    /// <summary>
    /// NumTypes is 27; names shared with Esprite have different values here (BossBody is 3, in
    /// Esprite it is 13), so casting between the two enums does not map like-named members.
    /// </summary>
    public enum EshipElement
    {
        Body,
        RightWing,
        LeftWing,
        BossBody,
        BossWingRight,
        BossWingLeft,
        FighterBody,
        FighterWingRight,
        FighterWingLeft,
        BomberWingRight,
        BomberWingLeft,
        ScoutWingRight,
        ScoutWingLeft,
        LaserTurret,
        MissileTurret,
        RadialMissleTurret,
        SweepBlobTurret,
        Rock1,
        Rock1b,
        Rock2,
        Rock3,
        BossMissile,
        BossMissile2,
        SuperBossBody,
        SuperBossWingRight,
        SuperBossWingLeft,
        BullDogBody,
        NumTypes
    }

    /// <summary>
    /// As a struct, a copy made on assignment or when passed by value is independent of the
    /// original.
    /// </summary>
    public struct Spattern
    {
        public float startVelX, startVelY, incVelX, incVelY;
        public int startX, startY, startXinc, startYinc, endX, endY, endXinc, endYinc;
        public float fireDelay;
    }

    public enum EgameOverState { Lost, Completed, Perfect }

    public enum EsaveState { Success, NoFile, Error }

    public enum EspotEffect { stampIn, stampOut, achievement, error }

    public enum pickupType { multiplier, superBomb, powPickup, volPickup }

    /// <summary>
    /// numTypes is 48; adding a member before it raises that count and shifts every member after
    /// the insertion point.
    /// </summary>
    public enum Esprite
    {
        flare, glow, preFire, bossTurretFire, photon, photon2, photon3, whitePixel, ElementBody,
        ElementLaserTurret,
        ElementMissileTurret,

        ElementWing,
        ElementWingLeft,

        BossBody,
        BossWingRight,
        BossWingLeft,

        FighterBody,
        FighterWingRight,
        FighterWingLeft,

        BomberWingRight,
        BomberWingLeft,

        ScoutWingRight,
        ScoutWingLeft,

        Rock1,
        Rock1b,
        Rock2,
        Rock3,
        BossMissile,
        BossMissile2,
        Debris,
        Debris1,
        Debris2,
        Debris3,
        Debris4,
        Debris5,
        Debris6,
        Debris7,
        Line,
        Multiplier,
        BombPickup,
        PowPickup,
        VolPickup,
        LogoSmall,
        ring,


        SuperBossBody,
        SuperBossWingRight,
        SuperBossWingLeft,


        BullDogShip,
        numTypes
    }

    /// <summary>
    /// Copying an Srank copies the texture reference, not the texture itself.
    /// </summary>
    public struct Srank { public string title, reward; public long value; public Texture2D texture; }
    public struct SboardResult { public string gamerTag; public long score; }
}
