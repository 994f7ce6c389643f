using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// A cell of the board. Its look and behaviour come from TileData, which Init builds it from;
    /// the points on its six corners turn with it.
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
        /// Tiles sit behind the spirits (-0.5), the lines (-2.5) and the points (-3).
        /// </summary>
        public static readonly float Z_POSITION = 0f;

        public BaseTile TileData { get; set; }

        /// <summary>
        /// In play mode the tile works on its own copy of the level's tile data, so what it keeps
        /// while playing never writes into the level asset.
        /// </summary>
        public void Init()
        {
            if (Application.isPlaying)
            {
                TileData = Instantiate(TileData);
            }

            TileData.Init(this);
        }

        public override void OnDestroy()
        {
            // Only copies are destroyed, so the level asset's data is left alone.
            if (Application.isPlaying && TileData != null && TileData.name.Contains("Clone"))
            {
                Destroy(TileData);
            }

            base.OnDestroy();
        }
    }
}
