/*
 * Shows a popup message centred over the darkened screens beneath it, either with one or two rows
 * that each pair a button image with a label, or as a timed notice with no buttons. The
 * constructors only record the text, which rows to include and the mode. LoadContent fetches the
 * font and images, and Draw rebuilds the whole layout every frame from font metrics and viewport
 * size, so LoadContent must come first. In timed mode, Update counts down, raises
 * TimeToShowFinished once and exits the screen.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace GameStateManagement
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class NewMessageBoxScreen : GameScreen
    {
        private string message;
        /// <summary>
        /// Scale for the main message only; button labels are measured and drawn at buttonScale.
        /// </summary>
        private const float fontScale = 0.5f;
        private const float buttonScale = 1.0f;
        private const string aDefaultMessage = "QUIT";
        private const string bDefaultMessage = "RESUME";
        private Texture2D gradientTexture;


        private SpriteFont buttonFont;
        /// <summary>
        /// Labels start at the defaults and are replaced only when the full constructor gets a
        /// non-null string.
        /// </summary>
        private string aMessage = aDefaultMessage;
        private string bMessage = bDefaultMessage;
        private Texture2D aButton;
        private Vector2 aButtonPos;
        private Vector2 aMessagePos;
        private Texture2D bButton;
        private Vector2 bButtonPos;
        private Vector2 bMessagePos;

        /// <summary>
        /// These flags decide whether each row is measured, laid out and drawn; a row that is left
        /// out adds nothing to the box size.
        /// </summary>
        private bool bIncludeButtonA;
        private bool bIncludeButtonB;

        private const float defaultTimeToShow = 2f;
        /// <summary>
        /// Set only by the timed constructor; timeToShow then holds the seconds left before the
        /// screen closes itself.
        /// </summary>
        private bool bTimeMode = false;
        private float currentTime = 0f;
        private float timeToShow = 0f;

        /// <summary>
        /// Event raised when the user accepts the message box.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Accepted;

        /// <summary>
        /// Event raised when the user cancels the message box.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        /// <summary>
        /// Raised once, with PlayerIndex.One, in the update where the countdown reaches zero, just
        /// before ExitScreen.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> TimeToShowFinished;

        /// <summary>
        /// Constructor automatically includes both the A and B buttons.
        /// </summary>
        public NewMessageBoxScreen(string message)
            : this(message, null, null, true, true)
        {
            this.IsPopup = true;
        }

        // this constructor is used as a simple time-delayed display (no buttons)
        public NewMessageBoxScreen(string message, float timeToShow)
            : this(message, null, null, false, false)
        {
            // Passes false for both buttons, so a timed box shows only its message. A timeToShow
            // of zero or less never starts the countdown, so the screen does not close itself.
            this.IsPopup = true;
            bTimeMode = true;
            this.timeToShow = timeToShow;
        }

        public NewMessageBoxScreen(string message, string aMessage, string bMessage, bool bIncludeButtonA, bool bIncludeButtonB)
        {
            this.message = message;
            // A null label keeps the QUIT or RESUME default, while an empty string is used as
            // given.
            if (aMessage != null)
            {
                this.aMessage = aMessage;
            }
            if (bMessage != null)
            {
                this.bMessage = bMessage;
            }
            this.bIncludeButtonA = bIncludeButtonA;
            this.bIncludeButtonB = bIncludeButtonB;

            // As a popup, the screens beneath are still drawn, and Draw then darkens them.
            this.IsPopup = true;

            // Fades in and out over 0.2 s each; the resulting TransitionAlpha drives the fading in
            // Draw.
            this.TransitionOnTime = TimeSpan.FromSeconds(0.2);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }



        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = this.ScreenManager.Game.Content;

            gradientTexture = content.Load<Texture2D>("gradient");
            buttonFont = this.ScreenManager.Game.Content.Load<SpriteFont>(@"fonts\plump_white_small");
            aButton = content.Load<Texture2D>("images/button_a");
            bButton = content.Load<Texture2D>("images/button_b");
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (bTimeMode)
            {
                // Once timeToShow has dropped to zero or below, this check fails, so the event and
                // ExitScreen run only once while the screen transitions off.
                if (timeToShow > 0f)
                {
                    float elapsed = (float)(gameTime.ElapsedGameTime.TotalSeconds);
                    timeToShow -= elapsed;
                    if (timeToShow <= 0f)
                    {
                        if (TimeToShowFinished != null)
                        {
                            TimeToShowFinished(this, new PlayerIndexEventArgs(PlayerIndex.One));
                        }
                        ExitScreen();
                    }
                }
            }
            // Runs every frame in both modes, so the base class keeps advancing the transition,
            // including the fade-out that ExitScreen starts.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
            SpriteFont font = buttonFont;

            // Darken down any other screens that were drawn beneath the popup.
            this.ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            // The message is measured at fontScale, so a string measuring 400 by 40 takes up 200
            // by 20. max_x tracks the widest part of the block and sum_y its stacked height.
            Vector2 textSize = font.MeasureString(message) * fontScale;
            float max_x = textSize.X;
            float sum_y = textSize.Y;
            
            Vector2 aButtonSize = Vector2.Zero;
            Vector2 bButtonSize = Vector2.Zero;
            if (bIncludeButtonA)
            {
                // A row is as wide as its label, measured unscaled, plus the image beside it, and
                // as tall as the taller of the two.
                aButtonSize = font.MeasureString(aMessage);
                aButtonSize.X += aButton.Width * buttonScale;
                aButtonSize.Y = Math.Max(aButton.Height, aButtonSize.Y);
                max_x = Math.Max(max_x, aButtonSize.X);
                sum_y += aButtonSize.Y;
            }
            if (bIncludeButtonB)
            {
                bButtonSize = font.MeasureString(bMessage);
                bButtonSize.X += bButton.Width * buttonScale;
                bButtonSize.Y = Math.Max(bButton.Height, bButtonSize.Y);
                max_x = Math.Max(max_x, bButtonSize.X);
                sum_y += bButtonSize.Y;
            }

            // Centres the whole block. For example, on an 800 by 480 viewport with a 200 by 20
            // message and one 250 by 60 row, max_x is 250, sum_y is 80 and the message starts at
            // (275, 200).
            Vector2 messageOrigin = new Vector2((viewport.Width - max_x) / 2, (viewport.Height - sum_y) / 2);
            if (bIncludeButtonA)
            {
                // Each row is centred on its own width, so rows narrower than the block are
                // indented while the message stays at the block's left edge. The row sits 10
                // pixels below the message, and its label 10 pixels below the image top.
                aButtonPos.X = (viewport.Width - aButtonSize.X) / 2;
                aButtonPos.Y = messageOrigin.Y + textSize.Y + 10f;
                aMessagePos.X = aButtonPos.X + aButton.Width * buttonScale;
                aMessagePos.Y = aButtonPos.Y + 10f;
            }
            if (bIncludeButtonB)
            {
                bButtonPos.X = (viewport.Width - bButtonSize.X) / 2;
                // The B row is placed after the A row, whose height stays zero when A is left out.
                bButtonPos.Y = messageOrigin.Y + textSize.Y + 10f + aButtonSize.Y;
                bMessagePos.X = bButtonPos.X + bButton.Width * buttonScale;
                bMessagePos.Y = bButtonPos.Y + 10f;
            }

            // The background includes a border somewhat larger than the text itself.
            float top = (viewport.Height - sum_y) / 2;
            float left = (viewport.Width - max_x) / 2;
            // Padding is 32 pixels left and right and 16 top and bottom; the example above gives a
            // rectangle at (243, 184) sized 314 by 112.
            Rectangle backgroundRectangle = new Rectangle((int)left - 32,
                                                            (int)top - 16,
                                                            (int)(max_x + 64),
                                                            (int)(sum_y + 32));

            // Alpha follows TransitionAlpha, so the background and message fade with the
            // transition; the buttons and labels use Color.White and do not fade.
            Color gradColor = new Color(1f, 1f, 1f, TransitionAlpha);
            spriteBatch.Begin();
            spriteBatch.Draw(gradientTexture, backgroundRectangle, gradColor);

            spriteBatch.DrawString(font, message, messageOrigin, gradColor,
                0f, Vector2.Zero, fontScale, SpriteEffects.None, 0f);
            if (bIncludeButtonA)
            {
                // The source rectangle spans the whole image, drawn at buttonScale.
                spriteBatch.Draw(aButton, aButtonPos, new Rectangle(0, 0, aButton.Width, aButton.Height), Color.White, 0f, Vector2.Zero, buttonScale, SpriteEffects.None, 0f);
                spriteBatch.DrawString(buttonFont, aMessage, aMessagePos, Color.White, 0, Vector2.Zero, buttonScale, SpriteEffects.None, 0f);
            }
            if (bIncludeButtonB)
            {
                spriteBatch.Draw(bButton, bButtonPos, new Rectangle(0, 0, bButton.Width, bButton.Height), Color.White, 0f, Vector2.Zero, buttonScale, SpriteEffects.None, 0f);
                spriteBatch.DrawString(buttonFont, bMessage, bMessagePos, Color.White, 0, Vector2.Zero, buttonScale, SpriteEffects.None, 0f);
            }
            spriteBatch.End();
        }
    }
}
