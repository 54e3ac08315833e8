/*
 * Shows the options menu. Its entries cycle the HUD scale and the music and sound effect volumes,
 * open the credits, save, or go back. Each select handler changes the Options object, passes the
 * new volume to the game's SoundManager where relevant, and calls SetMenuEntryText so the labels
 * stay current. The screen's own camera uses the HUD scale as its zoom, and its matrix is rebuilt
 * after each scale change. Draw uses that matrix to draw a yellow frame over the menu while the
 * screen-size entry has focus.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace GameStateManagement
{
    class OptionsMenuScreen : MenuScreen
    {

        /// <summary>
        /// Camera over a viewport-sized playfield whose zoom follows HudScale. It produces the
        /// CameraMatrix the menu is drawn with.
        /// </summary>
        private MatrixTransformCamera.CameraWrapper camera = new MatrixTransformCamera.CameraWrapper();

        MenuEntry difficultyMenuEntry;
        MenuEntry musicMenuEntry;
        MenuEntry sfxMenuEntry;
        MenuEntry screenSizeMenuEntry;
        MenuEntry saveMenuEntry;
        MenuEntry creditsMenuEntry;

        FannyGranny.Options options;

        /// <summary>
        /// True while the screen-size entry has focus. It starts true so the frame is drawn before
        /// any focus event fires.
        /// </summary>
        bool bDrawScreenRect = false;
        FannyGranny.BasicPrimitives screenSizeRect;

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public OptionsMenuScreen(FannyGranny.Options options, GraphicsDevice graphicsDevice)
            : base("Options","")
        {

            this.options = options;

            camera.CameraWidth = FannyGranny.Game1.viewportWidth;
            camera.CameraHeight = FannyGranny.Game1.viewportHeight;
            camera.PlayfieldWidth = FannyGranny.Game1.viewportWidth;
            camera.PlayfieldHeight = FannyGranny.Game1.viewportHeight;
            camera.Reset();
            // The matrix is taken here and again after each scale change, because CameraMatrix
            // holds a computed Matrix value, not a link to the camera.
            camera.Zoom = options.HudScale;

            this.CameraMatrix = camera.GetMatrix(graphicsDevice);

            // Create our menu entries.
            musicMenuEntry = new MenuEntry(string.Empty);
            sfxMenuEntry = new MenuEntry(string.Empty);
            screenSizeMenuEntry = new MenuEntry(string.Empty);
            creditsMenuEntry = new MenuEntry("Credits");
            saveMenuEntry = new MenuEntry("Save");
            MenuEntry back = new MenuEntry("Back");

            // Must run after the entries exist, because it writes into their Text. The handlers
            // call it again after each change.
            SetMenuEntryText();

            // our menu entries to our menu.
            MenuEntries.Add(screenSizeMenuEntry);
            MenuEntries.Add(musicMenuEntry);
            MenuEntries.Add(sfxMenuEntry);
            MenuEntries.Add(creditsMenuEntry);
            MenuEntries.Add(saveMenuEntry);
            MenuEntries.Add(back);

            // Hook up menu event handlers.
            saveMenuEntry.Selected += SaveMenuEntrySelected;
            musicMenuEntry.Selected += MusicMenuEntrySelected;
            musicMenuEntry.GotFocus += MusicMenuEntryGotFocus;
            musicMenuEntry.LostFocus += MusicMenuEntryLostFocus;
            sfxMenuEntry.Selected += SoundFXMenuEntrySelected;
            creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            screenSizeMenuEntry.Selected += ScreenSizeMenuEntrySelected;
            screenSizeMenuEntry.GotFocus += ScreenSizeMenuEntryGotFocus;
            screenSizeMenuEntry.LostFocus += ScreenSizeMenuEntryLostFocus;
            back.Selected += OnCancel;

            screenSizeRect = new FannyGranny.BasicPrimitives(graphicsDevice);
            // An outline of 1276x716 at the origin, 4 pixels short of the viewport on each axis.
            // It is drawn under the zoom camera, so its size on screen follows HudScale.
            screenSizeRect.CreateSquare(new Vector2(0, 0), new Vector2(1276, 716));
            screenSizeRect.Colour = Color.Yellow;
            screenSizeRect.Thickness = 4;
            bDrawScreenRect = true;
        }

        private void SetMenuEntryText()
        {
            // A volume of 0 is labelled off rather than 0%.
            screenSizeMenuEntry.Text = "Screen Size: " + (options.HudScale * 100) + "%";
            musicMenuEntry.Text = "Music: " +  (options.MusicVolume > 0 ? options.MusicVolume + "%" : "off");
            sfxMenuEntry.Text = "Sound FX: " + (options.SFXVolume > 0 ? options.SFXVolume + "%" : "off"); 
        }

        void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new CreditsScreen((ScreenManager.Game as FannyGranny.Game1).Options, ScreenManager.Game.GraphicsDevice), e.PlayerIndex);
        }

        void SaveMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            FannyGranny.Game1 g = (ScreenManager.Game as FannyGranny.Game1);
            // Saves through the game's save device and then closes the screen. Back closes it
            // without saving.
            g.Options.SaveOptions(g.SaveDevice);
            ExitScreen();
        }

        void ScreenSizeMenuEntryGotFocus(object sender, PlayerIndexEventArgs e)
        {
            bDrawScreenRect = true;
        }

        void ScreenSizeMenuEntryLostFocus(object sender, PlayerIndexEventArgs e)
        {
            bDrawScreenRect = false;
        }

        void ScreenSizeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            FannyGranny.Game1 g = (ScreenManager.Game as FannyGranny.Game1);
            // The scale steps up by 0.01 until it reaches 1, then wraps to 0.9: 0.99 becomes 1.0,
            // and the next press resets it to 0.9. Rounding to two places stops float error from
            // building up over the steps.
            if (options.HudScale < 1)
            {
                options.HudScale += 0.01f;
                options.HudScale = (float)Math.Round(options.HudScale, 2);
            }
            else
            {
                options.HudScale = 0.9f;
            }

            // Rebuilds the camera matrix so the menu and the frame redraw at the new scale
            // straight away.
            camera.Zoom = options.HudScale;
            this.CameraMatrix = camera.GetMatrix(g.GraphicsDevice);

            SetMenuEntryText();
        }

        void DifficultyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            options.CycleDifficulty();

            SetMenuEntryText();

        }

        void MusicMenuEntryGotFocus(object sender, PlayerIndexEventArgs e)
        {
        }

        void MusicMenuEntryLostFocus(object sender, PlayerIndexEventArgs e)
        {
        }

        void MusicMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The new volume is passed to SoundManager at once, so the change is heard before
            // saving.
            options.IncreaseMusicVolume();

            (ScreenManager.Game as FannyGranny.Game1).SoundManager.SetMusicVolume(options.MusicVolume);

            SetMenuEntryText();
        }

        void SoundFXMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // After raising the level, it is applied to SoundManager and a sample is played so the
            // player hears the new effects volume.
            options.IncreaseSFXVolume();
            
            
            (ScreenManager.Game as FannyGranny.Game1).SoundManager.SetSFXVolume(options.SFXVolume);
            (ScreenManager.Game as FannyGranny.Game1).SoundManager.PlaySFXVolumeSound();

            SetMenuEntryText();
        }

        #endregion

        #region Handle Input



        #endregion

        #region Draw

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Draw the menu entries.
            base.Draw(gameTime);

            // Drawn after base.Draw, so the frame appears over the menu entries.
            if (bDrawScreenRect)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                // Without a camera matrix the default Begin is used. Otherwise the frame is drawn
                // under the same zoom as the menu.
                if (!CameraMatrix.HasValue)
                {
                    spriteBatch.Begin();
                }
                else
                {
                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullCounterClockwise, null, CameraMatrix.Value);
                }

                screenSizeRect.RenderSquarePrimitive(spriteBatch);
                spriteBatch.End(); 
            }
        }

        #endregion
    }
}
