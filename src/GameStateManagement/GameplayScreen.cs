using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FannyGranny;
using ProjectMercury;
using ProjectMercury.Renderers;
using ProjectMercury.Emitters;
using ProjectMercury.Modifiers;


namespace GameStateManagement
{
    /// <summary>
    /// This screen implements the actual game logic.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        #region Fields
        ContentManager content;
        SpriteFont gameFont;

        /// <summary>
        /// Seconds the game over state lasts before the screen moves on to saving scores and
        /// returning to the menu.
        /// </summary>
        protected const float gameOverDelay = 6;
        protected float gameOverTime;

        FrameRateCounter frameRateCounter;
       
        private Road theRoad;
        private HUD theHUD;
        private Rumblers theRumblers;
        private GamePlayStateManager gamePlayStateManager;
        private bool isGameActive;

        /// <summary>
        /// Speeds between these limits map linearly onto the blur strength range below, so at speed
        /// 37 the blur is 1.1, halfway between 0 and 2.2.
        /// </summary>
        private const float MIN_BLUR_SPEED = 24f;
        private const float MAX_BLUR_SPEED = 50f;

        private const float MIN_BLUR_VALUE = 0f;
        private const float MAX_BLUR_VALUE = 2.2f;
      



        float pauseAlpha;

        // playerGoSound stuff
        float showPlayerGoDelay = 2f;
        /// <summary>
        /// The countdown sound plays only when the whole-second bucket changes, so each second is
        /// announced once rather than every frame.
        /// </summary>
        int countDownVal = 0, prevCountDownVal = 0;
        Boolean playerAcceleratedOnce;
        /// <summary>
        /// Once the go message has shown it stays up until the player accelerates, and the delay
        /// timer stops counting.
        /// </summary>
        Boolean playerGoMessageShowing; // to stop the 'go!' saying twice in a row


        Vector2 playerPosition = new Vector2(100, 100);
        Vector2 enemyPosition = new Vector2(100, 100);

        Random random = new Random();
       

        #endregion

        #region Initialization

        // game active determines whether the game screen is going to be
        // shown, or if this gameplay screen will just be the background
        public GameplayScreen(bool isGameActive)
        {
            this.isGameActive = isGameActive;
            // A long fade in covers the road and HUD loading, which happens after the constructor
            // runs.
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
           
        }


        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            
            // The content manager is kept across reloads of the same screen, so it is only created
            // the first time.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
           
            gameFont = content.Load<SpriteFont>("gamefont");
           
            // The state manager must exist before the HUD, rumblers and road are attached to it
            // below, since they are set as its properties.
            gamePlayStateManager = new GamePlayStateManager(ScreenManager.Game as Game1);

            // if in a real game, set the state to 'inGame' - and go to full colour
            if (isGameActive)
            {
                // A real race starts in InGame at full colour, while the background road behind
                // the menus runs in InMenu at low colour.
                gamePlayStateManager.currentState = GamePlayStateManager.GameState.InGame;
                (ScreenManager.Game as Game1).SetFullColour();
            }

            // otherwise, set the game state to 'inMenu' - and go to low colour
            else
            {
                gamePlayStateManager.currentState = GamePlayStateManager.GameState.InMenu;
                (ScreenManager.Game as Game1).SetLowColour();
            }

            (ScreenManager.Game as Game1).GamePlayStateManager = gamePlayStateManager;


            theHUD = new HUD(ScreenManager.Game as Game1);
            theHUD.LoadContent();
            (ScreenManager.Game as Game1).GamePlayStateManager.HUD = theHUD;

            theRumblers = new Rumblers();
            (ScreenManager.Game as Game1).GamePlayStateManager.Rumblers = theRumblers;


            // make a road
            theRoad = new Road(ScreenManager.Game as Game1, isGameActive);
            // The road is set up before the snow level and music are chosen, because both depend
            // on the scenery it generates.
            theRoad.Initialize(Game1.playfieldWidth, Game1.playfieldHeight, Game1.viewportWidth, Game1.viewportHeight);
            theRoad.LoadContent();

            (ScreenManager.Game as Game1).Road = theRoad;

            // now set the snow level, based on the scenery
            (ScreenManager.Game as Game1).ChangeSnowLevel();


