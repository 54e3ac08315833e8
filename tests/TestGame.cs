using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Collections.Concurrent;
using FannyGranny;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace FannyGranny.Tests
{
    /// <summary>
    /// The real Game1, started as Program starts it but stepped by the test with its own clock:
    /// offscreen video, sound through OpenAL's null output, saves under a fresh data folder, and
    /// keys pressed by putting them in MonoGame's keyboard list.
    /// </summary>
    public class TestGame : Game1
    {
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static TestGame()
        {
            // SDL and GL want every game on the one thread that made the first.
            Thread thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Starts a game (on a fresh data folder unless one is given), runs the test on it, and
        /// disposes of it, all on the games' thread.
        /// </summary>
        public static void Play(Action<TestGame> test, string dataFolder = null)
        {
            ExceptionDispatchInfo failure = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try
                    {
                        using (TestGame game = new TestGame(dataFolder))
                        {
                            test(game);
                        }
                    }
                    catch (Exception e)
                    {
                        failure = ExceptionDispatchInfo.Capture(e);
                    }
                    done.Set();
                });
                done.Wait();
            }
            if (failure != null)
                failure.Throw();
        }

        /// <summary>
        /// Runs an action on the games' thread without waiting for it.
        /// </summary>
        public static System.Threading.Tasks.Task OnGameThread(Action action)
        {
            System.Threading.Tasks.TaskCompletionSource<bool> finished = new System.Threading.Tasks.TaskCompletionSource<bool>();
            work.Add(() =>
            {
                try
                {
                    action();
                    finished.SetResult(true);
                }
                catch (Exception e)
                {
                    finished.SetException(e);
                }
            });
            return finished.Task;
        }

        static List<Keys> keys
        {
            get { return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }
        TimeSpan total;

        public string DataFolder { get; }
        public bool HasExited
        {
            get { return (bool)typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this); }
        }

        public TestGame(string dataFolder = null)
        {
            DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("fanny").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            RunOneFrame();
        }

        public string SaveFolder
        {
            get { return Path.Combine(DataFolder, "Fanny Granny's Great Escape"); }
        }

        /// <summary>
        /// Runs the game for the given seconds of game time, 60 frames a second.
        /// </summary>
        public void Run(double seconds)
        {
            for (int i = 0; i < Math.Max(1, (int)(seconds * 60)); i++)
            {
                TimeSpan elapsed = TimeSpan.FromSeconds(1 / 60.0);
                total += elapsed;
                GameTime gameTime = new GameTime(total, elapsed);
                // As Game.Tick does: finished sounds go back to their pool.
                FrameworkDispatcher.Update();
                Update(gameTime);
                // Drawing every frame on the software renderer is slow: one frame in ten is drawn.
                if (i % 10 == 0 && BeginDraw())
                {
                    Draw(gameTime);
                    EndDraw();
                }
            }
        }

        /// <summary>
        /// Presses and releases each key, then lets the screens settle.
        /// </summary>
        public void Press(params Keys[] pressed)
        {
            foreach (Keys key in pressed)
            {
                keys.Add(key);
                Run(0.05);
                keys.Remove(key);
                Run(0.6);
            }
        }

        /// <summary>
        /// Presses the keys together in one frame, then lets the screens settle.
        /// </summary>
        public void PressTogether(params Keys[] pressed)
        {
            keys.AddRange(pressed);
            Run(0.05);
            keys.RemoveAll(pressed.Contains);
            Run(0.6);
        }

        public void Hold(Keys key, double seconds)
        {
            keys.Add(key);
            Run(seconds);
            keys.Remove(key);
        }

        public string[] Screens
        {
            get { return screenManager.GetScreens().Select(s => s.GetType().Name).ToArray(); }
        }

        public GameScreen Top
        {
            get { return screenManager.GetScreens().Last(); }
        }

        public T Screen<T>() where T : GameScreen
        {
            return screenManager.GetScreens().OfType<T>().LastOrDefault();
        }

        /// <summary>
        /// From the start to the main menu: logo, title road, select.
        /// </summary>
        public void ToMainMenu()
        {
            Run(7);
            Press(Keys.Enter);
        }

        /// <summary>
        /// A finished game is left as it is: MonoGame's GL and OpenAL state does not survive a
        /// second game in one process, so tests/run gives each test a process of its own.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
        }
    }
}
