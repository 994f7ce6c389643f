namespace Hexagon
{
    public class SpecialPoint2_Tutorial : BaseTutorial
    {
    }
}
