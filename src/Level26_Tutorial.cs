/*
 * Tutorial for the level where candles first burn: two lines, with the hand at the first point of
 * type Bomb.
 */
using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// The level where candles first burn.
    /// </summary>
    public class Level26_Tutorial : BaseTutorial
    {
        protected override string[] Lines
        {
            get
            {
                return new string[]
                {
                    "Candles burn down with every move you make.",
                    "Join a candle into a line before it goes out, or you're lost in darkness."
                };
            }
        }

        protected override Transform Target
        {
            // FirstPoint returns null when no such point is on the board, and then no hand is
            // shown.
            get { return FirstPoint(Point.Type.Bomb); }
        }
    }
}
