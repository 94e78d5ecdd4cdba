/*
 * A ground enemy that walks back and forth and pauses in a turn pose before reversing. A pause
 * starts when it would enter a wall, step onto an unblocked tile or leave the 32..544 x range. One
 * hit kills it.
 */
using Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace App.Menus
{
    class Rat : Enemy
    {
        /// <summary>
        /// Drives the turn pause: it is started when the rat is stopped, and its callback Turn
        /// reverses the direction and resumes walking.
        /// </summary>
        IntervalTimer timerTurn;

        public Rat(int x, int y, bool right) : base(x, y)
        {
            SetWalkLeftAnimation("Rat", 2, 1);
            SetWalkRightAnimation("Rat", 2, 1);
            LoadTurnTexture("Rat");

            hitbox = new Rectangle(27, 88, 73, 28);
            isDangerous = true;
            health = 1;
            strength = 15;
            speed = 2;

            // Update only handles Turn and Walk, so leaving the default Idle would keep the rat
            // frozen.
            state = EnemyState.Walk;

            if (right)
            {
                direction = Facing.Right;
            }

            // A quarter of Program.FPS updates; Turn stops the timer, so each pause runs once.
            timerTurn = new IntervalTimer(Program.FPS / 4, Turn);
            timerTurn.Stop();
        }

        private void Turn()
        {
            direction = direction == Facing.Left ? Facing.Right : Facing.Left;
            state = EnemyState.Walk;
            timerTurn.Stop();
        }

        public override void Update(DungeonScreen state)
        {
            if (this.state == EnemyState.Death)
            {
                return;
            }
            else if (health <= 0)
            {
                texture = null;
                this.state = EnemyState.Death;
                isDangerous = false;
                invincible = false;
                return;
            }

            // Updated before the switch, so a pause that ends this frame lets the rat walk in the
            // same frame.
            timerTurn.Update();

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
                    //Not suitable blocks
                    else if (!state.GetCurrentRoom().IsBlocked(TilePosition()))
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
    }
}
