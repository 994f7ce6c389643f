using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// Base of every popup screen. Screens are opened by activating their object and closed through
    /// Close, which also takes away the loader overlay that was shown while the screen opened.
    /// </summary>
    public class BaseScreen : BaseMonoBehaviour
    {
        public virtual void OnEnable()
        {
        }

        /// <summary>
        /// Hides the screen. It takes a gesture so it can be a button's click handler; null is
        /// allowed.
        /// </summary>
        public void Close(Gesture gesture)
        {
            GROWManager.Instance.HideLoader();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Sizes the screen to the camera relative to an orthographic size of 10, as the level start
        /// screen does.
        /// </summary>
        public void SetScale()
        {
            float factor = Camera.main.orthographicSize / 10f;
            transform.localScale = Vector3.one * factor;
        }
    }
}
