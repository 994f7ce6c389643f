using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// A cell of the board. Its look and behaviour come from TileData, which Init builds it from.
    /// </summary>
    public class Tile : BaseMonoBehaviour
    {
        public enum Type
        {
            Default,
            Locked,
            PointCollecting
        }

        /// <summary>
        /// Tiles sit behind the lines (-2.5), the points (-3) and the spirits (-0.5).
        /// </summary>
        public static readonly float Z_POSITION = 0f;

        public BaseTile TileData { get; set; }

        public void Init()
        {
            TileData.Init(this);
        }
    }
}
