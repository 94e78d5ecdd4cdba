using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;

namespace Game
{
    /// <summary>
    /// Uses gamepad to generate in-game actions.
    /// </summary>
    public class GamepadInput
    {
        /// <summary>
        /// Stick deflection beyond ±0.2 counts as a direction. For example, X = -0.3 reads as
        /// LSLeft, while -0.2 or 0.15 reads as None.
        /// </summary>
        public const float sensitivity = 0.2f;

        /// <summary>
        /// Only the first controller is ever read or vibrated.
        /// </summary>
        private const PlayerIndex gamepadIndex = 0;
        public bool InUse { get; set; }

        /// <summary>
        /// Holds the state captured at the last Update. LeftStick, RightStick and every press or
        /// release check compare against it.
        /// </summary>
        private GamePadState previous;

        public Vector2 LeftStick
        {
            get { return previous.ThumbSticks.Left; }
        }

        public Vector2 RightStick
        {
            get { return previous.ThumbSticks.Right; }
        }

        public GamepadInput()
        {
            previous = GamePad.GetState(gamepadIndex);
        }

        /// <summary>
        /// Edges are reported relative to the state captured here. If Update ran twice with no
        /// query in between, the second capture would already include a new press and swallow it.
        /// </summary>
        public void Update()
        {
            // Mark the gamepad as active once any of its buttons is pressed
            if (!InUse && AnyButtonPressed())
                InUse = true;

            // Update the previous observed state
            previous = GamePad.GetState(gamepadIndex);
        }
        #region regular getters

        public bool IsButtonDown(GamepadButton button)
        {
            // Reads a fresh state on every call. Triggers count as down past half travel. A stick
            // direction counts as down past sensitivity on its axis, so a diagonal holds both an X
            // and a Y direction.
            return IsButtonDown(button, GamePad.GetState(gamepadIndex));
        }

        /// <summary>
        /// Checks if the selected control on the gamepad is pressed
        /// </summary>
        /// <param name="button">Gamepad button to check.</param>
        /// <returns>True if pressed.</returns>        
        private bool IsButtonDown(GamepadButton button, GamePadState state)
        {
            // Dpad
            if (button == GamepadButton.DLeft && state.DPad.Left == ButtonState.Pressed)
                return true;
            else if (button == GamepadButton.DRight && state.DPad.Right == ButtonState.Pressed)
                return true;
            else if (button == GamepadButton.DUp && state.DPad.Up == ButtonState.Pressed)
                return true;
            else if (button == GamepadButton.DDown && state.DPad.Down == ButtonState.Pressed)
                return true;

            // Other buttons
            else if (button == GamepadButton.A && state.Buttons.A == ButtonState.Pressed)
                return true;
            else if (button == GamepadButton.B && state.Buttons.B == ButtonState.Pressed)
                return true;
            else if (button == GamepadButton.X && state.Buttons.X == ButtonState.Pressed)
                return true;
            else if (button == GamepadButton.Y && state.Buttons.Y == ButtonState.Pressed)
                return true;
            else if (button == GamepadButton.LB && state.Buttons.LeftShoulder == ButtonState.Pressed)
                return true;
            else if (button == GamepadButton.RB && state.Buttons.RightShoulder == ButtonState.Pressed)
                return true;
            else if (button == GamepadButton.LT && state.Triggers.Left > 0.5)
                return true;
            else if (button == GamepadButton.RT && state.Triggers.Right > 0.5)
                return true;
            else if (button == GamepadButton.LS && state.Buttons.LeftStick == ButtonState.Pressed)
                return true;
            else if (button == GamepadButton.RS && state.Buttons.RightStick == ButtonState.Pressed)
                return true;
            else if (button == GamepadButton.Back && state.Buttons.Back == ButtonState.Pressed)
                return true;
            else if (button == GamepadButton.Start && state.Buttons.Start == ButtonState.Pressed)
                return true;

            // Sticks
            else if (button == GetGamepadFromStickX(state.ThumbSticks.Left))
                return true;
            else if (button == GetGamepadFromRStickX(state.ThumbSticks.Right))
                return true;
            else if (button == GetGamepadFromStickY(state.ThumbSticks.Left))
                return true;
            else if (button == GetGamepadFromRStickY(state.ThumbSticks.Right))
                return true;
            else
                return false;
        }

