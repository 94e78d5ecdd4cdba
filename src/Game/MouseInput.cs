using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;
using System.Diagnostics;

namespace Game
{
    /// <summary>
    /// Mouse reading in game units. previous holds the state at the last Update; presses, releases,
    /// wheel turns and movement are all measured against it.
    /// </summary>
    public class MouseInput
    {
        public bool IsCaptured { get; set; }

        /// <summary>
        /// Taken at construction so buttons already held then do not show as fresh presses.
        /// </summary>
        private MouseState previous = Mouse.GetState();
        public Point Position        
        {
            get
            {
                // In a window the pixel position is only scaled. In fullscreen the game area sits
                // centred on the system resolution, so the offset (half the system resolution less
                // the scaled Center or Middle) is taken off before scaling.
                if (!GameSettings.IsFullscreen())
                    return new Point(GameSettings.ScaleFromPixels(Mouse.GetState().Position.X), GameSettings.ScaleFromPixels(Mouse.GetState().Position.Y));
                else
                    return new Point(GameSettings.ScaleFromPixels(Mouse.GetState().Position.X - (DisplayWindow.SystemResolution.Width / 2 - GameSettings.ScaleToPixels(DisplayWindow.Center))), GameSettings.ScaleFromPixels(Mouse.GetState().Position.Y - (DisplayWindow.SystemResolution.Height / 2 - GameSettings.ScaleToPixels(DisplayWindow.Middle))));
            }
            // Assignments are dropped; the position is always read live from the mouse.
            private set { }
        }

        public bool IsOver(Rectangle rectangle)
        {
            return rectangle.Contains(Position);
        }

        public bool IsInWindow
        {
            // Position is already in game units, so the window rectangle uses the game's Width and
            // Height.
            get { return IsOver(new Rectangle(0, 0, DisplayWindow.Width, DisplayWindow.Height)); }
        }

        /// <summary>
        /// Overwrites previous, so every press, release and wheel check of a frame has to run
        /// before this; checks after it see no change until the next frame.
        /// </summary>
        public void Update()
        {
            // Switch away from the gamepad once the mouse is clicked or moved
            if (Input.Gamepad.InUse && (AnyButtonPressed() || HasMoved()))
                Input.Gamepad.InUse = false;

            // Update the previous observed state
            previous = Mouse.GetState();
        }

        #region regular getters

        public bool IsDown(MouseButton button)
        {
            return IsDown(Mouse.GetState(), button);
        }

        /// <summary>
        /// Checks if the selected button on the mouse is pressed.
        /// </summary>
        /// <param name="button">Mouse button to check.</param>
        /// <returns>True if pressed.</returns>        
        private bool IsDown(MouseState state, MouseButton button)
        {
            // The wheel cases ignore state and always compare the live wheel value with previous,
            // so IsDown(previous, WheelUp) equals IsDown(WheelUp).
            if (button == MouseButton.Left && state.LeftButton == ButtonState.Pressed)
                return true;
            else if (button == MouseButton.Right && state.RightButton == ButtonState.Pressed)
                return true;
            else if (button == MouseButton.Middle && state.MiddleButton == ButtonState.Pressed)
                return true;
            else if (button == MouseButton.Extra1 && state.XButton1 == ButtonState.Pressed)
                return true;
            else if (button == MouseButton.Extra2 && state.XButton2 == ButtonState.Pressed)
                return true;

            // Mouse Wheel:
            else if (button == MouseButton.WheelUp && Mouse.GetState().ScrollWheelValue > previous.ScrollWheelValue)
                return true;
            else if (button == MouseButton.WheelDown && Mouse.GetState().ScrollWheelValue < previous.ScrollWheelValue)
                return true;

            else
                return false;
        }

        #endregion
        #region click getters

        /// <summary>
        /// Checks if the selected control on the mouse is clicked.
        /// </summary>
        /// <param name="button">Mouse button to check.</param>
        /// <returns>True if clicked.</returns>        
        public bool IsPressed(MouseButton button)
        {
            if (button == MouseButton.WheelUp || button == MouseButton.WheelDown)
                return IsDown(button); // The wheel is never held: a turn since the last update is a click
            // A click is up at the last Update and down now.
            return !IsDown(previous, button) && IsDown(button);
        }

        /// <summary>
        /// Checks if the selected control on the mouse is pressed
        /// </summary>
        /// <param name="buttons">MouseButtons buttons to check.</param>
        /// <returns>True if pressed.</returns>        
        public bool AnyPressed(params MouseButton[] buttons)
        {
            // |= does not short-circuit, so every listed button is checked.
            bool result = false;
            foreach (var button in buttons)
                result |= IsPressed(button);

            return result;
        }

