using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// A power card that is dragged onto a tile to clear the points around it.
    /// </summary>
    public class BasePowerCard : BaseMonoBehaviour
    {
    }
}
