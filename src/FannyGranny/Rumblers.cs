/*
 * Drives gamepad vibration for game events using short-lived Rumble objects drawn from a pool.
 * Each Add method takes a Rumble from the pool, clears it with Init and starts one vibration that
 * sets the motor strength and a countdown in seconds. Update runs each active Rumble's countdown.
 * Once a Rumble has turned itself off, Update zeroes that pad's motors, removes the Rumble from
 * the active list and returns it to the pool. StopAndRemoveAll does the same removal at once for
 * every Rumble, whatever its state.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace FannyGranny
{
    //---------------------------------------------
    // - Class: Rumblers
    //
    // - Description: Handles rumbling various fun
    //                events
    //---------------------------------------------
    public class Rumblers
    {
        // rumblers
        private List<Rumble> rumbleList = new List<Rumble>(20);
        /// <summary>
        /// Items to remove are gathered here first, because removing from rumbleList inside a
        /// foreach over it would throw.
        /// </summary>
        private List<Rumble> rumblesToRemoveList = new List<Rumble>(20);
        private ResourcePool.Pool<Rumble> rumblePool = new ResourcePool.Pool<Rumble>(null, PoolConstants.rumblersCapacity, true);

        public Rumblers()
        {
        }

        /// <summary>
        /// Every active rumble is disabled, its motors are stopped and it is returned to the pool
        /// in one call, even if its countdown has not finished.
        /// </summary>
        public void StopAndRemoveAll()
        {
            foreach (var r in rumbleList)
            {
                r.IsEnabled = false;
                r.Stop();

                rumblesToRemoveList.Add(r);
            }

            foreach (var r in rumblesToRemoveList)
            {
                rumbleList.Remove(r);
                rumblePool.Return(r);
            }
            rumblesToRemoveList.Clear();
        }

        public void AddRumbleScaled(float x, float min, float max, PlayerIndex playerIndex)
        {
            // A scaled rumble starts only when no rumble of any kind is running. The landing
            // rumbles below skip this check and can stack.
            if (rumbleList.Count > 0)
            {
                return;
            }

            Rumble r = rumblePool.New("rumble");
            // Init clears isEnabled and playerIndex, because an instance handed back through
            // Return may be reissued here.
            r.Init();
            r.RumbleScaled(x, min, max, playerIndex);
            rumbleList.Add(r);
        }

        public void AddRumbleLandFromChangeLane(PlayerIndex playerIndex)
        {
            Rumble r = rumblePool.New("rumble");
            r.Init();
            r.RumbleLandFromChangeLane(playerIndex);
            rumbleList.Add(r);
        }

        public void AddRumbleLandFromJump(PlayerIndex playerIndex)
        {
            Rumble r = rumblePool.New("rumble");
            r.Init();
            r.RumbleLandFromJump(playerIndex);
            rumbleList.Add(r);
        }

        public void Update(GameTime gameTime)
        {
            // A Rumble counts down only while enabled. One that has disabled itself, or never
            // started, is queued for removal.
            foreach (var r in rumbleList)
            {
                if (r.IsEnabled)
                {
                    r.Update(gameTime);
                }
                else
                {
                    // This also catches rumbles whose pad was disconnected when they started,
                    // since those returned before enabling.
                    rumblesToRemoveList.Add(r);
                }
            }

            foreach (var r in rumblesToRemoveList)
            {
                // playerIndex stays null when the pad was not connected at start, and then there
                // are no motors to zero.
                if (r.playerIndex != null)
                {
                    GamePad.SetVibration(r.playerIndex.Value,0, 0);
                }
                rumbleList.Remove(r);
                rumblePool.Return(r);
            }
            rumblesToRemoveList.Clear();
        }


        //-----------------------------
        // - class Rumble
        //
        // - description: rumble
        //-----------------------------

        class Rumble
        {
            // private data
            private float rumbleTimer;
            private bool isEnabled;
            public PlayerIndex? playerIndex;

            // public properties
            public bool IsEnabled
            {
                get { return isEnabled; }
                set { isEnabled = value; }
            }


            ///////////////////////////////////////////
            // - Function: Rumble
            // - Description: Constructor
            ///////////////////////////////////////////
            public Rumble()
            {
                Init();
            }

            /////////////////////////////////////////
            // - Function: ~Rumble
            // - Description: Destructor
            /////////////////////////////////////////
            ~Rumble()
            {
                Stop();
            }

            /////////////////////////////////////////
            // - Function: Init
            // - Description: Init
            /////////////////////////////////////////
            public void Init()
            {
                this.isEnabled = false;
                this.playerIndex = null;
            }


            /////////////////////////////////////////
            // - Function: Update
            // - Description: Update
            /////////////////////////////////////////
            public void Update(GameTime gameTime)
            {
                // Elapsed time is in seconds, so rumbleTimer values are durations in seconds.
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (isEnabled)
                {
                    // The timer is decremented while positive, and the rumble turns off on the
                    // first update after it reaches zero or below. At about 60 updates per second,
                    // a 0.15 s timer lasts roughly 9 updates plus the one that stops it.
                    if (rumbleTimer > 0)
                    {
                        rumbleTimer -= elapsed;
                    }
                    else
                    {
                        isEnabled = false;
                        rumbleTimer = 0;
                        // The motors are zeroed here as soon as the countdown ends, and
                        // Rumblers.Update zeroes them again when it removes this rumble.
                        if (this.playerIndex != null)
                        {
                            GamePad.SetVibration(this.playerIndex.Value, 0, 0);
                        }
                    }
                }
            }

            /////////////////////////////////////////
            // - Function: IsGamepadConnected
            // - Description: determine if gamepad is there or not
            /////////////////////////////////////////
            private bool IsGamepadConnected(PlayerIndex playerIndex)
            {
                return GamePad.GetState(playerIndex).IsConnected;
            }


            /////////////////////////////////////////
            // - Function: Stop
            // - Description: stops rumble
            /////////////////////////////////////////
            public void Stop()
            {
                if (this.playerIndex != null)
                {
                    // use the right player index
                    GamePad.SetVibration(this.playerIndex.Value, 0, 0);
                }
            }


            /////////////////////////////////////////
            // - Function: Rumble
            // - Description: Rumble based on x. Scaled a value between min and max.
            //                Note that GamePad vibration scales between 0 and 1.0
            /////////////////////////////////////////
            public void RumbleScaled(float x, float min, float max, PlayerIndex playerIndex)
            {
                // When the pad is disconnected, nothing is set: isEnabled stays false from Init,
                // so the owner discards this rumble on its next Update.
                if (!IsGamepadConnected(playerIndex))
                {
                    return;
                }
                this.playerIndex = playerIndex;

                // The same x maps to both strength (0 to 0.15 motor speed) and duration (0 to 0.5
                // seconds), so a larger x gives a stronger and longer buzz.
                float vibeInt = Util.ScaleToRange(x, min, max, 0.0f, 0.15f);
                rumbleTimer = Util.ScaleToRange(x, min, max, 0.0f, 0.5f);
                isEnabled = true;

                GamePad.SetVibration(playerIndex, vibeInt, vibeInt);
            }


            /////////////////////////////////////////
            // - Function: RumbleLand
            // - Description: Rumble based on land from jump
            /////////////////////////////////////////
            public void RumbleLandFromJump(PlayerIndex playerIndex)
            {
                if (!IsGamepadConnected(playerIndex))
                {
                    return;
                }
                this.playerIndex = playerIndex;

                // Jump landing is a short, strong pulse: 0.3 motor speed for 0.15 seconds.
                rumbleTimer = 0.15f;
                isEnabled = true;
            
                GamePad.SetVibration(playerIndex, 0.3f, 0.3f);
            }


            /////////////////////////////////////////
            // - Function: RumbleLand
            // - Description: Rumble based on chnay lane
            /////////////////////////////////////////
            public void RumbleLandFromChangeLane(PlayerIndex playerIndex)
            {
                if (!IsGamepadConnected(playerIndex))
                {
                    return;
                }

                this.playerIndex = playerIndex;

                // A lane change gives a weaker but longer buzz: 0.2 motor speed for 1.1 seconds.
                rumbleTimer = 1.1f;
                isEnabled = true;
            
                GamePad.SetVibration(playerIndex, 0.2f, 0.2f);
            }
        }
    }
}
