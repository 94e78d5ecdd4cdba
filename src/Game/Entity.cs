/*
 * Base for anything placed in a room. It converts tile coordinates to pixels, keeps a hitbox
 * relative to the position, and derives the centre, tile and world hitbox from them. Textures set
 * through LoadTexture or SetTexture recentre the origin, which Centre and CenterOnTile rely on.
 */
using App.Menus;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Game
{
    abstract class Entity
    {
        protected Vector2 position;
        protected Rectangle hitbox;
        protected Texture2D texture;

        private Vector2 origin;
        
        private bool collected;

        public Vector2 Origin
        {
            get
            {
                return origin;
            }
            protected set
            {
                origin = value;
            }
        }

        public Rectangle WorldHitbox()
        {
            // A bat at tile (2, 1) sits at (128, 128), so its hitbox (44, 16, 32, 32) becomes
            // (172, 144, 32, 32).
            return new Rectangle(position.ToPoint() + hitbox.Location, hitbox.Size);
        }

        public Vector2 Centre
        {
            get
            {
                return position + Origin;
            }
        }

        public bool IsCollected
        {
            get
            {
                return collected;
            }
            protected set
            {
                collected = value;
            }
        }

        public Entity(int x, int y)
        {
            // Tiles are 64 pixels wide and 128 tall.
            position = Vector2.Round(new Vector2(x * 64, y * 128));
        }

        protected void CenterOrigin()
        {
            // Requires a texture; a 72 by 120 image gives an origin of (36, 60).
            Origin = Vector2.Round(new Vector2(texture.Width, texture.Height) / 2);
        }

        protected void LoadTexture(string textureName)
        {
            texture = ContentLoader.LoadContent<Texture2D>("Textures/" + textureName, false);
            CenterOrigin();
        }

        protected void SetTexture(Texture2D texture)
        {
            this.texture = texture;
            CenterOrigin();
        }

        protected void CenterOnTile()
        {
            // Moves the texture's centre onto the tile centre (32, 64): a 40 by 60 texture shifts
            // by (12, 34).
            position += Vector2.Round(new Vector2(64, 128) / 2 - Origin);
        }

        protected void DisableHitbox()
        {
            // A zero-size rectangle far outside the room, so overlap tests fail.
            hitbox = new Rectangle(-99999, -99999, 0, 0);
        }

        public Point TilePosition()
        {
            // X is offset by half a tile, so the column is the nearest one: x 100 gives (100 + 32)
            // / 64 = 2. Y is truncated to the row.
            return new Point((int)(position.X + 32) / 64, (int)position.Y / 128);
        }

        public Point NextTilePosition()
        {
            // The column right of the one holding position.X: x 100 gives 164 / 64 = 2.
            return new Point((int)(position.X + 64) / 64, (int)position.Y / 128);
        }

        public virtual void Update(DungeonScreen state)
        {

        }

        public virtual bool HandleCollision(DungeonScreen state, Rectangle hitbox)
        {
            return WorldHitbox().Intersects(hitbox);
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            SpriteBatchExtensions.DrawTexture(spriteBatch, texture, position + new Vector2(Level.RenderX, Level.RenderY), SpriteEffects.None, null, null, 1f, 0f);
        }
    }

    class Scenery : Entity
    {
        public Scenery(int x, int y) : base(x, y)
        {

        }

        public void DrawFront(SpriteBatch spriteBatch)
        {
            // Draws only a bottom strip of the texture, OverlaySprite.FrontHeight tall and
            // Sprite.Width wide.
            SpriteBatchExtensions.DrawTextureRegion(spriteBatch, texture, new Rectangle(0, texture.Height - OverlaySprite.FrontHeight, Sprite.Width, OverlaySprite.FrontHeight), position + new Vector2(Level.RenderX, Level.RenderY), null);
        }
    }
}
