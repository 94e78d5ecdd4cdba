using Microsoft.Xna.Framework;

namespace Game
{
    internal class MapCell
    {
        public MapCell(Point location, Percentage progress, Point target)
        {
            SetLocation(location);
            SetProgress(progress);
            SetTarget(target);
        }

        public Point Location()
        {
            return location;
        }
        private void SetLocation(Point value)
        {
            location = value;
        }
        public Percentage Progress()
        {
            return progress;
        }
        private void SetProgress(Percentage value)
        {
            progress = value;
        }
        public Point Target()
        {
            return target;
        }
        private void SetTarget(Point value)
        {
            target = value;
        }


        private Point location;
        private Percentage progress;
        private Point target;
    }
}
