namespace Hexagon
{
    public class SpecialPoint3_Tutorial : BaseTutorial
    {
    }
}
