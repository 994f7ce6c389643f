namespace Hexagon
{
    /// <summary>
    /// Sells power cards for gems.
    /// </summary>
    public class BuyPowercardScreen : BaseScreen
    {
    }
}
