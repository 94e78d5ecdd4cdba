using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    public struct Placement
    {
        Angle transform;

        Vector2 position;

        public Angle GetTransform() => transform;

        private void SetTransform(Angle value) => transform = value;

        public Vector2 GetOffset() => position;

        private void SetOffset(Vector2 value) => position = value;

        public Placement(Angle effect, Vector2 position) : this()
        {
            SetTransform(effect);
            SetOffset(position);
        }

        public Placement(Angle effect) : this(effect, Vector2.Zero) { }
    }
}
