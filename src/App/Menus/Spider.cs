/*
 * Hangs one tile above where it is placed until the player is on the row below and within three
 * columns. It then drops 128 pixels and patrols like the bat, turning at walls, at unblocked tiles
 * and at the edges of the 32..576 range.
 */
using Game;
using Microsoft.Xna.Framework;

using System;

namespace App.Menus
{
    class Spider : Enemy
    {
        /// <summary>
        /// Pixels moved per update while dropping.
        /// </summary>
        private const int dropSpeed = 14;
        /// <summary>
        /// Pixels still to fall; zero means the spider is not dropping.
        /// </summary>
        private int drop;

        public Spider(int x, int y, bool right) : base(x, y)
        {
            SetWalkLeftAnimation("Spider", 2, 1);
            SetWalkRightAnimation("Spider", 2, 1);
            LoadDeathTexture("Spider");

            SetTexture(animWalkLeft.GetCurrentFrame());
            hitbox = new Rectangle(49, 81, 27, 30);
            isDangerous = true;
            health = 1;
            strength = 15;
            speed = 4;

            state = EnemyState.Idle;

            // Raised by 128, one tile height, so its TilePosition row is one above the placement
            // row: a spider placed at y 3 sits at 256, which is in row 2.
            position.Y -= 128;
            drop = 0;

            if (right)
            {
                direction = Facing.Right;
            }
        }

        public override void Update(DungeonScreen state)
        {
            if (drop > 0)
            {
                position.Y += dropSpeed;
                drop -= dropSpeed;

                // Undoes the overshoot so the total drop is exactly 128: nine steps cover 126, and
                // the tenth reaches 140 with drop at -12, which brings it back to 128.
                if (drop < 0)
                {
                    position.Y += drop;
                }
            }
            else
            {
                // Death has no case, so a dead spider stays still with its death texture.
                switch (this.state)
                {
                    case EnemyState.Idle:
                        // The player's row must be one below the spider's, and their columns must
                        // differ by at most 3.
                        if (TilePosition().Y + 1 == state.GetPlayer().TilePosition().Y && Math.Abs(TilePosition().X - state.GetPlayer().TilePosition().X) < 4)
                        {
                            drop = 128;
                            // Set now, but the Walk case only runs once drop has reached zero.
                            this.state = EnemyState.Walk;
                        }
                        break;
                    case EnemyState.Walk:
                        // Health is checked only here, after landing, so hits taken while hanging
                        // or falling take effect on the first walking update.
                        if (health <= 0)
                        {
                            texture = textureDeath;
                            this.state = EnemyState.Death;
                            isDangerous = false;
                            invincible = false;
                            return;
                        }

                        Vector2 prevPos = position;

                        //Movement
                        if (direction == Facing.Left)
                        {
                            texture = animWalkLeft.GetCurrentFrame();
                            animWalkLeft.Advance();
                            position.X -= speed;
                        }
                        else
                        {
                            texture = animWalkRight.GetCurrentFrame();
                            animWalkRight.Advance();
                            position.X += speed;
                        }

                        //Solid blocks
                        if (state.GetCurrentRoom().CollidesWithWall(WorldHitbox()))
                        {
                            position = prevPos;
                            direction = direction == Facing.Right ? Facing.Left : Facing.Right;
                            this.state = EnemyState.Walk;
                        }
                        //Not suitable blocks
                        else if (!state.GetCurrentRoom().IsBlocked(TilePosition()))
                        {
                            position = prevPos;
                            direction = direction == Facing.Right ? Facing.Left : Facing.Right;
                            this.state = EnemyState.Walk;
                        }
                        //Borders
                        else if (position.X < 32 || position.X > 576)
                        {
                            position = prevPos;
                            direction = direction == Facing.Right ? Facing.Left : Facing.Right;
                            this.state = EnemyState.Walk;
                        }
                        break;
                }
            }
        }
    }
}
