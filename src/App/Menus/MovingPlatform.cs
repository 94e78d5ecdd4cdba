/*
 * Runs an elevator platform that carries the player up or down in steps of 128 pixels. Touching it
 * shows the Action prompt, and Update needs that prompt before it starts a trip. The signed field
 * moving holds the pixels left to travel. Each Update spends Speed of it until it reaches zero,
 * when the player settles and the off texture returns.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Game;

namespace App.Menus
{
    class MovingPlatform : Scenery
    {
        public const int Speed = 4;

        Texture2D off;
        Texture2D on;

        /// <summary>
        /// Pixels left to travel: positive rises, negative sinks, and zero means idle and ready for
        /// a new trip.
        /// </summary>
        int moving;

        public MovingPlatform(int x, int y, Texture2D offTexture, Texture2D onTexture)
            : base(x, y)
        {
            this.off = offTexture;
            this.on = onTexture;
            this.hitbox = new Rectangle(32, 88, 32, 64);
            this.texture = offTexture;

            position.Y -= 24;
        }

        public void CallDown(Level level, Player player)
        {
            Point emptySpace = TilePosition();

            int i = 0;
            while (level.HasNoGroundBelow(emptySpace))
            {
                i++;
                emptySpace.Y++;
            }

            // Nothing moves when the platform already stands on ground; two groundless tiles give
            // i = 2 and moving = -256, which takes 64 updates at Speed 4.
            if (i > 0)
            {
                moving = -128 * i;
                player.HaltElevator();
                texture = on;
            }
        }

        public override void Update(DungeonScreen screen)
        {            
            if (moving == 0 && Input.WasPressed(PlayerAction.Action) && screen.GetPlayer().GetPrompt() == Player.Prompt.Action && screen.GetPlayer().IsIdle())
            {
                if (screen.GetCurrentRoom().HasOpenAbove(screen.GetPlayer().TilePosition()))
                {
                    this.moving = 128;
                    screen.GetPlayer().BeginAscend();
                }
                else
                {
                    Point emptySpace = screen.GetPlayer().TilePosition();

                    // Counting starts at 1, so the ride descends at least one step even with
                    // ground directly below; one open tile gives -256.
                    int i = 1;
                    while (screen.GetCurrentRoom().HasNoGroundBelow(emptySpace))
                    {
                        i++;
                        emptySpace.Y++;
                    }

                    moving = -128 * i;
                    screen.GetPlayer().BeginDescend();
                }

                texture = on;
            }
            else if (moving > 0)
            {
                position.Y -= Speed;
                moving -= Speed;
                
                // Steps of 128 are multiples of Speed, so moving lands exactly on zero; the <=
                // check still ends the trip if it overshoots.
                if (moving <= 0)
                {
                    screen.GetPlayer().SettleOnGround();
                    moving = 0;
                    texture = off;
                }
            }
            else if (moving < 0)
            {
                position.Y += Speed;
                moving += Speed;

                if (moving >= 0)
                {
                    screen.GetPlayer().SettleOnGround();
                    moving = 0;
                    texture = off;
                }
            }
        }

        public override bool HandleCollision(DungeonScreen screen, Rectangle playerHitbox)
        {
            if (base.HandleCollision(screen, playerHitbox))
            {
                if (!screen.GetPlayer().IsCrouching())
                    screen.GetPlayer().ShowPrompt(Player.Prompt.Action);
                return true;
            }

            return false;
        }
    }
}
