namespace Hexagon
{
    public class Level51_Tutorial : BaseTutorial
    {
    }
}
