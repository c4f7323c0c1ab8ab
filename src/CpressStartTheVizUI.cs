/*
 * Runs the title screen, which doubles as a music visualizer. While songs play, it randomly
 * enables attract patterns that spawn AI blob missiles, spinning turret fire and thrust particles.
 * It also draws mirrored waveform bands driven by the music's sample and frequency power.
 * openPressStartTheVizScreen resets session state and calls stampIn to lay out the logos and
 * button bar. process runs each frame: it rerolls patterns and colours on each new song, fires the
 * active patterns, and reads pad releases to toggle the full-screen visualizer, skip tracks, exit,
 * or open the marketplace in trial mode.
 */
namespace AudioGame
{
    #region Using Statements
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Media;
    using Microsoft.Xna.Framework.Storage;
	using Microsoft.Xna.Framework.Input;
    #endregion

    public class CpressStartTheVizUI
    {
        Game1 game;

        float               timer;                  // Timer  
        /// <summary>
        /// Seconds since the colour scheme last changed; past 15, a new one is picked.
        /// </summary>
        float               coltimer;

        /// <summary>
        /// True while the visualizer is full-screen, with spot effects and the button bar cleared.
        /// Input handling then only looks for a way back.
        /// </summary>
        bool                visOn;

        /// <summary>
        /// Per-song toggles for the three attract patterns, each on with even odds.
        /// </summary>
        bool                fireAIBlobs;
        Vector2             AIBlobPos;
        float               AIBlobsTimer;

        bool                fireHazard;
        Vector2             hazardPos;
        float               hazardAng;

        bool                fireDebris;

        /// <summary>
        /// Trial flag from the previous frame, used to notice a purchase and update the A button.
        /// </summary>
        bool                oldTrial;

        /// <summary>
        /// Previous frame's state of each of the four pads. A button counts as used when it was
        /// pressed here and is released now, so actions fire on release.
        /// </summary>
        GamePadState[]  oldPad = new GamePadState[4];
        
        // Constructor
        public CpressStartTheVizUI(Game1 gamePtr)
        {           
            // Keep ptr to game
            game = gamePtr;                                                          
        }

        public void openPressStartTheVizScreen()
        {
            visOn = false;
            fireAIBlobs = game.rand.Next(2) == 0;
            AIBlobsTimer = 0;
            fireHazard = game.rand.Next(2) == 0;
            hazardAng = 0;
            fireDebris = game.rand.Next(2) == 0;

            // Drops the storage device and sign-in state and leaves coop off, so a new session
            // starts from player one.
            game.saveMgr.clearStorageDevice();
            game.spotEffectMgr.clearSpotEffects();

            game.playerIndex[0] = PlayerIndex.One;            
            game.playerSignedIn = false;
            game.coopMode       = false;

            // Stamp effect
            stampIn();
                                    
            // Centres ship 0, whose doSuperBomb process calls on each new song.
            game.shipMgr.ship[0].setPos(new Vector2(640, 360));   
        
            oldTrial = game.isTrialMode;            
        }

       


        // Do stamp in effect
        void stampIn()
        {            
            // Rebuilds the title layout. It runs on opening and whenever the full-screen
            // visualizer is turned off.
            game.colourMgr.reset(false);
            game.backgroundMgr.reset();

            Color c = game.colWhite;
            c.A = 150;
            game.doMotionBlur(new Vector2(640, 360), 0.2f);
            game.doScreenShake(1);

            game.spotEffectMgr.doStampInEffect("", game.glass, new Vector2(640, 250), game.colWhite, 0.15f, 0.6f, 0.7f, true, false);
            game.spotEffectMgr.doStampInEffect("", game.beatHazard, new Vector2(640, 250), game.colWhite, -0.1f, 0.8f, 0.7f, true, false);
            game.spotEffectMgr.doStampInEffect("", game.logo, new Vector2(640, 370), game.colWhite, 0.05f, 1.0f, 0.5f , true, false);

            // Pick seed
            game.colourMgr.randColourType();
            coltimer = 0;

            // Shows a hint when the library has no albums.
            if (game.music.mediaLibrary.Albums.Count == 0)
            {
                game.spotEffectMgr.doStampInEffect("Rip CDs to your Xbox and enjoy the show!", null, new Vector2(640, 590), game.colWhite, 0, 0.5f, 0, true, false);            
            }

            game.buttonBarUI.setButton(Ebuttons.Y, true, strings.NextTrack);
            game.buttonBarUI.setButton(Ebuttons.X, true, "VISUALIZER");
            // The unlock button appears only in trial mode; process adds or removes it if that
            // changes.
            if (game.isTrialMode)
            {
                game.buttonBarUI.setButton(Ebuttons.A, true, "UNLOCK FULL VERSION");
            }
            game.buttonBarUI.setButton(Ebuttons.B, true, "EXIT");
        }
        
