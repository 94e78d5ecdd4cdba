/*
 * Draws a horizontal bar whose filled length follows a Percentage value, with a fill color, a
 * border color and an optional highlight line at the end of the fill. DrawBar reads the colors and
 * the flag through the getters each time it runs, so a setter call shows up on the next draw.
 */
using Microsoft.Xna.Framework;

namespace Game
{
    internal class HealthBar
    {
        Color fill;
        Color border;
        bool showHighlight;

        /// <summary>
        /// Defaults are a white fill, a black border and the highlight turned on.
        /// </summary>
        public HealthBar()
        {
            SetFillColor(Color.White);
            SetBorderColor(Color.Black);
            SetShowHighlight(true);
        }

        public Color GetFillColor()
        {
            return fill;
        }

        public void SetFillColor(Color value)
        {
            fill = value;
        }

        public Color GetBorderColor()
        {
            return border;
        }

        public void SetBorderColor(Color value)
        {
            border = value;
        }

        public bool GetShowHighlight()
        {
            return showHighlight;
        }

        public void SetShowHighlight(bool value)
        {
            showHighlight = value;
        }

        public void DrawBar(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch, Microsoft.Xna.Framework.Rectangle rec, Percentage health)
        {
            // The fill is inset by one pixel on each side, and its width is scaled from the
            // integer percentage over the inner width. For example, a 102-pixel-wide rectangle at
            // 50 gives (int)(0.5 * 100) = 50 pixels. The outline is drawn after the fill, so it
            // stays on top.
            Rectangle borderRect = new Rectangle(rec.X + 1, rec.Y + 1, (int)((int)health / 100f * (rec.Width - 2)), rec.Height - 2);

            spriteBatch.DrawFilledRectangle(borderRect, GetFillColor());
            spriteBatch.DrawRectangleOutline(rec, GetBorderColor(), 1);

            if (GetShowHighlight())
            {
                // A one-pixel white vertical line at the fill's right edge spans the inset height
                // and marks where the fill stops.
                spriteBatch.DrawLineFromCoords(borderRect.Right, rec.Y + 1, borderRect.Right, rec.Bottom - 1, Color.White, 1);
            }
        }
    }

}
