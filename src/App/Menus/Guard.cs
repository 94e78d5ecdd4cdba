/*
 * A stationary enemy that dies from one hit and otherwise only turns to face the player by
 * choosing its left or right attack frame.
 */
using Game;
using Microsoft.Xna.Framework;

namespace App.Menus
{
    class Guard : Enemy
    {
        public Guard(int x, int y) : base(x, y)
        {
            SetAttackLeftAnimation("Guard", 1, 1);
            SetAttackRightAnimation("Guard", 1, 1);
            
            // SetTexture also sets the origin, and Centre relies on it for the facing test below.
            SetTexture(animAttackLeft.GetCurrentFrame());
            hitbox = new Rectangle(49, 24, 42, 85);
            health = 1;

            isDangerous = true;
            strength = 25;
        }

        public override void Update(DungeonScreen state)
        {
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

            // The mirrored frame is used only when the player is strictly right of the guard's
            // centre; equal centres count as left.
            if (state.GetPlayer().Centre.X > Centre.X)
            {
                texture = animAttackRight.GetCurrentFrame();
            }
            else
            {
                texture = animAttackLeft.GetCurrentFrame();
            }
        }
    }
}
