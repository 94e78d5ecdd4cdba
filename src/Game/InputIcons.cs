/*
 * Serves icon textures for gamepad buttons, mouse buttons and pointer hints from one sprite sheet.
 * Load must run before any getter is used.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game
{
    public class InputIcons
    {
        private AnimatedSprite icons;

        public void Load()
        {
            icons = new AnimatedSprite("Fonts/Input", 11, 3, 1f, false);
            icons.Unregister();
        }

        /// <summary>
        /// The frame index is the enum value itself. Mouse icons are offset by 25 frames, and the
        /// pointer hints use frames 30 to 32.
        /// </summary>
        public Texture2D GetButtonIcon(GamepadButton button)
        {
            return icons.GetFrame((int)button);
        }
        public Texture2D GetMouseIcon(MouseButton button)
        {
            return icons.GetFrame((int)button + 25);
        }
        public Texture2D PointerIcon
        {
            get { return icons.GetFrame(30); }
        }
        public Texture2D ClickIcon
        {
            get { return icons.GetFrame(31); }
        }
        public Texture2D ScrollIcon
        {
            get { return icons.GetFrame(32); }
        }
        public int IconWidth
        {
            get { return icons.FrameWidth; }
        }
    }
}
