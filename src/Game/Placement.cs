/*
 * Holds a rotation and an origin for drawing a texture, as used by DrawTexture. Both setters are
 * private, so values are fixed by the constructors. The single-argument constructor sets the
 * origin to zero, so rotation happens about the top-left corner.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Game
{
    public struct Placement
    {
        Angle rotation;

        Vector2 origin;

        public Angle GetRotation() => rotation;

        private void SetRotation(Angle value) => rotation = value;

        public Vector2 GetOrigin() => origin;

        private void SetOrigin(Vector2 value) => origin = value;

        public Placement(Angle rotation, Vector2 origin) : this()
        {
            SetRotation(rotation);
            SetOrigin(origin);
        }

        public Placement(Angle rotation) : this(rotation, Vector2.Zero) { }
    }
}
