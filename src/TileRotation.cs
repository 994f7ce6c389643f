using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// Turns its tile when it is dragged.
    /// </summary>
    public class TileRotation : BaseMonoBehaviour
    {
        private static int _rotating;

        public static bool isRotating
        {
            get { return _rotating > 0; }
        }

        public float maxAngle = 360f;
        public LeanTweenType tweenType = LeanTweenType.easeOutBack;
        public float tweenTime = 0.3f;

        public void ResetDefaults()
        {
            maxAngle = 360f;
            tweenType = LeanTweenType.easeOutBack;
            tweenTime = 0.3f;
        }
    }
}
