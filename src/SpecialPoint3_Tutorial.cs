/*
 * Supplies the base tutorial with two lines about the arrow star, and with a target found through
 * FirstPoint for Point.Type.Special3.
 */
using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// The first arrow star, made by a line of six.
    /// </summary>
    public class SpecialPoint3_Tutorial : BaseTutorial
    {
        protected override string[] Lines
        {
            get
            {
                // Each read of Lines builds a new array.
                return new string[]
                {
                    "A line of six made an arrow star. Its arrow turns with its card.",
                    "Collect it and it clears the starpoints along its arrow, both ways."
                };
            }
        }

        protected override Transform Target
        {
            get { return FirstPoint(Point.Type.Special3); }
        }
    }
}
