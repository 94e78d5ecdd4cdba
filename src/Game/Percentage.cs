/*
 * Holds a whole-number percentage, clamped to 0 through 100 when converted from an int.
 */
using System;

namespace Game;

class Percentage
{
    private int value;
    private Percentage(int value)
    {
        this.value = value;
    }

    public override string ToString()
    {
        // Pads to three digits: 5 shows "005%", 150 is clamped and shows "100%", and -3 shows
        // "000%".
        return value.ToString("000") + "%";
    }

    public static implicit operator int(Percentage n)
    {
        return n.value;
    }

    public static implicit operator Percentage(int value)
    {
        return new Percentage(Math.Min(Math.Max(value, 0), 100));
    }
}
