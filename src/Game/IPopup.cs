/*
 * Contract for a popup that updates, draws through a supplied sprite batch, and reports whether it
 * has closed.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    public interface IPopup
    {
        bool IsClosed();
        void Update();
        void Draw(SpriteBatch spriteBatch);
    }
}
