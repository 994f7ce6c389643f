using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// The first level: turning cards, joining four points of one colour, the target score.
    /// </summary>
    public class Level1_Tutorial : BaseTutorial
    {
        protected override string[] Lines
        {
            get
            {
                return new string[]
                {
                    "Turn the cards to join four or more starpoints of one colour.",
                    "A line of four or more is collected, and its starpoints count for your score.",
                    "Reach the target score before your moves run out, starchild."
                };
            }
        }
    }
}