        #endregion
        #region click getters

        /// <summary>
        /// Checks if the selected control on the gamepad is pressed
        /// </summary>
        /// <param name="button">Gamepad button to check.</param>
        /// <returns>True if pressed.</returns>        
        public bool IsButtonPressed(GamepadButton button)
        {
            // True only when the button was up at the last Update and is down now. It stays true
            // until the next Update.
            return !IsButtonDown(button, previous) && IsButtonDown(button);
        }

        /// <summary>
        /// Checks if the selected control on the gamepad is pressed
        /// </summary>
        /// <param name="buttons">Gamepad buttons to check.</param>
        /// <returns>True if pressed.</returns>        
        public bool IsAnyPressed(params GamepadButton[] buttons)
        {
            // Every button is checked, and any single fresh press makes the result true. An empty
            // list gives false.
            bool result = false;
            foreach (var button in buttons)
                result |= IsButtonPressed(button);

            return result;
        }

        #endregion
        #region release getters

        public bool IsButtonReleased(GamepadButton button)
        {
            // True only when the button was down at the last Update and is up now.
            return IsButtonDown(button, previous) && !IsButtonDown(button);
        }


        public bool IsAnyReleased(params GamepadButton[] buttons)
        {
            bool result = false;
            foreach (var button in buttons)
                result |= IsButtonReleased(button);

            return result;
        }

        #endregion

        /// <summary>
        /// Gets a value that indicates whether any gamepad button has just been pressed.
        /// </summary>
        /// <returns>True if any gamepad button has just been pressed.</returns>        
        public bool AnyButtonPressed()
        {
            foreach (var control in Enum.GetValues(typeof(GamepadButton)))
                if (IsButtonPressed((GamepadButton)control))
                    return true;
            return false;
        }

        /// <summary>
        /// Lists the capabilities of a gamepad
        /// </summary>
        /// <returns>A <see cref="GamePadCapabilities"/> structure.</returns>        
        public GamePadCapabilities GetCapabilities()
        {
            return GamePad.GetCapabilities(gamepadIndex);
        }

        /// <summary>
        /// Sets the vibration motor speeds on a gamepad
        /// </summary>
        /// <param name="leftMotor">A System.Single value that represents motor speed for the left motor. The range of the value is between 0.0 and 1.0, where 0.0 represents no vibration and 1.0 represents full vibration.</param>
        /// <param name="rightMotor">A System.Single value that represents motor speed for the right motor. The range of the value is between 0.0 and 1.0, where 0.0 represents no vibration and 1.0 represents full vibration.</param>        
        public void SetVibration(float leftMotor, float rightMotor)
        {
            GamePad.SetVibration(gamepadIndex, leftMotor, rightMotor);
        }


        /// <summary>
        /// The range from -sensitivity to +sensitivity, inclusive, maps to None, which acts as a
        /// dead zone.
        /// </summary>
        private GamepadButton GetGamepadFromStickX(Vector2 stick)
        {
            if (stick.X < -sensitivity)
                return GamepadButton.LSLeft;
            else if (stick.X > sensitivity)
                return GamepadButton.LSRight;
            else
                return GamepadButton.None;
        }
        private GamepadButton GetGamepadFromRStickX(Vector2 stick)
        {
            if (stick.X < -sensitivity)
                return GamepadButton.RSLeft;
            else if (stick.X > sensitivity)
                return GamepadButton.RSRight;
            else
                return GamepadButton.None;
        }
        private GamepadButton GetGamepadFromStickY(Vector2 stick)
        {
            // Positive Y is treated as up.
            if (stick.Y < -sensitivity)
                return GamepadButton.LSDown;
            else if (stick.Y > sensitivity)
                return GamepadButton.LSUp;
            else
                return GamepadButton.None;
        }
        private GamepadButton GetGamepadFromRStickY(Vector2 stick)
        {
            if (stick.Y < -sensitivity)
                return GamepadButton.RSDown;
            else if (stick.Y > sensitivity)
                return GamepadButton.RSUp;
            else
                return GamepadButton.None;
        }