        // Process stuff
        public void process()
        {
            // Check trial mode
            game.isTrialMode = Guide.IsTrialMode;

            // See if trialmode has changed
            if (game.isTrialMode != oldTrial)
            {
                // The trial state is polled each frame, so a purchase made while this screen is
                // open removes the unlock button.
                oldTrial = game.isTrialMode;
                if (game.isTrialMode)
                {
                    game.buttonBarUI.setButton(Ebuttons.A, true, strings.UnlockFullGame);
                }
                else
                {
                    game.buttonBarUI.setButton(Ebuttons.A, false, "");
                }
            }

            // On each new song, this rerolls the patterns and moves the hazard emitter to a random
            // point. It also moves the blob emitter to a random height on the centre line, changes
            // colours, resets the background and calls ship 0's doSuperBomb.
            if(game.music.startedNewSong)
            {
                game.music.startedNewSong = false;
                
                fireAIBlobs = game.rand.Next(2) == 0;
                fireHazard = game.rand.Next(2) == 0;
                fireDebris = game.rand.Next(2) == 0;
                
                hazardPos.X = game.rand.Next(1280);        
                hazardPos.Y = game.rand.Next(720);
                AIBlobPos.X = 640;
                AIBlobPos.Y = game.rand.Next(720);

                game.colourMgr.randColourType();
                coltimer = 0;
                game.backgroundMgr.reset();
                game.shipMgr.ship[0].doSuperBomb();
            }

            timer += game.frameTimeX;
            coltimer += game.frameTimeX;
            if (coltimer > 15)
            {
                game.colourMgr.randColourType();
                coltimer = 0;
            }
                                                          
            int i;
            Vector2 p;
            float ang;


            // Skip track
            for(PlayerIndex pi = PlayerIndex.One; pi <= PlayerIndex.Four; pi++)
            {
                // A Y release on any pad plays a random song. This runs in both modes, before
                // oldPad is refreshed.
                if (oldPad[(int)pi].Buttons.Y == ButtonState.Pressed)
                {
                    GamePadState padLib = GamePad.GetState(pi);
                    if (padLib.Buttons.Y == ButtonState.Released)
                    {                    
                        game.music.playRandomSong();
                    }
                }
            }


            // Fire/ Update blobs
            if (fireAIBlobs)
            {
                // Every 0.2 seconds, fires a pair of blobs at mirrored angles +ang and -ang, with
                // ang between 0 and 6.2 radians.
                AIBlobsTimer -= game.frameTimeX;
                if (AIBlobsTimer < 0)
                {
                    p = AIBlobPos;
                    ang = (float)(game.rand.NextDouble() * 6.2f);
                    AIBlobsTimer = 0.2f;

                    // fire a blob all angles
                    game.missileMgr.fireMissile(EMissleType.AIBlob, p, ang, 0);
                    game.missileMgr.fireMissile(EMissleType.AIBlob, p, -ang, 0);
                }               
            }


            // Fire Hazards
            if (fireHazard)
            {                
                p = hazardPos;
                // The angle advances 0.01 per frame plus 0.2 times the sample power at bin 50, so
                // louder music spins it faster.
                hazardAng += 0.01f;
                hazardAng += game.music.getSamplePower(50) * 0.2f;
                // Four shots per frame: two opposite ones from hazardPos, and two from its mirror
                // across x = 640 with the angle negated, giving a left-right symmetric pattern.
                game.missileMgr.fireMissile(EMissleType.BossTurretFire, p, hazardAng, 0);
                game.missileMgr.fireMissile(EMissleType.BossTurretFire, p, hazardAng + (float)Math.PI, 0);
                
                p.X = 1280 - p.X;
                game.missileMgr.fireMissile(EMissleType.BossTurretFire, p, -hazardAng, 0);
                game.missileMgr.fireMissile(EMissleType.BossTurretFire, p, -hazardAng + (float)Math.PI, 0);
            }

            if (fireDebris)
            {
                Vector2 v = Vector2.Zero;
                float nx, ny;
                v = Vector2.Zero;
                // Ten thrust explosions per frame at random screen points, using the sample power
                // as the heading in radians.
                for (i = 0; i < 10; i++)
                {
                    v.X = game.rand.Next(1280);
                    v.Y = game.rand.Next(720);
                    nx = 0;
                    ny = 0;
                    nx = (float)game.rand.NextDouble();
                    nx *= nx;
                    ny = (float)game.rand.NextDouble();
                    ny *= ny;
                    game.effectMgr.thrustExplo(v, game.music.getSamplePower(50));

                }
            }
                    
            // Check inputs

            #region Input
            if (visOn)
            {
                // Any of X, A or B released on any pad leaves the visualizer. oldPad is refreshed
                // inside this loop, and the method then returns, so the title-screen inputs below
                // are not checked in this mode.
                for (PlayerIndex pi = PlayerIndex.One; pi <= PlayerIndex.Four; pi++)
                {
                    if (oldPad[(int)pi].Buttons.X == ButtonState.Pressed)
                    {
                        GamePadState padLib = GamePad.GetState(pi);
                        if (padLib.Buttons.X == ButtonState.Released)
                        {
                            visOn = false;
                        }
                    }

                    if (oldPad[(int)pi].Buttons.A == ButtonState.Pressed)
                    {
                        GamePadState padLib = GamePad.GetState(pi);
                        if (padLib.Buttons.A == ButtonState.Released)
                        {
                            visOn = false;
                        }
                    }

                    if (oldPad[(int)pi].Buttons.B == ButtonState.Pressed)
                    {
                        GamePadState padLib = GamePad.GetState(pi);
                        if (padLib.Buttons.B == ButtonState.Released)
                        {
                            visOn = false;
                        }
                    }
                    oldPad[(int)pi] = GamePad.GetState(pi);
                }
                if (!visOn)
                {
                    // Restores the title layout that was cleared when the visualizer was turned
                    // on.
                    stampIn();
                }

                return;
            }
            else
            {
                // Turn on visualizer
                for (PlayerIndex pi = PlayerIndex.One; pi <= PlayerIndex.Four; pi++)
                {
                    if (oldPad[(int)pi].Buttons.X == ButtonState.Pressed)
                    {
                        GamePadState padLib = GamePad.GetState(pi);
                        if (padLib.Buttons.X == ButtonState.Released)
                        {
                            // Entering the visualizer clears the stamped text and the button bar,
                            // leaving only the patterns and bands.
                            visOn = true;
                            game.spotEffectMgr.clearSpotEffects();
                            game.buttonBarUI.clear();
                        }
                    }
                }       

                // Exit
                for (PlayerIndex pi = PlayerIndex.One; pi <= PlayerIndex.Four; pi++)
                {
                    if (oldPad[(int)pi].Buttons.B == ButtonState.Pressed)
                    {
                        GamePadState padLib = GamePad.GetState(pi);
                        if (padLib.Buttons.B == ButtonState.Released)
                        {
                            // A B release on any pad exits.
                            game.setGameMode(EgameMode.Exit);                        
                        }
                    }
                }
               
                // Unlock
                if (game.isTrialMode)
                {
                    for (PlayerIndex pi = PlayerIndex.One; pi <= PlayerIndex.Four; pi++)
                    {
                        if (oldPad[(int)pi].Buttons.A == ButtonState.Pressed)
                        {
                            GamePadState padLib = GamePad.GetState(pi);
                            if (padLib.Buttons.A == ButtonState.Released)
                            {
                                try
                                {
                                    // The marketplace opens only if the pad's index is within the
                                    // signed-in gamer count and that gamer is on Live. Otherwise
                                    // an error screen is shown that returns to the main menu. If
                                    // this throws, the method returns before the pad states below
                                    // are stored.
                                    if ((int)pi < Gamer.SignedInGamers.Count
                                        && Gamer.SignedInGamers[pi].IsSignedInToLive)
                                    {
                                        Guide.ShowMarketplace(pi);
                                    }
                                    else
                                    {
                                        game.errorUI.setErrorMsg(strings.Error_MarketPlace1, strings.Error_MarketPlace2, EgameMode.MainMenu);
                                        game.setGameMode(EgameMode.Error);
                                    }
                                }
                                catch
                                {
                                    return;
                                }
                            }
                        }
                    }
                }

                // Store pad
                for (PlayerIndex pi = PlayerIndex.One; pi <= PlayerIndex.Four; pi++)
                {
                    // Stored last, so every check above compares against the previous frame.
                    oldPad[(int)pi] = GamePad.GetState(pi);
                }
            }

            #endregion           
        }
                     

