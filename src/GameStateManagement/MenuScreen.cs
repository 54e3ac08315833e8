/*
 * Keeps a menu's entries and the selected index, moves the selection over selectable entries in
 * answer to up, down, select and cancel input, and draws the entries with a title and subtitle
 * that slide and fade during screen transitions. When the index changes, focus callbacks go to the
 * old entry and then the new one, and selecting an entry passes control to that entry's own
 * handler. Derived screens fill MenuEntries in their constructors. Draw recomputes every entry
 * position on each call, so positions always follow the current transition state.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using FannyGranny;

namespace GameStateManagement
{
  /// <summary>
  /// Base class for screens that contain a menu of options. The user can
  /// move up and down to select an entry, or cancel to back out of the screen.
  /// </summary>
  abstract class MenuScreen : GameScreen
  {
    #region Fields

    List<MenuEntry> menuEntries = new List<MenuEntry>();
    /// <summary>
    /// Index into menuEntries; the move loops keep it on a selectable entry and wrap at both ends.
    /// </summary>
    int selectedEntry = 0;
    string menuTitle;
    string subMenuTitle;

    SpriteFont titleFont;
    SpriteFont subTitleFont;

    /// <summary>
    /// Y of the first entry and of the title; derived screens can change them to move the layout.
    /// </summary>
    protected float startMenuY = 220;
    protected float startTitleY = 80;

    #endregion

    #region Properties
    /// <summary>
    /// Gets the list of menu entries, so derived classes can add
    /// or change the menu contents.
    /// </summary>
    protected IList<MenuEntry> MenuEntries
    {
      get { return menuEntries; }
    }

    #endregion

    #region Initialization


    /// <summary>
    /// Constructor.
    /// </summary>
    public MenuScreen(string menuTitle, string subMenuTitle)
    {
      this.menuTitle = menuTitle;
      this.subMenuTitle = subMenuTitle;

      TransitionOnTime = TimeSpan.FromSeconds(0.5);
      TransitionOffTime = TimeSpan.FromSeconds(0.5);

    }

    /// <summary>
    /// Lets other screens select a menu item - a poor mans hack to allow 
    /// highscore screen to call PreviewExitScreen() so we can play sound there
    /// </summary>
    public void SelectFirstMenuEntry()
    {
      // HACK - Move the selection on to the next selectable menu item
      do
      {
        // Steps forward from the current index, wrapping to 0, until it finds a selectable entry,
        // so the loop needs at least one selectable entry to end. No sound and no focus callback
        // happen here. For example, if entry 1 is not selectable and entry 2 is, starting at 0 the
        // selection lands on 2.
        selectedEntry++;
        if (selectedEntry >= menuEntries.Count)
          selectedEntry = 0;
      }
      while (!menuEntries[selectedEntry].IsSelectable);

    }
    #endregion


    #region Handle Input

    /// <summary>
    /// Responds to user input, changing the selected entry and accepting
    /// or cancelling the menu.
    /// </summary>
    public override void HandleInput(InputState input, GameTime gameTime)
    {
      // Move to the previous menu entry?
      int previouslySelectedEntry = selectedEntry;

      // Up and down are both checked, so one call can move both ways and play the sound twice. The
      // focus callbacks below compare only the start and end indices, so a round trip that ends
      // where it began fires none.
      if (input.IsMenuUp(ControllingPlayer))
      {
        ((Game1)(ScreenManager.Game)).SoundManager.PlayMenuSelectedChangedSound();
        do
        {
          // Wraps from 0 to the last entry and skips entries that are not selectable.
          selectedEntry--;
          if (selectedEntry < 0)
            selectedEntry = menuEntries.Count - 1;
        }
        while (!menuEntries[selectedEntry].IsSelectable);
      }

      // Move to the next menu entry?
      if (input.IsMenuDown(ControllingPlayer))
      {
        ((Game1)(ScreenManager.Game)).SoundManager.PlayMenuSelectedChangedSound();
        do
        {
          selectedEntry++;
          if (selectedEntry >= menuEntries.Count)
            selectedEntry = 0;
        }
        while (!menuEntries[selectedEntry].IsSelectable);
      }

      // Accept or cancel the menu?
      PlayerIndex playerIndex;

      // Lost focus goes to the old entry before got focus goes to the new one.
      if (previouslySelectedEntry != selectedEntry)
      {
        OnLostFocus(previouslySelectedEntry, ControllingPlayer);
        OnGotFocus(selectedEntry, ControllingPlayer);
      }

      // Because of the else, a select in the same call wins over a cancel; the selection sound
      // plays before the entry's handler runs.
      if (input.IsMenuSelect(ControllingPlayer,  out playerIndex))
      {
        ((Game1)(ScreenManager.Game)).SoundManager.PlayMenuSelectedOptionSound();
        OnSelectEntry(selectedEntry, playerIndex);
      }
      else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
      {
        OnCancel(playerIndex);
      }
    }

    /// <summary>
    /// Handler for when the user has chosen a menu entry.
    /// </summary>
    protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
    {
      menuEntries[entryIndex].OnSelectEntry(playerIndex);
    }

    /// <summary>
    /// Skips the callback when the list is empty or there is no controlling player, because the
    /// entry callbacks need a definite PlayerIndex.
    /// </summary>
    protected virtual void OnGotFocus(int entryIndex, PlayerIndex? playerIndex)
    {
      if (menuEntries.Count == 0)
        return;

      if (playerIndex == null)
        return;

      // Make callback
      menuEntries[entryIndex].OnGotFocusEntry((PlayerIndex)playerIndex);
    }

    protected virtual void OnLostFocus(int entryIndex, PlayerIndex? playerIndex)
    {
      if (menuEntries.Count == 0)
        return;

      if (playerIndex == null)
        return;

      // Make callback
      menuEntries[entryIndex].OnLostFocusEntry((PlayerIndex)playerIndex);
    }

    /// <summary>
    /// Handler for when the user has cancelled the menu.
    /// </summary>
    protected virtual void OnCancel(PlayerIndex playerIndex)
    {
      // By default a cancel just closes this screen; derived screens can override it.
      ExitScreen();
    }


    /// <summary>
    /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
    /// </summary>
    protected void OnCancel(object sender, PlayerIndexEventArgs e)
    {
      // This overload has the event handler signature, so OnCancel can be added straight to a
      // MenuEntry's Selected event.
      OnCancel(e.PlayerIndex);
    }


    #endregion

    #region Update and Draw

    /// <summary>
    /// Loads graphics content for this screen.
    /// </summary>
    public override void LoadContent()
    {
      base.LoadContent();
      ContentManager content = ScreenManager.Game.Content;

      // Both fonts load the same asset; the title and subtitle differ only in the scales Draw
      // uses.
      titleFont = content.Load<SpriteFont>("fonts/plump_white");
      subTitleFont = content.Load<SpriteFont>("fonts/plump_white");

    }


    
    protected virtual void UpdateMenuEntryLocations()
    {
      
      // Make the menu slide into place during transitions, using a
      // power curve to make things look more interesting (this makes
      // the movement slow down as it nears the end).
      float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

      // Start at Y = startMenuY; Each X value is generated per entry.
      Vector2 position = new Vector2(0f, startMenuY);

      // Update each nested MenuEntry object.
      for (int i = 0; i < menuEntries.Count; i++)
      {
        // Centring example: a viewport width of 1280 and an entry width of 200 put the entry at X
        // 540.
        MenuEntry menuEntry = menuEntries[i];

        // Each entry is to be centered horizontally.
        position.X = ScreenManager.GraphicsDevice.Viewport.Width / 2 - 
          menuEntry.GetWidth(this) / 2;

        // The offset is TransitionPosition squared. At a position of 0.5 it is 0.25, which moves
        // entries 64 pixels left while transitioning on and 128 pixels right in any other state;
        // at 0 there is no shift.
        if (ScreenState == ScreenState.TransitionOn)
          position.X -= transitionOffset * 256;
        else
          position.X += transitionOffset * 512;

        // Set the entry's position.
        menuEntry.Position = position;

        // Move down for the next entry the size of this entry.
        position.Y += menuEntry.GetHeight(this);
      }
    }


    /// <summary>
    /// Updates the menu.
    /// </summary>
    public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
      base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

      // Update each nested MenuEntry object.
      for (int i = 0; i < menuEntries.Count; i++)
      {
        // Every entry is told it is unselected while the screen is not active.
        bool isSelected = IsActive && (i == selectedEntry);

        menuEntries[i].Update(this, isSelected, gameTime);
      }
    }


    /// <summary>
    /// Draws the menu.
    /// </summary>
    public override void Draw(GameTime gameTime)
    {
      // make sure our entries are in the right place before we draw them
      UpdateMenuEntryLocations();

      GraphicsDevice graphics = ScreenManager.GraphicsDevice;
      SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
      SpriteFont font = ScreenManager.Font;
            
      // With no camera matrix the batch uses default settings; with one, the matrix transforms
      // every entry and title drawn below.
      if (!CameraMatrix.HasValue)
        spriteBatch.Begin();
      else
        // Start SpriteBatch passing in our camera matrix
        spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullCounterClockwise, null, CameraMatrix.Value);

      for (int i = 0; i < menuEntries.Count; i++)
      {
        MenuEntry menuEntry = menuEntries[i];

        bool isSelected = IsActive && (i == selectedEntry);

        menuEntry.Draw(this, isSelected, gameTime);
      }

      // Make the menu slide into place during transitions, using a
      // power curve to make things look more interesting (this makes
      // the movement slow down as it nears the end).
      float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

      // Draw the menu title
      Viewport viewport = graphics.Viewport;
      Vector2 titlePosition = new Vector2(viewport.Width / 2, startTitleY);
      // Setting the origin to half the measured text size centres the string on titlePosition.
      Vector2 titleOrigin = titleFont.MeasureString(menuTitle) / 2;
      Color titleColor = Color.Yellow * TransitionAlpha;

      float titleScale = 0.65f;
      float subTitleScale = 0.50f;

      // The title rises by up to 100 pixels as the transition offset grows.
      titlePosition.Y -= transitionOffset * 100;
      
      spriteBatch.DrawString(titleFont, menuTitle, titlePosition, titleColor, 
        0, titleOrigin, titleScale, SpriteEffects.None, 0);


      Color subTitleColor = Color.White * TransitionAlpha;
      Vector2 subTitleSize = titleFont.MeasureString(menuTitle);
      // The subtitle sits one scaled title line below the title, using menuTitle's height times
      // 0.65. It starts from the title's already shifted Y and is shifted again below, so it moves
      // twice as far: at an offset of 0.25 the title rises 25 pixels and the subtitle 50.
      Vector2 subTitlePosition = new Vector2(ScreenManager.GraphicsDevice.Viewport.Width / 2, titlePosition.Y+(titleScale*subTitleSize.Y));

      Vector2 subTitleOrigin = subTitleFont.MeasureString(subMenuTitle) / 2;

      subTitlePosition.Y -= transitionOffset * 100;
      spriteBatch.DrawString(subTitleFont, subMenuTitle, subTitlePosition, subTitleColor,
        0, subTitleOrigin, subTitleScale, SpriteEffects.None, 0);

      spriteBatch.End();

    }


    #endregion
  }

}
