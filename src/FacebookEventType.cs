namespace Hexagon
{
    /// <summary>
    /// The Facebook events EventManager dispatches; each value maps to one C# event.
    /// </summary>
    public enum FacebookEventType
    {
        LoggedIn,
        LoggedOut
    }
}
