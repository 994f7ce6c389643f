/*
 * Tutorial for the level where the power card first appears: the guide speaks two lines and the
 * hand points at the card.
 */
using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// The level where the power card first shows.
    /// </summary>
    public class Level15_Tutorial : BaseTutorial
    {
        protected override string[] Lines
        {
            get
            {
                return new string[]
                {
                    "This power card clears every starpoint around a card.",
                    "Drag it onto a card when you are stuck. The shop has more of them."
                };
            }
        }

        protected override Transform Target
        {
            // With no BasePowerCard in the scene the target is null, and BaseTutorial shows no
            // hand.
            get { return FindObjectOfType<BasePowerCard>() != null ? FindObjectOfType<BasePowerCard>().transform : null; }
        }
    }
}
