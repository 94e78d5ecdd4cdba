/*
 * Wraps a SpriteFont with a line height measured once at construction and public default values
 * for color, shadow and border. It also defines TextStyle, the style names passed to
 * Fonts.DrawText, such as HUD and MenuNormal in HudOverlay. MeasureWidth treats the button
 * character as a space, so the width it returns is counted as the font would draw that space.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System;
using Microsoft.Xna.Framework.Content;

namespace Game
{
    /// <summary>
    /// A class for managing sprite font style.
    /// </summary>
    public class TextRenderer
    {
        public enum TextStyle
        {
            MenuNormal,
            MenuIngameSelected1,
            MenuIngame1,
            MenuIngameSelected2,
            MenuIngame2,
            MenuIngameSelected3,
            MenuIngame3,
            MenuSelected1,
            Menu1,
            MenuSelected2,
            Menu2,
            MenuSelected3,
            Menu3,
            MenuSelected4,
            Menu4,
            Intro,
            HUD,
        }


        private SpriteFont spriteFont;
        /// <summary>
        /// Taken from the measured height of "0" when the object is built. It does not change if
        /// the font's settings change later.
        /// </summary>
        private int lineHeight;

        /// <summary>
        /// The defaults are a white fill, black shadow and border colors, a shadow of 0, and the
        /// border turned off.
        /// </summary>
        public Color defaultColor;
        public Color defaultShadowColor;
        public Color defaultBorderColor;
        public int defaultShadow;
        public bool defaultBorder;

        public SpriteFont GetFont() => spriteFont;

        private void SetFont(SpriteFont value) => spriteFont = value;

        public int GetLineHeight() => lineHeight;

        private void SetLineHeight(int value) => lineHeight = value;


        public TextRenderer(SpriteFont spriteFont)
        {
            SetFont(spriteFont);
            SetLineHeight((int)spriteFont.MeasureString("0").Y);
            defaultColor = Color.White;
            defaultShadowColor = Color.Black;
            defaultBorderColor = Color.Black;
            defaultShadow = 0;
            defaultBorder = false;
        }

        public int MeasureWidth(string text)
        {
            // Every button character is replaced by a space before measuring, so each one counts
            // as one space width. The result is truncated to a whole pixel.
            return (int)GetFont().MeasureString(text.Replace(Fonts.buttonChar, ' ')).X;
        }
    }
}
