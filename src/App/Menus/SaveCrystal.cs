/*
 * A pickup that saves the game when collected; Collect marks it collected first, so IsCollected is
 * already true when SaveGame runs.
 */
using Microsoft.Xna.Framework;

namespace App.Menus
{
    class SaveCrystal : Game.Pickup
    {
        public SaveCrystal(int x, int y) : base(x, y, "Crystal", "Save crystal - the game has been saved")
        {
            hitbox = new Rectangle(23, 66, 30, 45);
        }

        public override void Collect(DungeonScreen state)
        {
            base.Collect(state);
            state.SaveGame();
        }
    }
}
