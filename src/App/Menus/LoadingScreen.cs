/*
 * Draws a full-screen loading picture for the current episode into this screen's own render
 * target. The constructor loads four textures up front. Draw clears to black, draws the texture
 * whose index is the current episode's numeric value, and then restores the default render target.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Game;

namespace App.Menus
{
    class LoadingScreen : GameScreen
    {
        private Texture2D[] background;

        public LoadingScreen(MainGame engine)
            : base(engine)
        {
            this.background = new Texture2D[4];
            for (var i = 0; i < this.background.Length; i++)
            {
                // Asset names are 1-based: index 0 loads Loading1 and index 3 loads Loading4.
                this.background[i] = ContentLoader.LoadContent<Texture2D>("Textures/Menu/Loading" + (i + 1), true);
            }
        }

        public override void Draw()
        {
            this.GraphicsDevice.SetRenderTarget(this);
            this.GraphicsDevice.Clear(Color.Black);
            this.spriteBatch.Begin(SpriteSortMode.Deferred, null, SamplerState.PointClamp);

            // The cast expects CurrentEpisode's numeric value to be in 0..3; any other value
            // throws IndexOutOfRangeException.
            SpriteBatchExtensions.DrawTexture(this.spriteBatch, this.background[(int)EpisodeTheme.CurrentEpisode], null, SpriteEffects.None, null, null, 1, 0);

            this.spriteBatch.End();
            this.GraphicsDevice.SetRenderTarget(null);

        }
    }
}
