/*
 * Drives the game through each job a player can do and checks the screen stack, the game state and
 * the save files. Each test but one hands a body to TestGame.Play, then alternates Run(seconds)
 * and key presses with asserts; that one test starts the built program as a separate process
 * instead. Private fields are read by reflection. Guide.IsTrialMode is static, so the test that
 * clears it restores it in a finally block before any other test can see it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using GameStateManagement;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace FannyGranny.Tests
{
    /// <summary>
    /// One test a job of the game, driven from the keyboard as a player would.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Finds only instance fields declared on the owner's runtime type, not private ones of a
        /// base class. A name that is not found makes GetField return null, so GetValue then throws
        /// a NullReferenceException.
        /// </summary>
        static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Throws when the game has no NewMessageBoxScreen, since Field is then handed null; call
        /// it only once the box should be up.
        /// </summary>
        static string Message(TestGame game)
        {
            return (string)Field(game.Screen<NewMessageBoxScreen>(), "message");
        }

        [Fact]
        public void Start_ShowsTheLogoThenTheTitleRoad()
        {
            TestGame.Play(game =>
            {
                game.Run(1);
                Assert.Equal("images/brasatia-logo", game.Screen<LogoScreen>().LogoName);
                game.Run(4);
                Assert.Equal(new[] { "GameplayScreen", "StartScreen" }, game.Screens);
                Assert.Equal(0.15f, game.ShaderRadialBlur.DessatAmount);
            });
        }

        [Fact]
        public void Start_AnExceptionIsShownByExceptionGame()
        {
            // The program itself, in a window of Xvfb, where no sound output can be opened.
            ProcessStartInfo start = new ProcessStartInfo("xvfb-run", "-a dotnet FannyGranny.dll");
            start.WorkingDirectory = AppContext.BaseDirectory;
            start.Environment["ALSOFT_DRIVERS"] = "nosuchdriver";
            // Removing SDL_VIDEODRIVER keeps any value inherited from the test's environment from
            // reaching the program, so SDL opens its window on the Xvfb display.
            start.Environment.Remove("SDL_VIDEODRIVER");
            start.RedirectStandardError = true;
            using (Process program = Process.Start(start))
            {
                try
                {
                    // ReadLine waits for the first line the program writes to standard error; only
                    // that line has to name the exception.
                    Assert.Contains("NoAudioHardwareException", program.StandardError.ReadLine());
                    // ExceptionGame keeps its window open until it is closed.
                    Assert.False(program.WaitForExit(3000));
                }
                finally
                {
                    // Kill(true) ends the whole process tree, taking xvfb-run's children with it,
                    // whether or not the asserts passed.
                    program.Kill(true);
                }
            }
        }

        [Fact]
        public void SaveDevice_FirstStartWritesDefaults_NextStartReadsThemBack()
        {
            TestGame.Play(game =>
            {
                game.Run(1.5);
                Assert.True(File.Exists(Path.Combine(game.SaveFolder, "options.xml")));
                Assert.True(File.Exists(Path.Combine(game.SaveFolder, "highscores.xml")));
                Assert.Equal(40, game.Options.MusicVolume);
                game.Options.MusicVolume = 70;
                game.Options.SaveOptions(game.SaveDevice);

                // The next start reads the file, as Game1 does once the device is chosen.
                Options next = new Options();
                next.Initialize(game.SaveDevice);
                Assert.Equal(70, next.MusicVolume);
            });
        }

        [Fact]
        public void SaveDevice_NoDevice_SaysNothingWillBeSaved()
        {
            // The second argument is the path of a new, empty file from Path.GetTempFileName
            // rather than a folder; with it, the game must warn at start that nothing will be
            // saved.
            TestGame.Play(game =>
            {
                game.Run(1.5);
                Assert.Contains("NO OPTIONS OR HIGH SCORES", Message(game));
                Assert.False(game.Options.CanSave);
            }, Path.GetTempFileName());
        }

        [Fact]
        public void SaveDevice_Removed_SaysNothingWillBeSaved()
        {
            TestGame.Play(game =>
            {
                game.Run(1.5);
                // There is no box before the delete, so the one checked after half a second of
                // play was raised by the removal and not at start.
                Assert.Null(game.Screen<NewMessageBoxScreen>());
                Directory.Delete(game.DataFolder, true);
                game.Run(0.5);
                Assert.Contains("REMOVED THE SAVE DEVICE", Message(game));
                Assert.False(game.HighScores.CanSave);
            });
        }

        [Fact]
        public void Title_SelectOpensTheMainMenu_CancelAsksToExit()
        {
            TestGame.Play(game =>
            {
                // Seven seconds reach the title. Escape asks to exit; Enter on the exit box's
                // first entry returns to the title, and Enter on the title opens the main menu.
                game.Run(7);
                game.Press(Keys.Escape);
                Assert.IsType<ExitScreen>(game.Top);
                game.Press(Keys.Enter);
                Assert.IsType<StartScreen>(game.Top);
                game.Press(Keys.Enter);
                Assert.Equal(new[] { "GameplayScreen", "MainMenuScreen" }, game.Screens);
            });
        }

        [Fact]
        public void MainMenu_EachEntryOpensItsScreen()
        {
            TestGame.Play(game =>
            {
                // Main-menu order, from the first entry: start a game, difficulty, options, high
                // scores, how to play, exit. Each screen opened here closes on Escape or Enter and
                // leaves the menu's selection where it was, so one Down reaches the next entry.
                game.ToMainMenu();
                game.Press(Keys.Down, Keys.Down, Keys.Enter);
                Assert.IsType<OptionsMenuScreen>(game.Top);
                game.Press(Keys.Escape, Keys.Down, Keys.Enter);
                Assert.IsType<HighScoreScreen>(game.Top);
                game.Press(Keys.Enter, Keys.Down, Keys.Enter);
                Assert.IsType<HowToPlayScreen>(game.Top);
                game.Press(Keys.Enter, Keys.Down, Keys.Enter);
                Assert.IsType<ExitScreen>(game.Top);
                game.Press(Keys.Enter);
                Assert.IsType<MainMenuScreen>(game.Top);
                game.Press(Keys.Escape);
                Assert.IsType<ExitScreen>(game.Top);
            });
        }

        [Fact]
        public void Difficulty_InTrialShowsTheMessage()
        {
            TestGame.Play(game =>
            {
                game.ToMainMenu();
                // In trial, the difficulty entry opens a message box and leaves the setting at
                // Normal; with no key pressed, the box is gone within five seconds.
                game.Press(Keys.Down, Keys.Enter);
                Assert.Contains("not available in trial mode", Message(game));
                Assert.Equal(GamePlayStateManager.EnumDifficulty.Normal, game.Options.Difficulty);
                game.Run(5);
                Assert.IsType<MainMenuScreen>(game.Top);
            });
        }

        [Fact]
        public void Difficulty_WhenPaidCyclesAndTheLabelFollows()
        {
            Guide.IsTrialMode = false;
            try
            {
                TestGame.Play(game =>
                {
                    game.ToMainMenu();
                    // The entry is fetched once, before any press, so the asserts show the same
                    // entry's Text being rewritten. Trace: from Normal, one Enter gives Hard and
                    // two more give Easy.
                    MenuEntry entry = (MenuEntry)Field(game.Top, "difficultyMenuEntry");
                    game.Press(Keys.Down, Keys.Enter);
                    Assert.Equal("Difficulty: Hard", entry.Text);
                    game.Press(Keys.Enter, Keys.Enter);
                    Assert.Equal(GamePlayStateManager.EnumDifficulty.Easy, game.Options.Difficulty);
                    Assert.Equal("Difficulty: Easy", entry.Text);
                });
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }

        [Fact]
        public void Play_TheDriverChangesLaneAcceleratesAndScores()
        {
            TestGame.Play(game =>
            {
                game.ToMainMenu();
                game.Press(Keys.Enter);
                game.Run(2);
                Assert.Equal(new[] { "GameplayScreen" }, game.Screens);
                Assert.Equal(GamePlayStateManager.GameState.InGame, game.GamePlayStateManager.currentState);
                Player player = game.Road.Player;
                Assert.True(player.IsInMiddleLane);
                game.Press(Keys.Left);
                Assert.True(player.IsInLeftLane);
                // Right returns the driver to the middle lane. Left and Right pressed together
                // then end in the left lane, so Left wins when both are down.
                game.Press(Keys.Right);
                game.PressTogether(Keys.Left, Keys.Right);
                Assert.True(player.IsInLeftLane);
                game.GamePlayStateManager.HUD.ShowPopOutAlien();
                game.Run(1);
                Assert.Equal(255, ((BelnoTor.Sprite)Field(Field(game.GamePlayStateManager.HUD, "popOutAlien"), "speechBubbleSprite")).Colour.A);
                float speed = player.Speed;
                game.Hold(Keys.Up, 2);
                Assert.True(player.Speed > speed);
                Assert.True(game.GamePlayStateManager.Score > 0);
                speed = player.Speed;
                game.Hold(Keys.Down, 0.5);
                Assert.True(player.Speed < speed);
            });
        }

        [Fact]
        public void Pause_ResumeReturnsToPlay_QuitGoesBackToTheTitle()
        {
            TestGame.Play(game =>
            {
                game.ToMainMenu();
                game.Press(Keys.Enter);
                game.Run(2);
                game.Press(Keys.Escape);
                Assert.IsType<PauseMenuScreen>(game.Top);
                Assert.True(game.IsPaused());
                game.Press(Keys.Enter);
                Assert.IsType<GameplayScreen>(game.Top);
                Assert.False(game.IsPaused());
                game.Run(1);
                // Down, then Enter on the pause menu's second entry, opens the quit box, whose
                // first entry returns to the pause menu. The pause menu's selection stays on that
                // quit entry, so Enter reopens the box, Down picks the box's second entry and
                // Enter confirms.
                game.Press(Keys.Escape, Keys.Down, Keys.Enter);
                Assert.IsType<QuitScreen>(game.Top);
                game.Press(Keys.Enter);
                Assert.IsType<PauseMenuScreen>(game.Top);
                game.Press(Keys.Enter, Keys.Down, Keys.Enter);
                game.Run(2);
                Assert.Equal(new[] { "GameplayScreen", "MainMenuScreen" }, game.Screens);
            });
        }

        [Fact]
        public void GameOver_WhenTimeRunsOut_ATopScoreIsSaved()
        {
            TestGame.Play(game =>
            {
                game.ToMainMenu();
                game.Press(Keys.Enter);
                game.Run(2);
                // With a tenth of a second left, time runs out within the next second. Seven more
                // seconds bring back the main menu, and the score must then be in the high-score
                // file as an XML int element.
                game.GamePlayStateManager.Score = 45000000;
                game.GamePlayStateManager.RemainingTimeSecs = 0.1f;
                game.Run(1);
                Assert.Equal(GamePlayStateManager.GameState.GameOver, game.GamePlayStateManager.currentState);
                game.Run(7);
                Assert.Equal(new[] { "GameplayScreen", "MainMenuScreen" }, game.Screens);
                string saved = File.ReadAllText(Path.Combine(game.SaveFolder, "highscores.xml"));
                Assert.Contains("<int>45000000</int>", saved);
            });
        }

        [Fact]
        public void HighScores_TheTableShowsTheSavedFile()
        {
            TestGame.Play(game =>
            {
                game.Run(1.5);
                string file = Path.Combine(game.SaveFolder, "highscores.xml");
                // Every TopGran in the file becomes Ada before the table is reloaded, so Ada in
                // the first row can only have come from the file.
                File.WriteAllText(file, File.ReadAllText(file).Replace("TopGran", "Ada"));
                game.HighScores.Initialize(game.SaveDevice);
                game.Run(6);
                // From the first main-menu entry, three Ups wrap to the exit entry, then how to
                // play, then high scores.
                game.Press(Keys.Enter, Keys.Up, Keys.Up, Keys.Up, Keys.Enter);
                HighScores.HighScoreData table = (HighScores.HighScoreData)Field(game.Top, "currentHighScores");
                Assert.Equal(10, table.PlayerName.Length);
                Assert.Equal("Ada", table.PlayerName[0]);
                game.Press(Keys.Enter);
                Assert.IsType<MainMenuScreen>(game.Top);
            });
        }

        [Fact]
        public void Options_SaveWritesTheFile_BackKeepsTheValuesUnsaved()
        {
            TestGame.Play(game =>
            {
                game.ToMainMenu();
                // Options is the third main-menu entry. The presses change each of the first three
                // options once, moving down between them; music goes from its default of 40 to 50.
                game.Press(Keys.Down, Keys.Down, Keys.Enter);
                game.Press(Keys.Enter, Keys.Down, Keys.Enter, Keys.Down, Keys.Enter);
                Assert.Equal(0.91f, game.Options.HudScale, 3);
                Assert.Equal(50, game.Options.MusicVolume);
                Assert.Equal(70, game.Options.SFXVolume);
                // Two more Downs reach the fifth entry, which writes the file.
                game.Press(Keys.Down, Keys.Down, Keys.Enter);
                Assert.Contains("<musicVolume>50</musicVolume>", File.ReadAllText(Path.Combine(game.SaveFolder, "options.xml")));

                // Enter, Down, Enter raise the music again, from 50 to 60, and Escape returns to
                // the main menu. The game keeps 60 while the file still holds the saved 50.
                game.Press(Keys.Enter, Keys.Down, Keys.Enter, Keys.Escape);
                Assert.IsType<MainMenuScreen>(game.Top);
                Assert.Equal(60, game.Options.MusicVolume);
                Assert.Contains("<musicVolume>50</musicVolume>", File.ReadAllText(Path.Combine(game.SaveFolder, "options.xml")));
            });
        }

        [Fact]
        public void Credits_OpenFromOptionsAndGoBack()
        {
            TestGame.Play(game =>
            {
                game.ToMainMenu();
                // Credits is the fourth options entry, three Downs from the first.
                game.Press(Keys.Down, Keys.Down, Keys.Enter, Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
                Assert.IsType<CreditsScreen>(game.Top);
                game.Press(Keys.Enter);
                Assert.IsType<OptionsMenuScreen>(game.Top);
            });
        }

        [Fact]
        public void Exit_CancelClosesTheBox_ExitEndsTheProgram()
        {
            TestGame.Play(game =>
            {
                game.ToMainMenu();
                game.Press(Keys.Escape, Keys.Enter);
                Assert.IsType<MainMenuScreen>(game.Top);
                Assert.False(game.HasExited);
                game.Press(Keys.Escape, Keys.Down, Keys.Enter);
                Assert.True(game.HasExited);
            });
        }
    }
}
