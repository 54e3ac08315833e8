/*
 * Builds a read-only credits menu: a column of small text entries that can't be selected, followed
 * by a single Back entry, shown through a camera matrix zoomed by the HUD scale from the options.
 * All setup happens in the constructor, and the base MenuScreen handles input and drawing. Back
 * leaves the screen through the same handler as the cancel input.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;

namespace GameStateManagement
{
    class CreditsScreen : MenuScreen
    {
        MatrixTransformCamera.CameraWrapper camera;
        private FannyGranny.Options options;

        public CreditsScreen(FannyGranny.Options options, Microsoft.Xna.Framework.Graphics.GraphicsDevice graphicsDevice)
            : base("Credits", String.Empty)
        {
            this.options = options;

            // The camera covers exactly the viewport, so the matrix only adds the HUD zoom. It is
            // computed once here from the graphics device passed in.
            camera = new MatrixTransformCamera.CameraWrapper();
            camera.CameraWidth = FannyGranny.Game1.viewportWidth;
            camera.CameraHeight = FannyGranny.Game1.viewportHeight;
            camera.PlayfieldWidth = FannyGranny.Game1.viewportWidth;
            camera.PlayfieldHeight = FannyGranny.Game1.viewportHeight;
            camera.Reset();
            camera.Zoom = options.HudScale;
            this.CameraMatrix = camera.GetMatrix(graphicsDevice);

            MenuEntry backEntry = new MenuEntry("Back");
            MenuEntry labelEntry = new MenuEntry("Programming & GFX: Alex Penrose");
            // A 0.75 font scale and IsSelectable false make each credit line a smaller, inert
            // label. Back is the only entry here not marked unselectable.
            labelEntry.ScaleFont = 0.75f;
            labelEntry.IsSelectable = false;
            MenuEntry labelMusicEntry = new MenuEntry("Music:");
            labelMusicEntry.ScaleFont = 0.75f;
            labelMusicEntry.IsSelectable = false;
            labelMusicEntry.Colour = Color.Yellow;
            MenuEntry danceLoopEntry = new MenuEntry("Dance loop: Sam Carter at Loop Studio");
            danceLoopEntry.ScaleFont = 0.75f;
            danceLoopEntry.IsSelectable = false;
            MenuEntry eightBitTranceEntry = new MenuEntry("8 Bit Trance: Robin Hale");
            eightBitTranceEntry.ScaleFont = 0.75f;
            eightBitTranceEntry.IsSelectable = false;
            MenuEntry getOnUpEntry = new MenuEntry("Get On Up: Robin Hale");
            getOnUpEntry.ScaleFont = 0.75f;
            getOnUpEntry.IsSelectable = false;
            MenuEntry easternWindsEntry = new MenuEntry("Eastern Winds: Morgan Reed");
            easternWindsEntry.ScaleFont = 0.75f;
            easternWindsEntry.IsSelectable = false;
            MenuEntry sharksEntry = new MenuEntry("Sharks In Your Pool: Morgan Reed");
            sharksEntry.ScaleFont = 0.75f;
            sharksEntry.IsSelectable = false;
            MenuEntry festiveJoyEntry = new MenuEntry("Festive Joy: Taylor Brooks");
            festiveJoyEntry.ScaleFont = 0.75f;
            festiveJoyEntry.IsSelectable = false;

            // Selecting Back runs OnCancel, the same handler the cancel input uses.
            backEntry.Selected += OnCancel;

            // The order of adding is the list order, with the credit lines first and Back last.
            this.MenuEntries.Add(labelEntry);
            this.MenuEntries.Add(labelMusicEntry);
            this.MenuEntries.Add(danceLoopEntry);
            this.MenuEntries.Add(eightBitTranceEntry);
            this.MenuEntries.Add(getOnUpEntry);
            this.MenuEntries.Add(easternWindsEntry);
            this.MenuEntries.Add(sharksEntry);
            this.MenuEntries.Add(festiveJoyEntry);
            this.MenuEntries.Add(backEntry);

            // Called once every entry is in the list, so it chooses from the full set.
            this.SelectFirstMenuEntry();

            // Vertical position where the entry column starts.
            this.startMenuY = 160f;
        }

        public override void LoadContent()
        {
            base.LoadContent();
        }

        private StringBuilder ConcatStrings(string s1, string s2)
        {
            // Clears the shared buffer, then writes s1 followed by s2, so ConcatStrings("ab", "c")
            // returns a buffer holding "abc". Every call returns the same StringBuilder, so its
            // contents must be used before the next call overwrites them.
            sbBuffer.Remove(0, sbBuffer.Length);
            sbBuffer.Insert(0, s1);
            sbBuffer.Insert(s1.Length, s2);
            return sbBuffer;
        }

        /// <summary>
        /// Static, so one buffer serves every CreditsScreen. It starts with a capacity of 256
        /// characters and grows past that as needed.
        /// </summary>
        static StringBuilder sbBuffer = new StringBuilder(256);
    }
}
