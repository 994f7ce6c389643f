using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// The first shining star, made by a line of eight or more.
    /// </summary>
    public class SpecialPoint2_Tutorial : BaseTutorial
    {
        protected override string[] Lines
        {
            get
            {
                return new string[]
                {
                    "A line of eight or more made a shining star.",
                    "Collect it and it clears the starpoints on the three lines through its corner."
                };
            }
        }

        protected override Transform Target
        {
            get { return FirstPoint(Point.Type.Special2); }
        }
    }
}
