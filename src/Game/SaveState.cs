/*
 * Snapshot of a save point holding the player position, health and room. The values are set once
 * in the constructor and exposed only through getters, since every setter is private.
 */
using Microsoft.Xna.Framework;

namespace Game
{
    internal class SaveState
    {
        public SaveState(Point position, Percentage health, Point room)
        {
            SetPosition(position);
            SetHealth(health);
            SetRoom(room);
        }

        public Point Position()
        {
            return position;
        }
        private void SetPosition(Point value)
        {
            position = value;
        }
        public Percentage Health()
        {
            return health;
        }
        private void SetHealth(Percentage value)
        {
            health = value;
        }
        public Point Room()
        {
            return room;
        }
        private void SetRoom(Point value)
        {
            room = value;
        }


        /// <summary>
        /// Point is a struct, so position and room are held as copies.
        /// </summary>
        private Point position;
        private Percentage health;
        private Point room;
    }
}
