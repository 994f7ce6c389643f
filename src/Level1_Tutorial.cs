namespace Hexagon
{
    public class Level1_Tutorial : BaseTutorial
    {
    }
}