        // Draw press StartScreen
        public void draw()
        {
            Vector2 pos = Vector2.Zero;
            Vector2 scale = Vector2.Zero;


            // Two 1280-wide bands at fixed heights: the upper one at y = 200 grows upward, and the
            // lower one at y = 500 grows downward.
            scale.Y = 5;
            scale.X = 1280;

            pos.X = 0;
            pos.Y = 200;
            drawCoolShit(pos, scale,true);

            pos.X = 0;
            pos.Y = 500;
            drawCoolShit(pos, scale, false);                                    
        }

     
        public void drawAllCoolShit()
        {
            Vector2 pos = Vector2.Zero;
            Vector2 scale = Vector2.Zero;

            scale.Y = 5;
            scale.X = 1280;

            pos.X = 0;
            // Same pair, placed 50 pixels inside the safe area from the top and bottom.
            pos.Y = game.safeY + 50;
            drawCoolShit(pos, scale, true);

            pos.X = 0;
            pos.Y = 720 - (game.safeY + 50);
            drawCoolShit(pos, scale, false);    
        }
      
        


        /// <summary>
        /// Draws one band of 512 columns across scale.X, 2.5 pixels apart when scale.X is 1280.
        /// Each column gets two photon sprites, and loud bins spawn particles.
        /// </summary>
        void drawCoolShit(Vector2 pos, Vector2 scale, bool invert)
        {            
            float w = scale.X / (float)512;

            Vector2 v = Vector2.Zero;
            Vector2 sp = Vector2.Zero;
                      
            Color col = game.colWhite;
            col.A = 20;
            
            sp = scale;
            int wave;
            for (int m = 0; m < 512; m++)
            {
                // Maps columns to bins symmetrically, so bin 0 sits in the centre and bin 255 at
                // both edges. For example, m = 0 gives 255, m = 255 and m = 256 give 0, and m =
                // 511 gives 255.
                if (m > (512 / 2) - 1)
                {
                    wave = (512 / 2) - (m - ((512 / 2) - 1));
                }
                else
                {
                    wave = m;
                }
                wave = (512 / 2) - 1 - wave;
                v.X = m * w;
                v.Y = pos.Y;
                // The column sits sample power × 100 pixels from the baseline, upward when invert
                // is set.
                if (invert)
                {
                    v.Y -= game.music.getSamplePower(wave) * 100;
                }
                else
                {
                    v.Y += game.music.getSamplePower(wave) * 100;
                }

                sp.X = w - 1;
                // Sprite scale is (2 × frequency power) squared, so power 0.5 gives 1. The second,
                // inner sprite uses half of that.
                sp.Y = game.music.getFreqPower(wave) * 2;
                sp.Y = sp.Y * sp.Y;

                col = game.music.getSamplePowerColor(wave, 3);
                col.A = 20;
                game.spriteDraw(game.sprSheetTex, v, col , 0, sp.Y, false, (m % 4 == 0), 25, Esprite.photon2);

                sp.Y = sp.Y / 2;

                col = game.music.getSamplePowerColor(wave, 1);
                col.A = 20;
                game.spriteDraw(game.sprSheetTex, v, col, 0, sp.Y, false, false, 0, Esprite.photon);


                // Above 0.6 power, two separate one-in-five rolls emit opposite thrust explosions
                // (headings 0 and π) and up-and-down debris at the baseline.
                if (game.music.getSamplePower(wave) > 0.6f)
                {
                    Vector2 newPos = v;

                    newPos.Y = pos.Y;
                    if (game.rand.Next(5) == 0)
                    {
                        game.effectMgr.thrustExplo(newPos, 0);
                        game.effectMgr.thrustExplo(newPos, (float)(Math.PI));
                    }

                    if (game.rand.Next(5) == 0)
                    {
                        game.effectMgr.thrustDebris(newPos, Vector2.UnitY);                        
                        game.effectMgr.thrustDebris(newPos, -Vector2.UnitY);
                    }
                }

                // Above 0.7 power, a ring spawns at the baseline one time in 100.
                if ((game.music.getSamplePower(wave) > 0.7f))
                {
                    if (game.rand.Next(100) == 0)
                    {
                        Vector2 newPos = v;
                        newPos.Y = pos.Y;
                        game.effectMgr.ring(newPos);
                    }
                }
            }            
        }      
    }
}
