/*
 * One line of a MenuScreen: its text, drawn in the screen manager's font at the position the menu
 * gives it, pulsing while selected and fading with the screen's transition. Selecting it or moving
 * the focus on to or off it raises its events for the screen's handlers. An entry that is not
 * selectable is a label the selection skips.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen.
    /// </summary>
    class MenuEntry
    {
        #region Fields

        string text;

        /// <summary>
        /// Fades from 0 to 1 while the entry is selected, and back while it is not, so the
        /// pulsing starts and stops smoothly.
        /// </summary>
        float selectionFade;

        Vector2 position;

        bool isSelectable = true;
        float scaleFont = 1.0f;
        Color colour = Color.White;

        #endregion

        #region Properties

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        public bool IsSelectable
        {
            get { return isSelectable; }
            set { isSelectable = value; }
        }

        public float ScaleFont
        {
            get { return scaleFont; }
            set { scaleFont = value; }
        }

        /// <summary>
        /// The colour of the entry while it is not selected.
        /// </summary>
        public Color Colour
        {
            get { return colour; }
            set { colour = value; }
        }

        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Selected;
        public event EventHandler<PlayerIndexEventArgs> GotFocus;
        public event EventHandler<PlayerIndexEventArgs> LostFocus;

        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        protected internal virtual void OnGotFocusEntry(PlayerIndex playerIndex)
        {
            if (GotFocus != null)
                GotFocus(this, new PlayerIndexEventArgs(playerIndex));
        }

        protected internal virtual void OnLostFocusEntry(PlayerIndex playerIndex)
        {
            if (LostFocus != null)
                LostFocus(this, new PlayerIndexEventArgs(playerIndex));
        }

        #endregion

        #region Initialization

        public MenuEntry(string text)
        {
            this.text = text;
        }

        #endregion

        #region Update and Draw

        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        public virtual void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            Color color = isSelected ? Color.Yellow : colour;

            // Pulsate the size of the selected menu entry.
            double time = gameTime.TotalGameTime.TotalSeconds;
            float pulsate = (float)Math.Sin(time * 6) + 1;
            float scale = scaleFont * (1 + pulsate * 0.05f * selectionFade);

            color *= screen.TransitionAlpha;

            SpriteFont font = screen.ScreenManager.Font;
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            screen.ScreenManager.SpriteBatch.DrawString(font, text, position, color, 0,
                                                        origin, scale, SpriteEffects.None, 0);
        }

        public virtual int GetHeight(MenuScreen screen)
        {
            return (int)(screen.ScreenManager.Font.LineSpacing * scaleFont);
        }

        public virtual int GetWidth(MenuScreen screen)
        {
            return (int)(screen.ScreenManager.Font.MeasureString(Text).X * scaleFont);
        }

        #endregion
    }
}
