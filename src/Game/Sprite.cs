/*
 * Places sprites on a grid and draws them relative to the level's render origin. The base class
 * turns a column and row into a pixel position and holds hidden and broken flags that only
 * subclasses can set. One subclass draws a fixed texture and can start hidden. The other clones an
 * animated source, picks its first frame from its grid position and advances one step per Update.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Game
{
	using App.Menus;

    internal class AnimatedBlock : Sprite
    {
        public AnimatedBlock(int column, int row, AnimatedSprite source, int id, int frames) : base(column, row)
        {
            textures = new AnimatedSprite(source, id, frames, 0.33f);
            // The starting frame comes from grid position: column 2, row 3 starts at frame 5.
            textures.SetFrame(column + row);
        }

        public override void Update()
        {
            textures.Advance();
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawTexture(spriteBatch, textures.GetCurrentFrame());
        }

        protected AnimatedSprite textures;
    }

    internal class TexturedSprite : Sprite
    {
        public TexturedSprite(int column, int row, Texture2D texture, bool hidden = false)
            : base(column, row)
        {
            textureBack = texture;
            SetHidden(hidden);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            DrawTexture(spriteBatch, textureBack);
        }
        
        protected Texture2D textureBack;
    }

    internal abstract class Sprite
    {
        public const int Width = 64;

        public const int Height = 128;

        public const int BigOffset = 26;

        public Sprite(int column, int row)
        {
            // Converts grid cells to pixels: column 3, row 2 gives (192, 256).
            position = new Vector2(column * Width, row * Height);
        }

        public virtual void Update() { }

        public virtual void Activate() { }

        protected void DrawTexture(SpriteBatch spriteBatch, Texture2D texture, int offsetX = 0, int offsetY = 0)
        {
            // A null texture draws nothing and throws nothing.
            if (texture != null)
            {
                // Offsets are subtracted from the render origin, so a positive offsetX shifts the
                // sprite left.
                SpriteBatchExtensions.DrawTexture(spriteBatch, texture, position + new Vector2(Level.RenderX - offsetX, Level.RenderY - offsetY));
            }
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {

        }

        public bool IsHidden()
        {
            return hidden;
        }
        protected void SetHidden(bool value)
        {
            hidden = value;
        }
        
        public bool IsBroken()
        {
            return broken;
        }
        protected void SetBroken(bool value)
        {
            broken = value;
        }

        protected Vector2 position;

        private bool hidden;

        private bool broken;

    }
}
