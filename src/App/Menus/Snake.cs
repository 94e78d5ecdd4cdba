/*
 * A stationary enemy killed by one hit that faces the player by picking its left or right attack
 * frame; its hitbox is lower and shorter than the guard's.
 */
using Game;
using Microsoft.Xna.Framework;


namespace App.Menus
{
    class Snake : Enemy
    {
        public Snake(int x, int y) : base(x, y)
        {
            SetAttackLeftAnimation("Snake", 1, 1);
            SetAttackRightAnimation("Snake", 1, 1);

            SetTexture(animAttackLeft.GetCurrentFrame());
            hitbox = new Rectangle(44, 55, 43, 60);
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
                // Clearing the texture hides the snake, since Enemy.Draw skips null textures.
                texture = null;
                return;
            }

            // Equal centres fall through to the left frame.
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
