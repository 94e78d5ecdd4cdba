/*
 * A collectible item shown with the Disc texture and its own pickup hitbox.
 */
using Game;
using Microsoft.Xna.Framework;

namespace App.Menus
{
    class Disc : Pickup
    {
        public Disc(int x, int y) : base(x, y, "Disc", "Disc")
        {
            hitbox = new Rectangle(52, 80, 28, 29);
        }
    }
}
