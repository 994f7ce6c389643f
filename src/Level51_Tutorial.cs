/*
 * Tutorial for the level where spirits first wait to be freed: two lines, with the hand at a
 * StaticPoint.
 */
using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// The level where spirits first wait to be freed.
    /// </summary>
    public class Level51_Tutorial : BaseTutorial
    {
        protected override string[] Lines
        {
            get
            {
                return new string[]
                {
                    "Spirits are trapped on the corners of the cards.",
                    "Collect a starpoint on a spirit's corner to free it. Free them all!"
                };
            }
        }

        protected override Transform Target
        {
            // Any StaticPoint in the scene will do. With none, the target is null and BaseTutorial
            // shows no hand.
            get { return FindObjectOfType<StaticPoint>() != null ? FindObjectOfType<StaticPoint>().transform : null; }
        }
    }
}
