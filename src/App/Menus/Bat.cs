/*
 * Flying enemy that patrols horizontally at a fixed height and bounces between walls and the
 * room's side limits; a single hit kills it, after which it stops updating and drawing.
 */
using Game;
using Microsoft.Xna.Framework;

namespace App.Menus
{
    class Bat : Enemy
    {
        public Bat(int x, int y, bool right) : base(x, y)
        {
            SetWalkLeftAnimation("Bat", 5, 1);
            SetWalkRightAnimation("Bat", 5, 1);
            SetTexture(animWalkLeft.GetCurrentFrame());

            hitbox = new Rectangle(44, 16, 32, 32);
            isDangerous = true;
            health = 1;
            strength = 15;
            speed = 8;

            // Direction defaults to Facing.Left, the enum's zero value, so only the right case
            // needs setting.
            if (right)
            {
                direction = Facing.Right;
            }
        }
        
        public override void Update(DungeonScreen state)
        {
            // The parameter named state shadows the field, hence this.state; once dead, the bat
            // does nothing more.
            if (this.state == EnemyState.Death)
            {
                return;
            }
            else if (health <= 0)
            {
                this.state = EnemyState.Death;
                isDangerous = false;
                invincible = false;
                texture = null;
                return;
            }

            // Kept so a blocked move can be undone before the bat turns round.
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
            }
            //Borders
            else if (position.X < 32 || position.X > 576)
            {
                position = prevPos;
                direction = direction == Facing.Right ? Facing.Left : Facing.Right;
            }
        }
    }
}
