using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    public interface IInitializable
    {
        bool IsActive();
        void Initialize();
        void Draw(SpriteBatch spriteBatch);
    }
}
