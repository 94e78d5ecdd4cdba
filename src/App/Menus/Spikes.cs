/*
 * A floor hazard whose damage depends on how the player meets it: full strength when airborne, 25
 * when running, and none otherwise.
 */
using Game;
using Microsoft.Xna.Framework;


namespace App.Menus
{
    class Spikes : Enemy
    {
        public Spikes(int x, int y, int frame) : base(x, y)
        {
            LoadIdleAnimation("Spike", 4, frame);
            // The hitbox covers only the bottom 32 pixels of the chosen frame.
            hitbox = new Rectangle(18, texture.Height - 32, 72, 32);
            isDangerous = true;
            strength = 100;
        }

        public override bool HandleCollision(DungeonScreen state, Rectangle hitbox)
        {
            if (state.GetPlayer().IsAirborne())
            {
                strength = 100;
            }
            else if (state.GetPlayer().IsRunning())
            {
                strength = 25;
            }
            else
            {
                strength = 0;
            }

            // At zero strength base.HandleCollision is never called, so an overlap is reported as
            // no collision.
            if (strength > 0 && base.HandleCollision(state, hitbox))
            {
                return true;
            }

            return false;
        }
    }
}
