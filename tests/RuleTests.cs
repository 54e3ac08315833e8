/*
 * Checks the game's rules at two levels. Some tests call one class directly: score scaling,
 * checkpoint time, high-score entry, text formatting and unreadable save files. The others start a
 * real game through TestGame.Play; PlayGame carries it from the title screens into a run, and
 * DriveTo pushes the player forward frame by frame while keeping the clock topped up. Content
 * tests load the built audio and effect files, and the audio test checks them against names
 * scanned out of SoundManager's source. Private members are reached by reflection, and static
 * state such as Scores and the trial flag is set by the tests themselves.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using EasyStorage;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using ProjectMercury.Emitters;
using Xunit;

namespace FannyGranny.Tests
{
    /// <summary>
    /// The rules the jobs rest on: scoring, checkpoints and time, the trial gate, the road ahead,
    /// saving, and the content the code asks for.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// ToMainMenu runs seven seconds and presses Enter once. A second Enter is then pressed
        /// from the menu, and two more seconds (120 frames at 60 a second) let the screens settle
        /// before the test acts.
        /// </summary>
        static void PlayGame(TestGame game)
        {
            game.ToMainMenu();
            game.Press(Microsoft.Xna.Framework.Input.Keys.Enter);
            game.Run(2);
        }

        /// <summary>
        /// Drives the player on, 400 segments a frame, to just past the given segment.
        /// </summary>
        static void DriveTo(TestGame game, int segment)
        {
            Player player = game.Road.Player;
            // For segment 0 the target is one segment length, so the player ends just beyond the
            // requested segment rather than at its start.
            float target = (segment + 1) * Road.roadSegmentSize;
            while (player.WorldPosition < target)
            {
                // Math.Min lands the last step exactly on the target. A long drive is therefore
                // split into frames that each move at most 400 segments.
                player.WorldPosition = Math.Min(target, player.WorldPosition + 400 * Road.roadSegmentSize);
                // Tops the clock up to at least 20 seconds every frame and leaves higher values
                // alone, so a long drive does not run the timer down.
                game.GamePlayStateManager.RemainingTimeSecs = Math.Max(game.GamePlayStateManager.RemainingTimeSecs, 20);
                // Run(0) still runs one frame, because Run always takes at least one.
                game.Run(0);
            }
            // A further 0.2 seconds, 12 frames, lets the game react to the arrival before the
            // caller asserts.
            game.Run(0.2);
        }

        [Fact]
        public void Scores_EachGameScalesTheBaseValuesByItsDifficulty()
        {
            // InitScores rewrites shared static values, and the pairs show plain scaling: near
            // miss 5000 × 1.5 = 7500, position 10 × 0.5 = 5.
            Scores.InitScores(1.5f);
            Assert.Equal(7500, Scores.nearMissScore);
            Assert.Equal(15000, Scores.fancyPassScore);
            Scores.InitScores(0.5f);
            Assert.Equal(2500, Scores.nearMissScore);
            Assert.Equal(5, Scores.positionScore);
            // Ending at 1.0 shows each call rescales from the base and does not compound. After
            // 0.5 the near miss is 5000 again, not 2500.
            Scores.InitScores(1.0f);
            Assert.Equal(5000, Scores.nearMissScore);
            Assert.Equal(10, Scores.positionScore);
        }

        [Fact]
        public void CheckpointTime_SetsThirtyRaisesToThirtyFiveOrAddsThirty()
        {
            // Built with a null argument, so only the clock arithmetic is exercised here.
            GamePlayStateManager state = new GamePlayStateManager(null);
            // The asserts fix three cases. From -5 the clock becomes 30, from 20 it becomes 35,
            // and from 35 it becomes 65, thirty added.
            state.RemainingTimeSecs = -5;
            state.UpdateCheckpointTime();
            Assert.Equal(30, state.RemainingTimeSecs);
            state.RemainingTimeSecs = 20;
            state.UpdateCheckpointTime();
            Assert.Equal(35, state.RemainingTimeSecs);
            state.UpdateCheckpointTime();
            Assert.Equal(65, state.RemainingTimeSecs);
        }

        [Fact]
        public void Play_ACheckpointAddsTimeAndRaisesTheLevel_LowTimeDesaturates()
        {
            TestGame.Play(game =>
            {
                PlayGame(game);
                GamePlayStateManager state = game.GamePlayStateManager;
                // Nine seconds left is enough to set the HUD's low-time flag and to pull the
                // shader's desaturation below 0.9 within 0.2 seconds.
                state.RemainingTimeSecs = 9;
                game.Run(0.2);
                Assert.True(game.ShaderRadialBlur.DessatAmount < 0.9f);
                Assert.True(state.HUD.IsLowTime);

                // The end of the first section is a checkpoint: the level becomes 2, and the
                // clock, which DriveTo kept at 20 or more, ends above 30.
                DriveTo(game, Road.NUM_SEGMENTS_PER_SECTION);
                Assert.Equal(2, state.Level);
                Assert.True(state.RemainingTimeSecs > 30);
                // With time restored, the desaturation is back to exactly 1 within 0.2 seconds. A
                // second later the progress bar reads under 0.5 for the new level.
                game.Run(0.2);
                Assert.Equal(1f, game.ShaderRadialBlur.DessatAmount);
                game.Run(1);
                Assert.True(state.HUD.LevelProgressBar.Val < 0.5f);
            });
        }

        [Fact]
        public void Play_InTrialTheThirdSceneryEndsTheGame()
        {
            // The trial flag is left as it is here, whereas the paid test below sets it false
            // before its game starts.
            TestGame.Play(game =>
            {
                PlayGame(game);
                RoadSceneryGenerator scenery = game.Road.RoadSceneryGenerator;
                // After the first scenery change the music follows the desert scenery and no
                // message box is open, so the run continues.
                DriveTo(game, Road.NUM_SCENERY_CHANGE_SEGMENTS);
                // The clock is reset to 60 before the second drive, because DriveTo only
                // guarantees 20.
                game.GamePlayStateManager.RemainingTimeSecs = 60;
                Assert.Equal(RoadSceneryGenerator.eSceneryTypes.desert, scenery.CurrentMusicSceneryType);
                Assert.Null(game.Screen<NewMessageBoxScreen>());

                // Reaching the second change, which starts the third scenery, opens a message box
                // and moves the state out of InGame.
                DriveTo(game, 2 * Road.NUM_SCENERY_CHANGE_SEGMENTS);
                Assert.NotNull(game.Screen<NewMessageBoxScreen>());
                Assert.NotEqual(GamePlayStateManager.GameState.InGame, game.GamePlayStateManager.currentState);
            });
        }

        [Fact]
        public void Play_WhenPaidTheThirdSceneryIsWinterWithSnow()
        {
            // The static trial flag is cleared before the game starts, and the same drive as the
            // trial test must then keep the state InGame.
            Guide.IsTrialMode = false;
            TestGame.Play(game =>
            {
                PlayGame(game);
                // No snow is triggered at the start, so the positive amount asserted later appears
                // only once the winter scenery is reached.
                Assert.Equal(0, game.Snow.TriggerAmount);
                DriveTo(game, Road.NUM_SCENERY_CHANGE_SEGMENTS);
                game.GamePlayStateManager.RemainingTimeSecs = 60;
                DriveTo(game, 2 * Road.NUM_SCENERY_CHANGE_SEGMENTS);
                Assert.Equal(GamePlayStateManager.GameState.InGame, game.GamePlayStateManager.currentState);
                Assert.True(game.Road.RoadSceneryGenerator.IsSnowSceneryType());
                Assert.True(game.Snow.TriggerAmount > 0);
            });
        }

        [Fact]
        public void Scenery_ObjectsStayAheadOfThePlayerFarAlongTheRoad()
        {
            TestGame.Play(game =>
            {
                PlayGame(game);
                // Short of the third scenery, where the trial ends the game.
                int segment = 140000;
                DriveTo(game, segment);
                game.Run(0.5);
                // Every segment from the player up to depthOfField ahead is checked. Each object
                // returned for segment i must sit at i times the segment length and have a sprite.
                int ahead = segment + (int)Road.depthOfField;
                int withObjects = 0;
                for (int i = segment; i < ahead; i++)
                {
                    foreach (RoadObject ro in game.Road.RoadSceneryGenerator.GetRoadObjects(i))
                    {
                        Assert.Equal(i * Road.roadSegmentSize, ro.yWorldPos);
                        Assert.NotNull(ro.sprite);
                        withObjects++;
                    }
                }
                // More than ten objects over that window shows the generator is still placing
                // scenery this far along, not returning empty lists.
                Assert.True(withObjects > 10);
            });
        }

        [Fact]
        public void CrashParticles_TakeTheCarsColourAndTheCrashSpeed_MoveAndExpire()
        {
            TestGame.Play(game =>
            {
                PlayGame(game);
                Road road = game.Road;
                // CreateCrashParticles is private, so it is invoked by reflection with a position,
                // the 50f argument and blue as a vector.
                typeof(Road).GetMethod("CreateCrashParticles", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(road, new object[] { new Vector2(600, 400), 50f, Color.Blue.ToVector3() });
                Emitter emitter = road.CrashEffect.First();
                // Twenty particles must appear, each with the colour passed in and a velocity
                // length from 900 to 1500.
                Assert.Equal(20, emitter.ActiveParticles.Count);
                foreach (ProjectMercury.Particle particle in emitter.ActiveParticles)
                {
                    Assert.Equal(Color.Blue.ToVector3(), particle.Colour);
                    Assert.InRange(particle.Velocity.Length(), 900, 1500);
                }
                // After 0.1 seconds every particle has left the start point, and after two more
                // seconds none is left active.
                road.CrashEffect.Update(0.1f);
                Assert.All(emitter.ActiveParticles, p => Assert.NotEqual(new Vector2(600, 400), p.Position));
                road.CrashEffect.Update(2f);
                Assert.Empty(emitter.ActiveParticles);
            });
        }

        [Fact]
        public void HighScores_AScoreEntersInOrderOnlyWhenItBeatsTheTenth()
        {
            HighScores scores = new HighScores();
            // CanSave is turned off before Initialize gets a null device, so the table begins with
            // its built-in entries and nothing is written.
            scores.CanSave = false;
            scores.Initialize(null);
            // 200000 does not enter the table, so the call returns false. 36000000 enters and
            // lands third, shifting the later entries down.
            Assert.False(scores.CheckAndUpdateMainHighScore(200000, "Low", 1, "Normal"));
            Assert.True(scores.CheckAndUpdateMainHighScore(36000000, "New", 7, "Hard"));
            HighScores.HighScoreData table = scores.mainGameHighScores;
            Assert.Equal(new[] { "TopGran", "Fanny", "New", "Rowan" }, table.PlayerName.Take(4));
            Assert.Equal("Hugo", table.PlayerName[9]);
            // One point separates the two calls, so the entry threshold sits exactly at 400000,
            // and an equal score does not enter.
            Assert.True(scores.IsNewMainHighScore(400001, "", 1, ""));
            Assert.False(scores.IsNewMainHighScore(400000, "", 1, ""));
        }

        [Fact]
        public void Saving_AFileThatCannotBeReadKeepsTheDefaultsAndStopsSaving()
        {
            // A fresh temporary folder set as XDG_DATA_HOME gives the save device an empty data
            // root. The game's save folder inside it gets an options file that is not XML.
            string folder = Directory.CreateTempSubdirectory("fanny").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            Directory.CreateDirectory(Path.Combine(folder, "Fanny Granny's Great Escape"));
            File.WriteAllText(Path.Combine(folder, "Fanny Granny's Great Escape", "options.xml"), "not xml");
            SharedSaveDevice device = new SharedSaveDevice();

            Options options = new Options();
            // The unreadable file leaves CanSave false and the music volume at its default of 40.
            // A later save of 90 leaves the bad file exactly as it was.
            options.Initialize(device);
            Assert.False(options.CanSave);
            Assert.Equal(40, options.MusicVolume);
            options.MusicVolume = 90;
            options.SaveOptions(device);
            Assert.Equal("not xml", File.ReadAllText(Path.Combine(folder, "Fanny Granny's Great Escape", "options.xml")));

            // The high scores follow the same rule: an unreadable file turns saving off and keeps
            // the built-in table.
            File.WriteAllText(Path.Combine(folder, "Fanny Granny's Great Escape", "highscores.xml"), "not xml");
            HighScores scores = new HighScores();
            scores.Initialize(device);
            Assert.False(scores.CanSave);
            Assert.Equal("TopGran", scores.mainGameHighScores.PlayerName[0]);
        }

        [Fact]
        public void Format_HudAndTableNumbers()
        {
            StringBuilder text = new StringBuilder();
            // Clear between cases keeps each result separate. A two-digit pattern pads 5 to 05 but
            // writes 123 whole, so the pattern sets a minimum width and does not truncate.
            Assert.Equal("05:07", text.ConcatFormat("{0:00}:{1:00}", 5, 7).ToString());
            Assert.Equal("01:02:03", text.Clear().ConcatFormat("{0:00}:{1:00}:{2:00}", 1, 2, 3).ToString());
            Assert.Equal("000000560", text.Clear().ConcatFormat("{0:000000000}", 560).ToString());
            Assert.Equal("Clean Pass x 123", text.Clear().ConcatFormat("Clean Pass x {0:00}", 123).ToString());
            Assert.Equal("(Insane)", text.Clear().ConcatFormat("({0})", "Insane").ToString());
            // Concat of an int writes the minus sign for negatives and a single 0 for zero.
            Assert.Equal("-42", text.Clear().Concat(-42).ToString());
            Assert.Equal("0", text.Clear().Concat(0).ToString());
        }

        [Fact]
        public void Audio_TheXactFilesAnswerEveryCueAndVariableSoundManagerUses()
        {
            // The source is read from four folders above the test binary, and the literal names
            // that SoundManager passes are scanned out of it.
            string code = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "../../../../src/FannyGranny/SoundManager.cs"));
            // The XACT files are loaded from Content/Audio relative to the working directory.
            string content = Path.Combine("Content", "Audio");
            AudioEngine engine = new AudioEngine(Path.Combine(content, "GameAudio.xgs"));
            WaveBank waves = new WaveBank(engine, Path.Combine(content, "Wave Bank.xwb"));
            SoundBank sounds = new SoundBank(engine, Path.Combine(content, "Sound Bank.xsb"));
            Assert.NotNull(engine.GetCategory("SoundFX"));
            Assert.NotNull(engine.GetCategory("Music"));
            // Variables are the distinct names in SetVariable calls. Cues come from GetCue or
            // PlayCue calls or a musicCueName assignment. Only one alternative matches each time
            // and the other group's Value is empty, so joining the two groups yields the one name.
            string[] variables = Regex.Matches(code, @"SetVariable\(""(\w+)""").Select(m => m.Groups[1].Value).Distinct().ToArray();
            string[] cues = Regex.Matches(code, @"(?:GetCue|PlayCue)\(""(\w+)""|musicCueName = ""(\w+)""")
                .Select(m => m.Groups[1].Value + m.Groups[2].Value).Distinct().ToArray();
            // Exactly four variables and more than thirty cues guard the scan itself against
            // matching nothing.
            Assert.Equal(4, variables.Length);
            Assert.True(cues.Length > 30);
            foreach (string name in cues)
            {
                // Each cue must accept every variable and be playing after one engine update. It
                // is then stopped at once, so cues do not pile up.
                Cue cue = sounds.GetCue(name);
                foreach (string variable in variables)
                    cue.SetVariable(variable, 1f);
                cue.Play();
                engine.Update();
                Assert.True(cue.IsPlaying);
                cue.Stop(AudioStopOptions.Immediate);
            }
        }

        [Fact]
        public void MessageBox_ButtonPromptsAreDrawnUnderTheMessage()
        {
            TestGame.Play(game =>
            {
                game.ToMainMenu();
                // One box has the fourth argument true and the fifth false, the other the reverse,
                // and a default box sits beneath both on the menu.
                NewMessageBoxScreen onlyA = new NewMessageBoxScreen("Sure?", null, null, true, false);
                NewMessageBoxScreen onlyB = new NewMessageBoxScreen("Sure?", null, null, false, true);
                game.screenManager.AddScreen(new NewMessageBoxScreen("Sure?"), null);
                game.screenManager.AddScreen(onlyA, null);
                game.screenManager.AddScreen(onlyB, null);
                game.Run(0.5);
                FieldInfo aButtonPos = typeof(NewMessageBoxScreen).GetField("aButtonPos", BindingFlags.NonPublic | BindingFlags.Instance);
                FieldInfo bButtonPos = typeof(NewMessageBoxScreen).GetField("bButtonPos", BindingFlags.NonPublic | BindingFlags.Instance);
                // The fields are private and read by reflection. On Y, the A position of the first
                // box must equal the B position of the second, so a lone prompt sits at the same
                // height whichever button it shows.
                Assert.Equal(((Vector2)aButtonPos.GetValue(onlyA)).Y, ((Vector2)bButtonPos.GetValue(onlyB)).Y);
            });
        }

        [Fact]
        public void Effect_RadialBlurHasItsTechniquePassesAndParameters()
        {
            TestGame.Play(game =>
            {
                // The effect comes from the GLSL processor, where each #pass becomes a pass and
                // each uniform float a parameter. Two passes and all three parameters must be
                // present, and applying the second pass must not throw.
                Effect effect = game.Content.Load<Effect>("effects\\RadialBlur");
                Assert.Equal(2, effect.Techniques["Technique1"].Passes.Count);
                foreach (string parameter in new[] { "sampleDist", "sampleStrength", "dessatAmount" })
                    Assert.NotNull(effect.Parameters[parameter]);
                effect.Techniques["Technique1"].Passes[1].Apply();
            });
        }
    }
}
