using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;
using System.Diagnostics;

namespace Game
{
    /// <summary>
    /// Uses keyboard to generate in-game actions.
    /// </summary>
    public class KeyboardInput
    {        
        /// <summary>
        /// Snapshot taken at construction, so keys held at startup are not reported as pressed.
        /// </summary>
        private KeyboardState previous = Keyboard.GetState();


        /// <summary>
        /// Edge checks compare the live state against the snapshot stored here. Calling Update
        /// before the frame's queries hides presses that happened in that frame.
        /// </summary>
        public void Update()
        {
            // Switch away from the gamepad once any key is held
            if (Input.Gamepad.InUse && AnyKeyDown())
                Input.Gamepad.InUse = false;

            // Update the previous observed state
            previous = Keyboard.GetState();            
        }

        #region regular getters

        /// <summary>
        /// Checks if the selected key on the keyboard is down.
        /// </summary>
        /// <param name="key">Key to check.</param>
        /// <returns>True if pressed.</returns>        
        public bool IsKeyHeld(Keys key)
        {
            // Reads the live state on every call, not a per-frame snapshot. Two calls in one frame
            // can therefore disagree.
            return Keyboard.GetState().IsKeyDown(key);
        }
        
        /// <summary>
        /// Checks if any of the selected keys on the keyboard are down.
        /// </summary>
        /// <param name="keys">Keys to check.</param>
        /// <returns>True if pressed.</returns>
        public bool AnyKeyHeld(params Keys[] keys)
        {
            bool result = false;
            // No short-circuit is used. An empty key list returns false.
            foreach (var key in keys)
                result |= IsKeyHeld(key);

            return result;
        }

        #endregion
        #region click getters

        private bool WasKeyDown(Keys key)
        {
            return previous.IsKeyDown(key);
        }

        /// <summary>
        /// Checks if the selected key on the keyboard is clicked.
        /// </summary>
        /// <param name="key">Key to check.</param>
        /// <returns>True if clicked.</returns>        
        public bool WasKeyPressed(Keys key)
        {
            // Pressed means up at the last Update and down now. A key held across several Updates
            // reports true only once.
            return !WasKeyDown(key) && IsKeyHeld(key);
        }
        
        /// <summary>
        /// Checks if any of the selected keys on the keyboard is clicked.
        /// </summary>
        /// <param name="keys">Keys to check.</param>
        /// <returns>True if clicked.</returns>
        public bool AnyKeyPressed(params Keys[] keys)
        {
            bool result = false;
            foreach (var key in keys)
                result |= WasKeyPressed(key);

            return result;
        }

        #endregion
        #region release getters

        public bool WasKeyReleased(Keys key)
        {
            // Released is the mirror of pressed: down at the last Update and up now.
            return WasKeyDown(key) && !IsKeyHeld(key);
        }

        public bool AnyKeyReleased(params Keys[] keys)
        {
            bool result = false;
            foreach (var key in keys)
                result |= WasKeyReleased(key);

            return result;
        }

        #endregion

        /// <summary>
        /// Gets a value that indicates whether any keyboard key is currently being held.
        /// </summary>
        /// <returns>True if any keyboard key is currently being held.</returns>        
        public bool AnyKeyDown()
        {
            // GetPressedKeys builds a new array on every call.
            return Keyboard.GetState().GetPressedKeys().Length != 0;
        }

        /// <summary>
        /// Gets the keyboard keys that are currently being held.
        /// </summary>
        /// <returns>All keyboard keys that are currently being held.</returns>
        public Keys[] GetPressedKeys()
        {
            return Keyboard.GetState().GetPressedKeys();            
        }

        /// <summary>
        /// Converts Keys object to a short string.
        /// </summary>
        /// <param name="key">Keys to convert.</param>
        /// <returns>Short string representation of the key.</returns>
        public string KeyToText(Keys key)
        {
            switch (key)
            {
                case Keys.Insert: return "Ins";
                case Keys.PageUp: return "PgUp";
                case Keys.PageDown: return "PgDn";
                case Keys.Delete: return "Del";
                case Keys.Escape: return "Esc";
                case Keys.LeftShift: return "LShift";
                case Keys.RightShift: return "RShift";
                case Keys.LeftAlt: return "LAlt";
                case Keys.RightAlt: return "RAlt";
                case Keys.LeftControl: return "LCtrl";
                case Keys.RightControl: return "RCtrl";
                case Keys.Multiply: return "*";
                case Keys.Divide: return "/";
                case Keys.Add: return "+";
                case Keys.Subtract: return "-";
                default:
                    string str = key.ToString();
                    // Digit keys drop their D prefix, so "D5" becomes "5". The letter key D is one
                    // character long and stays "D".
                    if (str.Length == 2 && str.StartsWith("D"))
                        return str.Replace("D", "");
                    // "NumPad7" becomes "Num7". All other names pass through unchanged.
                    return str.Replace("NumPad", "Num");
            }
        }
    }
}
