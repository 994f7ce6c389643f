namespace Hexagon
{
    /// <summary>
    /// The Device events EventManager dispatches; each value maps to one C# event.
    /// </summary>
    public enum DeviceEventType
    {
        Orientation_Change
    }
}
