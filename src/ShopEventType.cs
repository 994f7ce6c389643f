namespace Hexagon
{
    /// <summary>
    /// The Shop events EventManager dispatches; each value maps to one C# event.
    /// </summary>
    public enum ShopEventType
    {
        Shop_Opened,
        Shop_Closed
    }
}
