/*
 * Wraps the game's menu system as a screen. Building the screen initializes the menu system,
 * Update forwards each frame to it, and Draw renders the menu into this render target with
 * non-premultiplied alpha blending.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Game;

namespace App.Menus
{
    class MenuGameScreen : GameScreen
    {
        public MenuGameScreen(MainGame game)
            : base(game)
        {
            this.Name = "menu";

            game.MenuSystem.Initialize();
        }

        public override void Update()
        {
            this.engine.MenuSystem.Update();
        }

        public override void Draw()
        {
            this.GraphicsDevice.SetRenderTarget(this);
            this.GraphicsDevice.Clear(Color.Black);
            this.spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.PointClamp);

            this.engine.MenuSystem.DrawMenu(this.spriteBatch);

            this.spriteBatch.End();
            // Restoring the null target sends later drawing back to the back buffer.
            this.GraphicsDevice.SetRenderTarget(null);
        }
    }
}
