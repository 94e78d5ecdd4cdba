/*
 * A pickup that is marked collected when taken and then heals the player by 25.
 */
using Game;
using Microsoft.Xna.Framework;

namespace App.Menus
{
    class Medipak : Pickup
    {
        public Medipak(int x, int y) : base(x, y, "Medipak", "Small medipak")
        {
            hitbox = new Rectangle(20, 94, 36, 17);
        }

        public override void Collect(DungeonScreen state)
        {
            base.Collect(state);
            state.GetPlayer().Heal(25);
        }
    }
}
