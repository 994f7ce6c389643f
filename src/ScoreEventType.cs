namespace Hexagon
{
    /// <summary>
    /// The Score events EventManager dispatches; each value maps to one C# event.
    /// </summary>
    public enum ScoreEventType
    {
        Score_Added
    }
}
