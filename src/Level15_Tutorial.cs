namespace Hexagon
{
    public class Level15_Tutorial : BaseTutorial
    {
    }
}
