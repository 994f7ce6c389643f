namespace Hexagon
{
    /// <summary>
    /// The Point events EventManager dispatches; each value maps to one C# event.
    /// </summary>
    public enum PointEventType
    {
        Point_Begin_Creating,
        Point_End_Creating,
        Point_Begin_Collecting,
        Point_End_Collecting,
        Point_Bomb_Exploded
    }
}
