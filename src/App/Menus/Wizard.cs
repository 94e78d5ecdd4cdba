/*
 * A stationary enemy drawn with a single left-facing attack frame; one hit kills it, and it is
 * then hidden and inactive.
 */
using Game;
using Microsoft.Xna.Framework;

namespace App.Menus
{
    class Wizard : Enemy
    {
        public Wizard(int x, int y) : base(x, y)
        {
            SetAttackLeftAnimation("Wizard", 1, 1);

            SetTexture(animAttackLeft.GetCurrentFrame());
            hitbox = new Rectangle(26, 20, 83, 93);
            health = 1;

            isDangerous = true;
            strength = 25;
        }

        public override void Update(DungeonScreen state)
        {
            // Unlike the guard and snake, it never changes texture, so Update only handles dying.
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
        }
    }
}
