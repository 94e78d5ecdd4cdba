/*
 * A collectible item drawn with the Gem texture and named Diamond.
 */
using Game;
using Microsoft.Xna.Framework;

namespace App.Menus
{
    class Gem : Pickup
    {
        public Gem(int x, int y) : base(x, y, "Gem", "Diamond")
        {
            hitbox = new Rectangle(56, 79, 31, 31);
        }
    }
}
