/*
 * Tutorial for the level where the Pond of Spirits first appears: two lines, with the hand at the
 * tile that collects points.
 */
using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// The level where the Pond of Spirits first shows.
    /// </summary>
    public class Level76_Tutorial : BaseTutorial
    {
        protected override string[] Lines
        {
            get
            {
                return new string[]
                {
                    "This is the Pond of Spirits.",
                    "Turn it, and the starpoints you collect with that move flow into the pond. Fill it up!"
                };
            }
        }

        protected override Transform Target
        {
            get { return PondOfSpirits(); }
        }

        /// <summary>
        /// Returns the first tile whose data is of type PointCollecting. Tiles without data are
        /// skipped, and null means no hand is shown.
        /// </summary>
        private static Transform PondOfSpirits()
        {
            foreach (Tile tile in FindObjectsOfType<Tile>())
            {
                if (tile.TileData != null && tile.TileData.Type == Tile.Type.PointCollecting)
                {
                    return tile.transform;
                }
            }
            return null;
        }
    }
}
