/*
 * Wraps an angle held in whole degrees from 0 to 359. It is built by implicit conversion from int
 * degrees or float radians, and read back as int degrees or as radians. Equality and hashing
 * compare the stored degrees.
 */
using Microsoft.Xna.Framework;

namespace Game;

public class Angle
{
    private int value;

    public float Radians => MathHelper.ToRadians(value);

    private Angle(int value)
    {
        this.value = value;
    }

    /// <summary>
    /// Wraps in repeated steps of 360: 370 becomes 10, -90 becomes 270 and 720 becomes 0.
    /// </summary>
    private static void Normalize(ref int value)
    {
        while (value >= 360)
            value -= 360;

        while (value < 0)
            value += 360;
    }

    public static implicit operator int(Angle n)
    {
        return n.value;
    }

    public static implicit operator Angle(int value)
    {
        Normalize(ref value);
        return new Angle(value);
    }

    public static implicit operator Angle(float radians)
    {
        // The cast truncates toward zero before wrapping, so -0.1 radians (about -5.7 degrees)
        // gives -5 and then 355.
        int degrees = (int)MathHelper.ToDegrees(radians);
        Normalize(ref degrees);
        return new Angle(degrees);
    }

    public static bool operator ==(Angle a, Angle b)
    {
        return a.value == b.value;
    }

    public static bool operator !=(Angle a, Angle b)
    {
        return !(a.value == b.value);
    }

    public override bool Equals(object obj)
    {
        return obj is Angle other && value == other.value;
    }

    public override int GetHashCode()
    {
        return value.GetHashCode();
    }
}
