namespace Hexagon
{
    /// <summary>
    /// The Line events EventManager dispatches; each value maps to one C# event.
    /// </summary>
    public enum LineEventType
    {
        Line_Created,
        Line_Destroyed,
        Line_Collected
    }
}