            // now start the scenery music playing (if the IsGameActive is true)
            if (isGameActive)
            {
                 (ScreenManager.Game as Game1).SoundManager.StartGameplayMusicForScenery(theRoad.RoadSceneryGenerator.CurrentMusicSceneryType);
            }

            (ScreenManager.Game as Game1).ShaderRadialBlur.SampleStrength = 0;


            // make the player online as playing...
            if (isGameActive)
            {
                // The gamer slot is looked up by the controlling player index and may be null when
                // nobody is signed in on that pad.
                SignedInGamer currentGamer = (ScreenManager.Game as Game1).PlayerName.arrGamer[(int)(ScreenManager.Game as Game1).PlayerIndex];

                if (currentGamer != null)
                {
                    if (currentGamer.IsSignedInToLive)
                    {
                        // Set the gamer's presence to In Game
                        currentGamer.Presence.PresenceMode = GamerPresenceMode.InGame;
                    }
                }
            }

            // try to stop random lag by forcing garbage collection...
            System.GC.Collect();

            // reset the game's clock after load
            ScreenManager.Game.ResetElapsedTime();

        }


        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            // Unloading frees only assets loaded through this screen's own content manager, such
            // as the game font.
            content.Unload();
        }

        #endregion



        #region Update

        /// <summary>
        /// rt is the remaining time in seconds and is below 10 here, so the desaturation amount
        /// runs from 1 down to 0 as time runs out.
        /// </summary>
        private void HandleTimeLow(float rt, Game1 theGame)
        {
            // set the radial blur intensity based on the remaining time...
            theGame.ShaderRadialBlur.DessatAmount = (rt / 10f);

            if (!theHUD.IsLowTime)
                theHUD.SetLowOnTime(true);


            // count down sounds...
            float secondsRemaining = theHUD.SecondsRemaining;
            // Each branch rounds the remaining time up to a whole second, so 8.4 seconds gives 9
            // and 0.2 gives 1. Zero or below gives 0.
            if (secondsRemaining <= 9)
            {
                // we should play a countdown sound...
                if (secondsRemaining > 8)
                {
                    countDownVal = 9;
                }
                else if (secondsRemaining > 7)
                {
                    countDownVal = 8;
                }
                else if (secondsRemaining > 6)
                {
                    countDownVal = 7;
                }
                else if (secondsRemaining > 5)
                {
                    countDownVal = 6;
                }
                else if (secondsRemaining > 4)
                {
                    countDownVal = 5;
                }
                else if (secondsRemaining > 3)
                {
                    countDownVal = 4;
                }
                else if (secondsRemaining > 2)
                {
                    countDownVal = 3;
                }
                else if (secondsRemaining > 1)
                {
                    countDownVal = 2;
                }
                else if (secondsRemaining > 0)
                {
                    countDownVal = 1;
                }
                else
                {
                    countDownVal = 0;
                }

                // prevCountDownVal starts at 0, so the first low-time frame always plays a sound.
                if (countDownVal != prevCountDownVal)
                {
                    theGame.SoundManager.PlayCountDownSound();

                    prevCountDownVal = countDownVal;
                }
            }
        }



        /// <summary>
        /// This runs for one frame only and then moves to GameOver, so the delay timer is reset a
        /// single time.
        /// </summary>
        void UpdateGameOverStart(GameTime gameTime)
        {

            gameOverTime = gameOverDelay;

            theHUD.IsGameOver = true;

            (ScreenManager.Game as Game1).SoundManager.StopAllSounds();


            gamePlayStateManager.currentState = GamePlayStateManager.GameState.GameOver;
        }

        /// <summary>
        /// The game over state lasts gameOverDelay seconds of game time, for example six frames of
        /// one second each.
        /// </summary>
        void UpdateGameOver(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            gameOverTime -= elapsed;

            if (gameOverTime <= 0)
            {
                gamePlayStateManager.currentState = GamePlayStateManager.GameState.GameOverEnd;
            }
        }

        /// <summary>
        /// Runs on the single frame after the game over delay. Loading a new screen set replaces
        /// this screen with a background road and the main menu.
        /// </summary>
        void UpdateGameOverEnd()
        {
           
                // save the score
                (ScreenManager.Game as Game1).GamePlayStateManager.SaveHighScores();

                // Rumble is stopped before leaving so the controller does not keep vibrating on
                // the menu.
                theRumblers.StopAndRemoveAll();

                LoadingScreen.Load(ScreenManager, false, ControllingPlayer,
                                   new GameScreen[] { new GameplayScreen(false),
                                                      new MainMenuScreen((ScreenManager.Game as Game1).Options, ScreenManager.Game.GraphicsDevice) });
        }


        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Passing false keeps this screen from transitioning off when another screen covers
            // it, so the road keeps drawing behind the pause menu.
            base.Update(gameTime, otherScreenHasFocus, false);

            // Gradually fade in or out depending on whether we are covered by the pause screen.
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The fade steps by a fixed 1/32 per frame rather than per second, so a full fade
            // takes 32 updates.
            if (coveredByOtherScreen)
                pauseAlpha = Math.Min(pauseAlpha + (1f / 32), 1);
            else
                pauseAlpha = Math.Max(pauseAlpha - (1f / 32), 0);

            Game1 theGame = (ScreenManager.Game as Game1);

            // A background road on the menu keeps updating even though this screen is not active.
            if (IsActive || theGame.GamePlayStateManager.currentState == GamePlayStateManager.GameState.InMenu)
            {
                gamePlayStateManager.Update(gameTime);

                switch (gamePlayStateManager.currentState)
                {
                    case GamePlayStateManager.GameState.InMenu:
                        theRoad.Update(gameTime);
                        break;

                    case GamePlayStateManager.GameState.InGame:


                        // if the player has accelerated by the time we get here, do not count down
                        if (!playerAcceleratedOnce)
                        {
                            // Any movement before the go delay ends cancels the go message for the
                            // rest of the race.
                            if (theRoad.Player.Speed > 0)
                            {
                                playerAcceleratedOnce = true;
                                theHUD.SetGoMessage(false);
                                
                                playerGoMessageShowing = false;
                            }
                            else
                            {
                                if (!playerGoMessageShowing)
                                {
                                    showPlayerGoDelay -= elapsedTime;
                                    if (showPlayerGoDelay <= 0)
                                    {
                                        // show the message...
                                        theHUD.SetGoMessage(true);
                                        theGame.SoundManager.PlayGoSound();
                                        playerGoMessageShowing = true;
                                    }
                                }
                            }
                        }


                        // set the radial blur intensity based on the speed...
                        // but let it go faster before adding the blur
                        float currentBlurAmount =  theRoad.Player.Speed < 20 ? 0 : Util.ScaleToRange(theRoad.Player.Speed,
                                                                                    MIN_BLUR_SPEED,
                                                                                    MAX_BLUR_SPEED,
                                                                                    MIN_BLUR_VALUE,
                                                                                    MAX_BLUR_VALUE);

                        theGame.ShaderRadialBlur.SampleStrength = currentBlurAmount; 

                        // if time is running low, handle the low time effects...
                        float remainingTimeSecs = theGame.GamePlayStateManager.RemainingTimeSecs;

                        // Under ten seconds the screen desaturates and counts down. Otherwise the
                        // warning is cleared and full colour is restored.
                        if (remainingTimeSecs < 10)
                        {
                            HandleTimeLow(remainingTimeSecs, theGame);
                        }
                        else
                        {
                            if (theHUD.IsLowTime)
                                theHUD.SetLowOnTime(false);

                            theGame.ShaderRadialBlur.DessatAmount = 1;
                        }
                        
                        // The road updates before the end checks, so a race that runs out of time
                        // and reaches the end on the same frame ends only once, through
                        // GameOverStart.
                        theRoad.Update(gameTime);

                        // is it game over?
                        if (theGame.GamePlayStateManager.RemainingTimeSecs <= 0f)
                        {
                            // The long countdown sound plays only when time runs out, not when the
                            // end of the road is reached.
                            theGame.SoundManager.PlayCountDownLongSound();
                            gamePlayStateManager.currentState = GamePlayStateManager.GameState.GameOverStart;
                        }

                        if (theRoad.IsEndReached)
                        {
                            gamePlayStateManager.currentState = GamePlayStateManager.GameState.GameOverStart;
                        }

                        break;

                    case GamePlayStateManager.GameState.GameOverStart:
                        UpdateGameOverStart(gameTime);
                        break;

                    case GamePlayStateManager.GameState.GameOverEnd:
                        UpdateGameOverEnd();
                        break;

                    case GamePlayStateManager.GameState.GameOver:
                        // The blur is cleared while game over runs, because InGame no longer sets
                        // it each frame.
                        theGame.ShaderRadialBlur.SampleStrength = 0;
                        UpdateGameOver(gameTime);
                        break;
                }

                theHUD.Update(gameTime);
                theRumblers.Update(gameTime);

                (ScreenManager.Game as Game1).camera.Update(gameTime);
            }
        }

        #endregion

        #region Handle Input

       

        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(InputState input, GameTime gameTime)
        {
            if (input == null)
                throw new ArgumentNullException("input");


            // Input is ignored while the key delay timer runs, so a press from the previous screen
            // does not carry over.
            if ((ScreenManager.Game as Game1).keyDelayTimer > 0) return;

            // look up inputs for the active player profile
            int playerIndex = (int)ControllingPlayer.Value;

            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

            // The game pauses either if the user presses pause, or if
            // they unplug the active gamepad. This requires us to keep
            // track of whether a gamepad was ever plugged in, because
            // we don't want to pause on PC if they are playing with
            // a keyboard and have no gamepad at all!
            bool gamePadDisconnected = !gamePadState.IsConnected &&
            input.GamePadWasConnected[playerIndex];

            // Pausing switches to low colour before the pause menu is added, to match the menu
            // look.
            if (input.IsPauseGame(ControllingPlayer) || gamePadDisconnected)
            {
                (ScreenManager.Game as Game1).SetLowColour();
                (ScreenManager.Game as Game1).PauseGame();
                ScreenManager.AddScreen(new PauseMenuScreen((ScreenManager.Game as Game1).Options, ScreenManager.Game.GraphicsDevice), ControllingPlayer);
            }
            else
            {
                // Steering input only reaches the road during InGame, not during game over or on
                // the menu.
                if (gamePlayStateManager.currentState == GamePlayStateManager.GameState.InGame)
                {
                    theRoad.HandleInput(input, gameTime);
                }
            }
        }

 


        // KEYBOARD ONLY!!!!!!!!! FOR DEBUG ...
        // camera input handlers
        private void ShakeCamera(KeyboardState keyState)
        {
            if (keyState.IsKeyDown(Keys.B))
            {
                (ScreenManager.Game as Game1).camera.Shake(20, 20, 5f, 0.15f);
            }
        }


        private void ZoomCamera(KeyboardState keyState)
        {
            if (keyState.IsKeyDown(Keys.W))
            {
                (ScreenManager.Game as Game1).camera.ZoomIn();
            }
            else if (keyState.IsKeyDown(Keys.S))
            {
                (ScreenManager.Game as Game1).camera.ZoomOut();
            }
        }


        private void RotateCamera(KeyboardState keyState)
        {
            if (keyState.IsKeyDown(Keys.A))
            {
                (ScreenManager.Game as Game1).camera.RotateLeft();
            }

            if (keyState.IsKeyDown(Keys.D))
            {
                (ScreenManager.Game as Game1).camera.RotateRight();
            }
        }

        // KEYBOARD ONLY!!!!!!!!! FOR DEBUG ...
        private void TranslateCamera(KeyboardState keyState)
        {
            Game1 theGame = (ScreenManager.Game as Game1);
            MatrixTransformCamera.CameraWrapper theCamera = theGame.camera;
            float stepTranslate = theCamera.StepTranslate;
            Vector2 currentCamPos = theCamera.Pos;

            if (keyState.IsKeyDown(Keys.NumPad8))
            {
                // The camera position is clamped to 650 to 730 on X and 370 to 450 on Y, so
                // panning stops at the edges.
                if (currentCamPos.Y - stepTranslate > Game1.minCameraY)
                    theCamera.Pos = new Vector2(currentCamPos.X, currentCamPos.Y - stepTranslate);
                else
                    theCamera.Pos = new Vector2(currentCamPos.X, Game1.minCameraY);
            }

            if (keyState.IsKeyDown(Keys.NumPad2))
            {
                if (currentCamPos.Y + stepTranslate < Game1.maxCameraY)
                    theCamera.Pos = new Vector2(currentCamPos.X, currentCamPos.Y + stepTranslate);
                else
                    theCamera.Pos = new Vector2(currentCamPos.X, Game1.maxCameraY);
            }

            if (keyState.IsKeyDown(Keys.NumPad4))
            {
                if (currentCamPos.X - stepTranslate > Game1.minCameraX)
                    theCamera.Pos = new Vector2(currentCamPos.X - stepTranslate, currentCamPos.Y);
                else
                    theCamera.Pos = new Vector2(Game1.minCameraX, currentCamPos.Y);
            }

            if (keyState.IsKeyDown(Keys.NumPad6))
            {
                if (currentCamPos.X + stepTranslate < Game1.maxCameraX)
                    theCamera.Pos = new Vector2(currentCamPos.X + stepTranslate, currentCamPos.Y);
                else
                    theCamera.Pos = new Vector2(Game1.maxCameraX, currentCamPos.Y);
            }
        }

        #endregion


        #region Draw

        /// <summary>
        /// Draws the gameplay screen.
        /// </summary>

        public override void Draw(GameTime gameTime)
        {
            Game1 theGame = (ScreenManager.Game as Game1);

            // if force the game to wait
            // until everything is hooked up...
            if (theGame.initialDrawDelay < 6) return;

            // The scene is drawn into the main render target first, so the radial blur can read it
            // as its source later.
            theGame.GraphicsDevice.SetRenderTarget(theGame.MainRenderTarget);
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target,
                                                     Color.CornflowerBlue, 0, 0);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin(SpriteSortMode.Deferred,
                              BlendState.AlphaBlend,
                              SamplerState.LinearClamp,
                              DepthStencilState.None,
                              RasterizerState.CullCounterClockwise,
                              null,
                              ((ScreenManager.Game as Game1).camera.GetMatrix(ScreenManager.GraphicsDevice)));

            
            // Render the game
            theRoad.Draw(gameTime, spriteBatch);
            // The sprite batch must end before the particle effects render, since those draw
            // outside it.
            spriteBatch.End();


            // add the mercury effects (these are particle systems that render on top of the main sprite rendering...)
            // The same camera matrix is used for all particle effects and the snow, so they stay
            // in line with the road sprites.
            Matrix currentCameraMatrix = (ScreenManager.Game as Game1).camera.GetMatrix(ScreenManager.GraphicsDevice);

          

            // draw the star and crash bomb particle effects
            theGame.MercuryRenderer.RenderEffect(theRoad.StarsEffect, ref currentCameraMatrix);
            theGame.MercuryRenderer.RenderEffect(theRoad.CrashEffect, ref currentCameraMatrix);




            // draw the snow
            theGame.Snow.Draw(gameTime, null, currentCameraMatrix);

            // draw the player (appearing _over_ the snow)
            spriteBatch.Begin(SpriteSortMode.Deferred,
                                BlendState.AlphaBlend,
                                SamplerState.LinearClamp,
                                DepthStencilState.None,
                                RasterizerState.CullCounterClockwise,
                                null,
                                ((ScreenManager.Game as Game1).camera.GetMatrix(ScreenManager.GraphicsDevice)));
            
            // The player is drawn in a second batch so it appears over the snow but under the
            // boost, smoke and star burst effects.
            theRoad.Player.Draw(gameTime, spriteBatch);
            spriteBatch.End();


            // draw the other effects (boost, smoke and star burst)
            theGame.MercuryRenderer.RenderEffect(theRoad.BoostEffect, ref currentCameraMatrix);

            theGame.MercuryRenderer.RenderEffect(theRoad.SmokeEffect1, ref currentCameraMatrix);
            theGame.MercuryRenderer.RenderEffect(theRoad.SmokeEffect2, ref currentCameraMatrix);

            theGame.MercuryRenderer.RenderEffect(theRoad.StarBurstEffect, ref currentCameraMatrix);






            // Radial blur
            (ScreenManager.Game as Game1).GraphicsDevice.SetRenderTarget(theGame.SecondaryRenderTarget);

            // draw the effect into the ss render target...
            theGame.ShaderRadialBlur.Draw(theGame, gameTime, spriteBatch, theGame.MainRenderTarget, theGame.SecondaryRenderTarget);

         

            // draw the HUD on top
            this.theHUD.Draw(gameTime);
           

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0 || pauseAlpha > 0)
            {
                // Lerp with an amount of 0 returns the first argument, so the fade follows only
                // the transition and pauseAlpha has no effect on it.
                float alpha = MathHelper.Lerp(1f - TransitionAlpha, 1f, 0f);

                ScreenManager.FadeBackBufferToBlack(alpha);
            }
        }

        #endregion
    }
}
