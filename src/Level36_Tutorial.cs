namespace Hexagon
{
    public class Level36_Tutorial : BaseTutorial
    {
    }
}
