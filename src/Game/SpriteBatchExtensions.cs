using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    /// <summary>
    /// Extension methods for drawing textures with a SpriteBatch.
    /// </summary>
    internal static class SpriteBatchExtensions
    {
        /// <summary>
        /// Draw a texture.
        /// </summary>
        /// <param name="spriteBatch">The SpriteBatch setup to use in drawing.</param>
        /// <param name="texture2D">The texture to draw.</param>
        /// <param name="position">The position to draw the texture.</param>
        /// <param name="effect">The sprite effect to apply.</param>
        /// <param name="placement">The rotation and origin to use.</param>
        /// <param name="color">The tint color.</param>
        /// <param name="scale">The scale.</param>
        /// <param name="layerDepth">The layer depth.</param>
        public static void DrawTexture(this SpriteBatch spriteBatch, Texture2D texture2D, Vector2? position = null, SpriteEffects effect = SpriteEffects.None, Placement? placement = null, Color? color = null, float scale = 1f, float layerDepth = 0f)
        {
            // With no placement the texture is drawn unrotated with its origin at the top-left
            // corner. With no color it is drawn in white, which leaves the texture's own colours
            // unchanged.
            spriteBatch.Draw(texture2D, position ?? Vector2.Zero, null, color ?? Color.White, placement?.GetRotation().Radians ?? 0f, placement?.GetOrigin() ?? Vector2.Zero, scale, effect, layerDepth);
        }

        public static void DrawTextureRegion(this SpriteBatch spriteBatch, Texture2D texture2D, Rectangle rectangle, Vector2? position = null, Color? color = null)
        {
            // The region's own location is added to the position, so the part lands where it lies
            // in the whole texture. For example, a region at (32, 16) drawn at (100, 0) appears at
            // (132, 16).
            spriteBatch.Draw(texture2D, (position ?? Vector2.Zero) + rectangle.Location.ToVector2(), rectangle, color ?? Color.White);
        }
    }

}
