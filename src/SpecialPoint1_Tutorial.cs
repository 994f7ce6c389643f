namespace Hexagon
{
    public class SpecialPoint1_Tutorial : BaseTutorial
    {
    }
}
