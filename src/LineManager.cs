using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// Finds the lines of touching points and removes the ones long enough to collect.
    /// </summary>
    public class LineManager : MonoSingleton<LineManager>
    {
        public Tile activeTile { get; private set; }

        public bool isRemoving { get; private set; }

        public void Init()
        {
        }

        public void FindAndRemoveConnected()
        {
        }

        public bool canPointsConnect(Point p1, Point p2)
        {
            return false;
        }
    }
}
