namespace Hexagon
{
    public class Level26_Tutorial : BaseTutorial
    {
    }
}
