/*
 * A collectible item drawn with the Key texture and a thin hitbox.
 */
using Game;
using Microsoft.Xna.Framework;

namespace App.Menus
{
    class Key : Pickup
    {
        public Key(int x, int y) : base(x, y, "Key", "Key")
        {
            hitbox = new Rectangle(23, 94, 30, 13);
        }
    }
}
