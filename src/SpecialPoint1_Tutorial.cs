using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// The first lightning star, made by a line of seven.
    /// </summary>
    public class SpecialPoint1_Tutorial : BaseTutorial
    {
        protected override string[] Lines
        {
            get
            {
                return new string[]
                {
                    "A line of seven made a lightning star.",
                    "Collect it and every starpoint of its colour goes with it."
                };
            }
        }

        protected override Transform Target
        {
            get { return FirstPoint(Point.Type.Special1); }
        }
    }
}