        /// <summary>
        /// Gets a value that indicates which gamepad button is currently being held.
        /// </summary>
        /// <returns>The first found gamepad button that is currently being held.</returns>
        public GamepadButton FirstPressedButton()
        {
            // None must be skipped, because the stick helpers return None for a centred axis,
            // which makes IsButtonDown(None) true whenever a stick rests. When several buttons are
            // held, enum declaration order decides which one is returned.
            foreach (var control in Enum.GetValues(typeof(GamepadButton)))
                if ((GamepadButton)control != GamepadButton.None && IsButtonDown((GamepadButton)control))
                    return (GamepadButton)control;

            return GamepadButton.None;
        }

        /// <summary>
        /// The four directions are resolved through the Move source to a concrete button. For
        /// example, with Move set to RS, Left gives RSLeft. Other actions, or a Move value other
        /// than LS, RS or DPad, fall through to the stored binding.
        /// </summary>
        public static GamepadButton ButtonForAction(PlayerAction control)
        {
            switch (control)
            {
                case PlayerAction.Left:
                    switch (GameSettings.gamepad[PlayerAction.Move])
                    {
                        case GamepadButton.LS:
                            return GamepadButton.LSLeft;
                        case GamepadButton.RS:
                            return GamepadButton.RSLeft;
                        case GamepadButton.DPad:
                            return GamepadButton.DLeft;
                    }
                    break;
                case PlayerAction.Right:
                    switch (GameSettings.gamepad[PlayerAction.Move])
                    {
                        case GamepadButton.LS:
                            return GamepadButton.LSRight;
                        case GamepadButton.RS:
                            return GamepadButton.RSRight;
                        case GamepadButton.DPad:
                            return GamepadButton.DRight;
                    }
                    break;
                case PlayerAction.Up:
                    switch (GameSettings.gamepad[PlayerAction.Move])
                    {
                        case GamepadButton.LS:
                            return GamepadButton.LSUp;
                        case GamepadButton.RS:
                            return GamepadButton.RSUp;
                        case GamepadButton.DPad:
                            return GamepadButton.DUp;
                    }
                    break;
                case PlayerAction.Down:
                    switch (GameSettings.gamepad[PlayerAction.Move])
                    {
                        case GamepadButton.LS:
                            return GamepadButton.LSDown;
                        case GamepadButton.RS:
                            return GamepadButton.RSDown;
                        case GamepadButton.DPad:
                            return GamepadButton.DDown;
                    }
                    break;
            }

            // Reached for non-direction actions and for a Move source with no direction mapping.
            return GameSettings.gamepad[control];
        }

        public static bool IsMoveButton(GamepadButton button)
        {
            // Depends on the current Move setting, so the answer changes when the Move source
            // changes.
            return button == ButtonForAction(PlayerAction.Left) || button == ButtonForAction(PlayerAction.Right) ||
                button == ButtonForAction(PlayerAction.Up) || button == ButtonForAction(PlayerAction.Down);
        }

        /// <summary>
        /// True when any of the five action bindings lands on a current movement direction.
        /// GamepadControlsMenu keeps cycling Move while this holds.
        /// </summary>
        public static bool IsMovementBound()
        {
            return IsMoveButton(GameSettings.gamepad[PlayerAction.Action]) ||
                IsMoveButton(GameSettings.gamepad[PlayerAction.Inventory]) ||
                IsMoveButton(GameSettings.gamepad[PlayerAction.Jump]) ||
                IsMoveButton(GameSettings.gamepad[PlayerAction.Shoot]) ||
                IsMoveButton(GameSettings.gamepad[PlayerAction.Step]);
        }

        /// <summary>
        /// Converts GamepadButton object to a short string.
        /// </summary>
        /// <param name="button">GamepadButton to convert.</param>
        /// <returns>Short string representation of the button.</returns>
        public string ButtonLabel(GamepadButton button)
        {
            // Only the three movement sources get the font's button glyph prefix. Every other
            // button shows its plain enum name.
            if (button == GamepadButton.LS)
                return Fonts.buttonChar.ToString() + GamepadButton.LS.ToString();
            else if (button == GamepadButton.RS)
                return Fonts.buttonChar.ToString() + GamepadButton.RS.ToString();
            else if (button == GamepadButton.DPad)
                return Fonts.buttonChar.ToString() + GamepadButton.DPad.ToString();
            else
                return button.ToString();
        }
    }
}
