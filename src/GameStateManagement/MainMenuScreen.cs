/*
 * Builds the top-level menu in a fixed entry order and wires each entry's Selected event to a
 * handler that opens another screen, cycles the difficulty or starts play. The camera matrix is
 * set in the constructor and scales the menu by the HUD setting. The difficulty text is rebuilt
 * through one shared StringBuilder after each change, and in trial mode a message box blocks the
 * change. Starting play stops the menu music, resets high scores and sets up scores with a
 * difficulty multiplier, then hands over to the loading screen.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using MatrixTransformCamera;
using FannyGranny;

namespace GameStateManagement
{
  /// <summary>
  /// The main menu screen is the first thing displayed when the game starts up.
  /// </summary>
  class MainMenuScreen : MenuScreen
  {
    #region Fields
    
    CameraWrapper camera;

    MenuEntry difficultyMenuEntry;

    Options options;

    /// <summary>
    /// Static, so every instance shares one buffer. ConcatStrings returns this buffer itself, so a
    /// caller must copy its text before the next call overwrites it.
    /// </summary>
    static StringBuilder sbBuffer = new StringBuilder(256);

    #endregion

    #region Update and Draw

    /// <summary>
    /// Constructor.
    /// </summary>
    public MainMenuScreen(Options options, GraphicsDevice graphicsDevice) : base("","")
    {

      // Stash options reference away so we can manipulate it (perhaps not the best idea did this for expediency...)
      this.options = options;
      camera = new CameraWrapper();
            
      // Setup the camera to deal with our exact TV size

      // HD TV
      camera.CameraWidth = Game1.viewportWidth;
      camera.CameraHeight = Game1.viewportHeight;
      camera.PlayfieldWidth = Game1.viewportWidth;
      camera.PlayfieldHeight = Game1.viewportHeight;

      // Reset and zoom for effect
      camera.Reset();
      // The zoom is set before the matrix is taken below, so the matrix includes options.HudScale.
      camera.Zoom = options.HudScale;

      // Initial camera matrix
      CameraMatrix = camera.GetMatrix(graphicsDevice);

      // Sort out our menu's contents here
      MenuEntry playGameMenuEntry = new MenuEntry("Play Game");
      MenuEntry optionsMenuEntry = new MenuEntry("Options");
      MenuEntry highScoresMenuEntry = new MenuEntry("High Scores");
      MenuEntry helpMenuEntry = new MenuEntry("How To Play");
      MenuEntry exitMenuEntry = new MenuEntry("Exit");

      // Starts with no text; SetMenuEntryText fills it at the end of the constructor.
      difficultyMenuEntry = new MenuEntry(string.Empty);

      // Hook events for selection of each entry
      playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
      optionsMenuEntry.Selected += OptionsMenuEntrySelected;
      highScoresMenuEntry.Selected += HighScoresMenuEntrySelected;
      helpMenuEntry.Selected += HelpMenuEntrySelected;
      difficultyMenuEntry.Selected += DifficultyMenuEntrySelected;
      // Exit goes through OnCancel, which this class overrides, so choosing Exit and pressing
      // cancel both open the exit screen.
      exitMenuEntry.Selected += OnCancel;

      // The order of these calls sets the on-screen order from the top, with the difficulty entry
      // second.
      MenuEntries.Add(playGameMenuEntry);
      MenuEntries.Add(difficultyMenuEntry);
      MenuEntries.Add(optionsMenuEntry);
      MenuEntries.Add(highScoresMenuEntry);
      MenuEntries.Add(helpMenuEntry);
      MenuEntries.Add(exitMenuEntry);

      SetMenuEntryText();
    }

    public override void LoadContent()
    {
      base.LoadContent();

      ((Game1)(ScreenManager.Game)).SoundManager.StartMenuMusic();

      // The gamer slot is chosen by the game's PlayerIndex, and presence is set only when that
      // slot holds a gamer signed in to Live.
      SignedInGamer defaultSignedInPlayer = ((Game1)(ScreenManager.Game)).PlayerName.arrGamer[(int)((Game1)(ScreenManager.Game)).PlayerIndex];
      
      if (defaultSignedInPlayer != null && defaultSignedInPlayer.IsSignedInToLive)
      {
        defaultSignedInPlayer.Presence.PresenceMode = GamerPresenceMode.AtMenu;
      }
     
    }



    private StringBuilder ConcatStrings(string s1, string s2)
    {
      // Clears the buffer, then inserts s1 at 0 and s2 right after it, giving s1 + s2: for example
      // "Difficulty: " and "Hard" give "Difficulty: Hard".
      sbBuffer.Remove(0, sbBuffer.Length);
      sbBuffer.Insert(0, s1);
      sbBuffer.Insert(s1.Length, s2);
      return sbBuffer;
    }


    private void SetMenuEntryText()
    {

      string difficulty = (options.Difficulty).ToString();
      
      StringBuilder text = ConcatStrings("Difficulty: ", difficulty);
      // Copies the text out of the shared buffer, so later calls cannot change the entry's label.
      difficultyMenuEntry.Text = text.ToString(); 

    }

    /// <summary>
    /// Show a message box so the user knows this multiple choice/change option is not available in trial mode
    /// </summary>
    /// <param name="screenManager"></param>
    public void ShowOptionTrialMessage(ScreenManager screenManager)
    {
      GameScreen trialMessageBox = new NewMessageBoxScreen("This feature is not available in trial mode.\n\nPlease purchase the full game for a measly 80MSP.", 5);

      screenManager.AddScreen(trialMessageBox, null);
    }

    #endregion

    #region Handle Input

    /// <summary>
    /// Event handler for when the Difficulty menu entry is selected.
    /// </summary>
    void DifficultyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
    {
      // Just lock this in trial mode really - slightly unfair since it makes the game slightly less satisying but not game breaking...
      if (Guide.IsTrialMode)
      {
        // Returns before cycling, so in trial mode the difficulty stays unchanged.
        ShowOptionTrialMessage(ScreenManager);
        return;
      }

      options.CycleDifficulty();
      // Refreshes the label right away so the entry shows the new setting.
      SetMenuEntryText();
    }

    /// <summary>
    /// Sets the score structure for players as it's not passed around in this version of the game
    /// </summary>
    void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
    {
      ((Game1)(ScreenManager.Game)).SoundManager.StopMenuMusic();

      ((Game1)(ScreenManager.Game)).HighScores.Init();

      // RESET SCORES STRUCTS
      float scoreScale = 1.0f;

      // Sets the score multiplier from the game's options: Easy 0.5, Normal 1.0, Hard 1.5, Insane
      // 2.0; any other value keeps the default of 1.0.
      switch(((Game1)(ScreenManager.Game)).Options.Difficulty)
      {
        case GamePlayStateManager.EnumDifficulty.Easy :
          scoreScale = 0.5f;  
          break;
        case GamePlayStateManager.EnumDifficulty.Normal :
          scoreScale = 1.0f; 
          break;
        case GamePlayStateManager.EnumDifficulty.Hard :
          scoreScale = 1.5f;
          break;
        case GamePlayStateManager.EnumDifficulty.Insane:
          scoreScale = 2.0f;
          break;
      }
      Scores.InitScores(scoreScale);

      // Scores are set up before the gameplay screen is handed to the loading screen.
      LoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new GameplayScreen(true));

    }


    void HelpMenuEntrySelected(object sender, PlayerIndexEventArgs e)
    {
      ScreenManager.AddScreen(new HowToPlayScreen(((Game1)(ScreenManager.Game)).Options, ScreenManager.Game.GraphicsDevice), e.PlayerIndex);
    }

    void HighScoresMenuEntrySelected(object sender, PlayerIndexEventArgs e)
    {
      ScreenManager.AddScreen(new HighScoreScreen(((Game1)(ScreenManager.Game)).Options, ScreenManager.Game.GraphicsDevice), e.PlayerIndex);
    }

    /// <summary>
    /// Event handler for when the Options menu entry is selected.
    /// </summary>
    void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
    {
      ScreenManager.AddScreen(new OptionsMenuScreen(((Game1)(ScreenManager.Game)).Options, ScreenManager.Game.GraphicsDevice), e.PlayerIndex);
    }


    /// <summary>
    /// When the user cancels the main menu, ask if
    /// they want to exit the game.
    /// </summary>
    protected override void OnCancel(PlayerIndex playerIndex)
    {
      
        // Opens the exit screen on top of the menu; the menu itself stays open.
        ScreenManager.AddScreen(new ExitScreen(((Game1)(ScreenManager.Game)).Options, ScreenManager.Game.GraphicsDevice), playerIndex);
    }


    /// <summary>
    /// Event handler for when the user selects ok on the "are you sure
    /// you want to exit" message box.
    /// </summary>
    void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
    {
      // Ends the game directly.
      ScreenManager.Game.Exit();
    }
    #endregion
  }
}
