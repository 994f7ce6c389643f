namespace Hexagon
{
    /// <summary>
    /// The Tile events EventManager dispatches; each value maps to one C# event.
    /// </summary>
    public enum TileEventType
    {
        Start_Rotate,
        Update_Rotate,
        Stop_Rotate,
        Move_Used
    }
}
