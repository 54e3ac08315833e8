/*
 * Reads the keyboard and game pads once a frame and answers the game's questions about them: the
 * menu actions, pause, and the player's driving actions. Menu moves, lane changes and jumps take a
 * new press; steering, accelerating, braking and boosting take a held key or button. A null
 * controlling player accepts input from any player, and the out parameter says which one it was.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Helper for reading input from keyboard and gamepad. This class tracks both
    /// the current and previous state of the input devices, and implements query
    /// methods for high level input actions.
    /// </summary>
    public class InputState
    {
        #region Fields

        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates;
        public readonly GamePadState[] CurrentGamePadStates;

        public readonly KeyboardState[] LastKeyboardStates;
        public readonly GamePadState[] LastGamePadStates;

        public readonly bool[] GamePadWasConnected;

        #endregion

        #region Initialization

        public InputState()
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];

            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];

            GamePadWasConnected = new bool[MaxInputs];
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the latest state of the keyboard and gamepad.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                // On a PC the one keyboard answers for every player.
                CurrentKeyboardStates[i] = Keyboard.GetState();
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                // Keep track of whether a gamepad has ever been
                // connected, so we can detect if it is unplugged.
                if (CurrentGamePadStates[i].IsConnected)
                {
                    GamePadWasConnected[i] = true;
                }
            }
        }

        /// <summary>
        /// Helper for checking if a key was newly pressed during this update.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                return (CurrentKeyboardStates[i].IsKeyDown(key) &&
                        LastKeyboardStates[i].IsKeyUp(key));
            }
            else
            {
                // Accept input from any player.
                return (IsNewKeyPress(key, PlayerIndex.One, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Three, out playerIndex) ||
                        IsNewKeyPress(key, PlayerIndex.Four, out playerIndex));
            }
        }

        /// <summary>
        /// Helper for checking if a button was newly pressed during this update.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;

                int i = (int)playerIndex;

                return (CurrentGamePadStates[i].IsButtonDown(button) &&
                        LastGamePadStates[i].IsButtonUp(button));
            }
            else
            {
                // Accept input from any player.
                return (IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                        IsNewButtonPress(button, PlayerIndex.Four, out playerIndex));
            }
        }

        /// <summary>
        /// Helper for checking if a key or button is held down during this update.
        /// </summary>
        public bool IsHeld(Keys key, Buttons button, PlayerIndex? controllingPlayer)
        {
            int i = (int)controllingPlayer.GetValueOrDefault();

            return (CurrentKeyboardStates[i].IsKeyDown(key) ||
                    CurrentGamePadStates[i].IsButtonDown(button));
        }

        public bool IsNewPress(Keys key, Buttons button, PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;

            return IsNewKeyPress(key, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(button, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Enter, Space, A or Start accept a menu entry.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                   IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Escape, Back or B back out of a menu.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewKeyPress(Keys.Back, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            return IsNewPress(Keys.Up, Buttons.DPadUp, controllingPlayer) ||
                   IsNewPress(Keys.Up, Buttons.LeftThumbstickUp, controllingPlayer);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            return IsNewPress(Keys.Down, Buttons.DPadDown, controllingPlayer) ||
                   IsNewPress(Keys.Down, Buttons.LeftThumbstickDown, controllingPlayer);
        }

        /// <summary>
        /// Escape, P, Start or Back pause the game.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            return IsNewPress(Keys.Escape, Buttons.Start, controllingPlayer) ||
                   IsNewPress(Keys.P, Buttons.Back, controllingPlayer);
        }

        public bool IsPlayerLeft(PlayerIndex? controllingPlayer)
        {
            return IsNewPress(Keys.Left, Buttons.DPadLeft, controllingPlayer) ||
                   IsNewPress(Keys.Left, Buttons.LeftThumbstickLeft, controllingPlayer);
        }

        public bool IsPlayerRight(PlayerIndex? controllingPlayer)
        {
            return IsNewPress(Keys.Right, Buttons.DPadRight, controllingPlayer) ||
                   IsNewPress(Keys.Right, Buttons.LeftThumbstickRight, controllingPlayer);
        }

        public bool IsPlayerLeftSteer(PlayerIndex? controllingPlayer)
        {
            return IsHeld(Keys.Left, Buttons.LeftThumbstickLeft, controllingPlayer);
        }

        public bool IsPlayerRightSteer(PlayerIndex? controllingPlayer)
        {
            return IsHeld(Keys.Right, Buttons.LeftThumbstickRight, controllingPlayer);
        }

        public bool IsPlayerJump(PlayerIndex? controllingPlayer)
        {
            return IsNewPress(Keys.Space, Buttons.A, controllingPlayer);
        }

        public bool IsPlayerAccelerate(PlayerIndex? controllingPlayer)
        {
            return IsHeld(Keys.Up, Buttons.RightTrigger, controllingPlayer);
        }

        public bool IsPlayerDecelerate(PlayerIndex? controllingPlayer)
        {
            return IsHeld(Keys.Down, Buttons.LeftTrigger, controllingPlayer);
        }

        public bool IsPlayerBoost(PlayerIndex? controllingPlayer)
        {
            return IsHeld(Keys.X, Buttons.X, controllingPlayer);
        }

        #endregion
    }
}
