namespace Hexagon
{
    /// <summary>
    /// The Level events EventManager dispatches; each value maps to one C# event.
    /// </summary>
    public enum LevelEventType
    {
        None,
        Start_Loading_Level,
        Stop_Loading_Level,
        Start_Destroying_Level,
        Stop_Destroying_Level,
        Start_Creating_Level,
        Stop_Creating_Level,
        Start_Playing_Level,
        Stop_Playing_Level,
        No_More_Moves,
        Start_Removing_Lines,
        Stop_Removing_Lines,
        Level_Ended,
        Stop_Collecting_Points,
        Moves_Added,
        OnLevel_Retry
    }
}