        #endregion
        #region release getters

        public bool IsReleased(MouseButton button)
        {
            if (button == MouseButton.WheelUp || button == MouseButton.WheelDown)
                button = MouseButton.Middle; // Might cause regular triggers from mouse wheel to absorb middle mouse button triggers.. I hope they're rare
            return IsDown(previous, button) && !IsDown(button);
        }


        public bool AnyReleased(params MouseButton[] buttons)
        {
            bool result = false;
            foreach (var button in buttons)
                result |= IsReleased(button);

            return result;
        }

        #endregion

        public bool HasMoved()
        {
            // Compares raw pixel positions, before any scaling.
            return Mouse.GetState().Position != previous.Position;
        }

        /// <summary>
        /// Shows the pointer on the menus, hides it while the game is played.
        /// </summary>
        /// <param name="visible">True to show the pointer.</param>
        public void SetVisible(bool visible)
        {
            // Only the flag changes here; IsVisible reads it back.
            IsCaptured = !visible;
        }

        /// <summary>
        /// Forgets the observed state when a new screen opens.
        /// </summary>
        /// <param name="visible">True to show the pointer on the new screen.</param>
        public void Reset(bool visible)
        {
            SetVisible(visible);
            // A fresh previous keeps a button held over from the last screen from showing as a
            // click on the new one.
            previous = Mouse.GetState();
        }

        /// <summary>
        /// Gets a value that indicates whether the pointer is free to be moved.
        /// </summary>
        /// <returns>True if the pointer is not captured by the game.</returns>
        public bool IsVisible()
        {
            return !IsCaptured;
        }

        public void SetPosition(int x, int y)
        {
            // While the gamepad is in use the pointer is left where it is.
            if (Input.Gamepad.InUse)
                return;

            // The inverse of Position: scale to pixels, then in fullscreen add the offset that
            // centres the game area on the system resolution.
            if (!GameSettings.IsFullscreen())
                Mouse.SetPosition(GameSettings.ScaleToPixels(x), GameSettings.ScaleToPixels(y));
            else
                Mouse.SetPosition(GameSettings.ScaleToPixels(x) + DisplayWindow.SystemResolution.Width / 2 - GameSettings.ScaleToPixels(DisplayWindow.Width) / 2,
                    GameSettings.ScaleToPixels(y) + DisplayWindow.SystemResolution.Height / 2 - GameSettings.ScaleToPixels(DisplayWindow.Height) / 2);
        }

        /// <summary>
        /// Gets a value that indicates whether any mouse button has just been pressed.
        /// </summary>
        /// <returns>True if any mouse button has just been pressed.</returns>        
        public bool AnyButtonPressed()
        {
            // Covers every MouseButton value, the wheel included, so a wheel turn also counts and
            // makes Update switch away from the gamepad.
            foreach (var control in Enum.GetValues(typeof(MouseButton)))
                if (IsPressed((MouseButton)control))
                    return true;
            return false;
        }

        /// <summary>
        /// Gets a value that indicates which mouse button is currently being held.
        /// </summary>
        /// <returns>The first found mouse button that is currently being held.</returns>
        public MouseButton FirstPressedButton()
        {
            foreach (var control in Enum.GetValues(typeof(MouseButton)))
                if (IsDown((MouseButton)control))
                    return (MouseButton)control;

            // Left comes back when nothing is held, so callers cannot tell Left from no button.
            return MouseButton.Left;
        }

        #region get string

        public string GetButtonName(MouseButton button)
        {            
            switch (button)
            {
                case MouseButton.Left:
                    return "Left mouse button";
                case MouseButton.Right:
                    return "Right mouse button";
                case MouseButton.Middle:
                    return "Middle mouse button";
                case MouseButton.WheelUp:
                    return "Mouse wheel up";
                case MouseButton.WheelDown:
                    return "Mouse wheel down";
                case MouseButton.Extra1:
                    return "Extra mouse button 1";
                case MouseButton.Extra2:
                    return "Extra mouse button 2";
                default:
                    return "UNKNOWN MOUSE BUTTON";
            }
        }

        /// <summary>
        /// Wheel names and any unknown string give None, so wheel buttons do not come back from
        /// their names.
        /// </summary>
        public MouseButton ParseButton(string name)
        {
            switch (name)
            {
                case "Left mouse button":
                    return MouseButton.Left;
                case "Right mouse button":
                    return MouseButton.Right;
                case "Middle mouse button":
                    return MouseButton.Middle;
                case "Extra mouse button 1":
                    return MouseButton.Extra1;
                case "Extra mouse button 2":
                    return MouseButton.Extra2;
                default:
                    return MouseButton.None;
            }
        }

        #endregion    
    }
}
