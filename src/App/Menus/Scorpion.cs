/*
 * A four-hit enemy that patrols like the rat but attacks on contact. Update handles dying,
 * invincibility, walking and the turn pause. HandleCollision, when the scorpion overlaps the given
 * hitbox, turns it to face the player and starts an attack. Three timers chain the attack: first
 * the attack pose, then the walk frame while the scorpion is still dangerous, then it is harmless
 * again. Each phase lasts Program.FPS / 5 updates.
 */
using Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace App.Menus
{
    class Scorpion : Enemy
    {
        /// <summary>
        /// Each of these timers runs once per start, because its callback stops it: the turn pause,
        /// the attack pose, then the end of the danger window.
        /// </summary>
        IntervalTimer timerTurn;
        IntervalTimer timerAttack;
        IntervalTimer timerWait;

        public Scorpion(int x, int y, bool right) : base(x, y)
        {
            SetWalkLeftAnimation("Scorp", 2, 1);
            SetWalkRightAnimation("Scorp", 2, 1);
            SetAttackLeftAnimation("Scorp", 1, 1);
            SetAttackRightAnimation("Scorp", 1, 1);
            LoadTurnTexture("Scorp");
            LoadDeathTexture("Scorp");

            hitbox = new Rectangle(47, 81, 33, 30);
            // Four hits are needed, and Enemy's invincibility timer, advanced by base.Update,
            // spaces them out.
            health = 4;
            strength = 15;
            speed = 2;
            
            state = EnemyState.Walk;
            
            if (right)
            {
                direction = Facing.Right;
            }

            timerTurn = new IntervalTimer(Program.FPS / 5, Turn);
            timerTurn.Stop();

            timerAttack = new IntervalTimer(Program.FPS / 5, Attack);
            timerAttack.Stop();

            timerWait = new IntervalTimer(Program.FPS / 5, Wait);
            timerWait.Stop();
        }

        private void Turn()
        {
            direction = direction == Facing.Left ? Facing.Right : Facing.Left;
            state = EnemyState.Walk;
            timerTurn.Stop();
        }

        /// <summary>
        /// Ends the attack pose by showing the current walk frame, but the scorpion stays dangerous
        /// until Wait clears it one timer later.
        /// </summary>
        private void Attack()
        {
            texture = direction == Facing.Left ? animWalkLeft.GetCurrentFrame() : animWalkRight.GetCurrentFrame();

            timerAttack.Stop();
            timerWait.Start();
        }

        private void Wait()
        {
            isDangerous = false;
            timerWait.Stop();
        }

        public override void Update(DungeonScreen state)
        {
            if (this.state == EnemyState.Death)
            {
                return;
            }
            else if (health <= 0)
            {
                texture = textureDeath;
                this.state = EnemyState.Death;
                isDangerous = false;
                invincible = false;
                return;
            }

            // Needed here because the scorpion survives hits and must become visible and hittable
            // again.
            base.Update(state);

            timerTurn.Update();
            timerAttack.Update();
            timerWait.Update();

            // Attack and Idle have no case, so an attacking scorpion stands still with whatever
            // texture the timers set.
            switch (this.state)
            {
                case EnemyState.Turn:
                    texture = textureTurn;
                    break;
                case EnemyState.Walk:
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
                        this.state = EnemyState.Turn;
                        timerTurn.Start();
                    }
                    //Borders
                    else if (position.X < 32 || position.X > 544)
                    {
                        position = prevPos;
                        this.state = EnemyState.Turn;
                        timerTurn.Start();
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts a turn pause when the player is behind the scorpion; if the player is in front,
        /// the state is left unchanged.
        /// </summary>
        private void UpdateAttack(Player player)
        {
            if (player.Centre.X < Centre.X)
            {
                if (direction == Facing.Right)
                {
                    state = EnemyState.Turn;
                    timerTurn.Start();
                }
            }
            else
            {
                if (direction == Facing.Left)
                {
                    state = EnemyState.Turn;
                    timerTurn.Start();
                }
            }
        }

        /// <summary>
        /// Enemy.HandleCollision has already damaged the player, but only if isDangerous was true,
        /// so the contact that starts an attack does no damage itself.
        /// </summary>
        public override bool HandleCollision(DungeonScreen state, Rectangle hitbox)
        {
            if (base.HandleCollision(state, hitbox))
            {
                // A new attack starts only when the last one's danger window is over and no turn
                // is pending.
                if (!isDangerous && !timerTurn.IsRunning())
                {
                    UpdateAttack(state.GetPlayer());

                    // If no turn was started, the player is in front, so the attack can begin
                    // facing them.
                    if (!timerTurn.IsRunning())
                    {
                        this.state = EnemyState.Attack;
                        texture = direction == Facing.Left ? animAttackLeft.GetCurrentFrame() : animAttackRight.GetCurrentFrame();
                        timerAttack.Start();
                        isDangerous = true;
                    }
                }

                return true;
            }
            else
            {
                // Without overlap, a finished attack ends: the scorpion turns toward the player if
                // they are behind it, and otherwise walks on.
                if (!isDangerous && this.state == EnemyState.Attack)
                {
                    UpdateAttack(state.GetPlayer());

                    if (this.state == EnemyState.Attack)
                    {
                        this.state = EnemyState.Walk;
                    }
                }
            }

            return false;
        }
    }
}
