using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game
{
    /// <summary>
    /// Static front over the keyboard, mouse and gamepad wrappers. Every property is null until
    /// Initialize runs, so any query before it throws NullReferenceException.
    /// </summary>
    static class Input
    {
        static InputIcons icons;
        static KeyboardInput keyboard;
        static MouseInput mouse;
        static GamepadInput gamepad;
        public static InputIcons Icons
        {
            get { return icons; }
            private set { icons = value; }
        }
        public static KeyboardInput Keyboard
        {
            get { return keyboard; }
            private set { keyboard = value; }
        }
        public static MouseInput Mouse
        {
            get { return mouse; }
            private set { mouse = value; }
        }
        public static GamepadInput Gamepad
        {
            get { return gamepad; }
            private set { gamepad = value; }
        }

        /// <summary>
        /// The keyboard wrapper snapshots the keyboard when constructed, so keys already down at
        /// this moment do not later count as fresh presses.
        /// </summary>
        public static void Initialize()
        {
            Icons = new InputIcons();
            Keyboard = new KeyboardInput();
            Mouse = new MouseInput();
            Gamepad = new GamepadInput();
        }

        /// <summary>
        /// Updates input wrappers.
        /// </summary>
        public static void Update()
        {
            // Call this after the frame's input queries. Keyboard.Update stores the current state
            // as "previous", so a WasKeyPressed made after it in the same frame sees no change.
            // Keyboard goes first because it may clear Gamepad.InUse.
            Keyboard.Update();
            Mouse.Update();
            Gamepad.Update();
        }

        /// <summary>
        /// Checks if the selected control either keyboard key is pressed or the gamepad button is pressed.
        /// </summary>
        /// <param name="control">Control to check.</param>
        /// <returns>True if pressed.</returns>
        public static bool IsHeld(PlayerAction control)
        {
            // A control counts as held when either its bound key or its gamepad button is down.
            // The two devices are simply OR-ed together.
            return Keyboard.IsKeyHeld(GameSettings.keyboard[control]) ||
                Gamepad.IsButtonDown(GamepadInput.ButtonForAction(control));
        }

        /// <summary>
        /// Checks if the selected control either keyboard key is clicked or the gamepad button is clicked.
        /// </summary>
        /// <param name="control">Control to check.</param>
        /// <returns>True if clicked.</returns>
        public static bool WasPressed(PlayerAction control)
        {
            return Keyboard.WasKeyPressed(GameSettings.keyboard[control]) ||
                Gamepad.IsButtonPressed(GamepadInput.ButtonForAction(control));
        }
        /// <summary>
        /// Release is the key or button going from down to up since the last Update.
        /// </summary>
        public static bool WasReleased(PlayerAction control)
        {
            return Keyboard.WasKeyReleased(GameSettings.keyboard[control]) ||
                Gamepad.IsButtonReleased(GamepadInput.ButtonForAction(control));
        }

        /// <summary>
        /// Gets a value that indicates whether the escape keyboard key or the backspace keyboard key or the Back gamepad button are pressed.
        /// </summary>
        /// <returns>True if any of the afformentioned keyboard key or gamepad button are clicked.</returns>
        public static bool IsCancelPressed()
        {
            // Backspace also cancels, alongside Escape and the Back button.
            return Keyboard.WasKeyPressed(Keys.Escape) || Keyboard.WasKeyPressed(Keys.Back) ||
                    Gamepad.IsButtonPressed(GamepadButton.Back);
        }

        /// <summary>
        /// Gets a value that indicates whether the Enter/Space keyboard key or the A/Start gamepad button are pressed.
        /// Alt+Enter keyboard combo does NOT count as menu selection.
        /// </summary>
        /// <param name="left">True to count left mouse button press.</param>
        /// <returns>True if any of the afformentioned keyboard key or gamepad button are clicked.</returns>
        public static bool IsConfirmPressed(bool left = false)
        {
            // Any held Alt vetoes confirmation, so Alt+Enter toggles fullscreen in
            // IsFullscreenPressed without also selecting a menu item. The Shoot binding confirms
            // too, and the left mouse button counts only when asked for.
            return !Keyboard.AnyKeyHeld(Keys.LeftAlt, Keys.RightAlt) &&
                    (Keyboard.AnyKeyPressed(Keys.Enter, Keys.Space) ||
                    Gamepad.IsAnyPressed(GamepadButton.A, GamepadButton.Start) ||
                    WasPressed(PlayerAction.Shoot) ||
                    (left && Mouse.IsPressed(MouseButton.Left)));
        }

        /// <summary>
        /// Gets a value that indicates whether the arrow up keyboard key or the Up stick/dpad gamepad input are pressed.
        /// </summary>
        /// <returns>True if any of the afformentioned keyboard key or gamepad input are clicked.</returns>
        public static bool IsUpPressed()
        {
            // W is accepted along with the Up arrow. The same holds for S, D and A in the next
            // three methods.
            return Keyboard.AnyKeyPressed(Keys.Up, Keys.W) ||
                    Gamepad.IsAnyPressed(GamepadButton.DUp, GamepadButton.LSUp);
        }

        /// <summary>
        /// Gets a value that indicates whether the arrow down keyboard key or the Down stick/dpad gamepad input are pressed.
        /// </summary>
        /// <returns>True if any of the afformentioned keyboard key or gamepad input are clicked.</returns>
        public static bool IsDownPressed()
        {
            return Keyboard.AnyKeyPressed(Keys.Down, Keys.S) ||
                    Gamepad.IsAnyPressed(GamepadButton.DDown, GamepadButton.LSDown);
        }

        /// <summary>
        /// Gets a value that indicates whether the arrow right keyboard key or the Right stick/dpad gamepad input are pressed.
        /// </summary>
        /// <returns>True if any of the afformentioned keyboard key or gamepad input are clicked.</returns>
        public static bool IsRightPressed()
        {
            // The wheel is read with IsDown rather than IsPressed, so a wheel-up reading steps
            // right just like a key press.
            return Keyboard.AnyKeyPressed(Keys.Right, Keys.D) ||
                    Mouse.IsDown(MouseButton.WheelUp) ||
                    Gamepad.IsAnyPressed(GamepadButton.DRight, GamepadButton.LSRight);
        }

        /// <summary>
        /// Gets a value that indicates whether the arrow left keyboard key or the Left stick/dpad gamepad input are pressed.
        /// </summary>
        /// <returns>True if any of the afformentioned keyboard key or gamepad input are clicked.</returns>
        public static bool IsLeftPressed()
        {
            // Wheel down steps left, mirroring wheel up in IsRightPressed.
            return Keyboard.AnyKeyPressed(Keys.Left, Keys.A) ||
                    Mouse.IsDown(MouseButton.WheelDown) ||
                    Gamepad.IsAnyPressed(GamepadButton.DLeft, GamepadButton.LSLeft);
        }

        /// <summary>
        /// Gets a value that indicates whether the F11 key or the Alt+Enter keyboard combo is pressed.
        /// </summary>
        /// <returns>True if pressed.</returns>
        public static bool IsFullscreenPressed()
        {
            // Enter counts only when it is freshly pressed while an Alt key is held. F11 needs no
            // modifier.
            return Keyboard.WasKeyPressed(Keys.F11) ||
                (Keyboard.WasKeyPressed(Keys.Enter) && Keyboard.AnyKeyHeld(Keys.LeftAlt, Keys.RightAlt));
        }

        /// <summary>
        /// Gets a value that indicates whether the F1 keyboard key is clicked.
        /// </summary>
        /// <returns>True if clicked.</returns>
        public static bool IsHelpPressed()
        {
            return Keyboard.WasKeyPressed(Keys.F1);
        }

        /// <summary>
        /// Converts a control to a string that is short as possible.
        /// </summary>
        /// <param name="control">The control to convert.</param>
        /// <returns>String representation of the control.</returns>
        public static string GetBindingName(PlayerAction control)
        {
            // The text follows the device last used. For keyboard it is keyOpenChar, the short key
            // name, then keyCloseChar, for example keyOpenChar + "PgUp" + keyCloseChar.
            if (Gamepad.InUse)
                return Fonts.buttonChar.ToString() + GameSettings.gamepad[control].ToString();
            else
                return Fonts.keyOpenChar.ToString() + Keyboard.KeyToText(GameSettings.keyboard[control]) + Fonts.keyCloseChar.ToString();
        }

        /// <summary>
        /// Converts a string to a Control.
        /// </summary>
        /// <param name="name">String to convert.</param>
        /// <returns>Control.</returns>
        public static PlayerAction ParseAction(string name)
        {
            PlayerAction control;
            // The TryParse result is ignored. On failure the out value is default(PlayerAction),
            // the member with value 0, so a bad name quietly maps to that action.
            Enum.TryParse(name, out control);
            return control;
        }

        public static PlayerAction ParseAction(MenuOption field)
        {
            // Drops the first three characters of the option name. A name shorter than three
            // characters throws ArgumentOutOfRangeException. Exactly three gives an empty string,
            // which parses to the default action.
            return ParseAction(field.ToString().Substring(3));
        }
    }
}
