using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    /// <summary>
    /// Datei erstellt einen Schwarzen Effekt
    /// </summary>
    class ScreenFader
    {
        /// <summary>
        /// Only ever 0 (black) or 1 (white): Reset sets 0 and a single Brighten sets 1.
        /// </summary>
        private float shade = 0;

        /// <summary>
        /// Überprüft ob der schwarze Effekt ausgeführt werden soll
        /// </summary>
        public bool IsFading() { return shade < 1; }

        /// <summary>
        /// Gibt die Farbe zurück, welche benötigt wird für den schwarzen Effekt
        /// </summary>
        public Color GetShadeColor() { return new Color(shade, shade, shade); }
        
        /// <summary>
        /// Farbe wird aufgehellt
        /// </summary>
        public void Brighten()
        {
            if (IsFading())
            {
                // Adding a whole 1 finishes brightening in one call, so the shade colour jumps
                // straight from black to white.
                shade += 1;   
            }
        }

        /// <summary>
        /// Farbe wird auf Schwarz gesetzt
        /// </summary>
        public void Reset()
        {
            shade = 0;
        }
        
        /// <summary>
        /// Halbtransparentes Schwarz wird auf den Bildschirm gezeichnet
        /// </summary>
        /// <param name="spriteBatch">Zeichnung des Fensters</param>
        /// <param name="pos">Position des Fensters</param>
        public void Draw(SpriteBatch spriteBatch, Vector2 pos)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.PointClamp, null, null);
            // Covers the whole window at the current scale with black at 0.2 alpha. The shade
            // value is not used here.
            ShapeDrawer.DrawScaledPixel(spriteBatch, pos, new Vector2(GameSettings.ScaleToPixels(DisplayWindow.Width), GameSettings.ScaleToPixels(DisplayWindow.Height)), new Color(Color.Black, 0.2f), 0f);
            spriteBatch.End();
        }
    }
}
