namespace Hexagon
{
    /// <summary>
    /// The StaticPoint events EventManager dispatches; each value maps to one C# event.
    /// </summary>
    public enum StaticPointEventType
    {
        Point_Begin_Collecting,
        Point_End_Collecting
    }
}
