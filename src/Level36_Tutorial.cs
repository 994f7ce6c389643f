/*
 * Tutorial for the level where glue first holds a card: two lines, with the hand at the first
 * point of type Glue.
 */
using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// The level where glue first holds a card.
    /// </summary>
    public class Level36_Tutorial : BaseTutorial
    {
        protected override string[] Lines
        {
            get
            {
                return new string[]
                {
                    "Glue holds a card in its place: it will only wobble.",
                    "Collect the glued starpoint to set the card free."
                };
            }
        }

        protected override Transform Target
        {
            // FirstPoint returns null when no Glue point is on the board, and then no hand is
            // shown.
            get { return FirstPoint(Point.Type.Glue); }
        }
    }
}
