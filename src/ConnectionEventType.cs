namespace Hexagon
{
    /// <summary>
    /// The Connection events EventManager dispatches; each value maps to one C# event.
    /// </summary>
    public enum ConnectionEventType
    {
        Created,
        Destroyed
    }
}
