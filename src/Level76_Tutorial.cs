namespace Hexagon
{
    public class Level76_Tutorial : BaseTutorial
    {
    }
}
