namespace Hexagon
{
    /// <summary>
    /// The screen edge or corner ViewportAlign pins an object to; NONE leaves it unaligned.
    /// </summary>
    public enum AlignPosition
    {
        NONE,
        TOP,
        TOP_LEFT,
        TOP_RIGHT,
        BOTTOM,
        BOTTOM_LEFT,
        BOTTOM_RIGHT,
        LEFT,
        RIGHT
    }
}
