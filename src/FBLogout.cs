/*
 * Logs the player out of Facebook when this object is tapped: it listens for the global simple-tap
 * event from Start onwards, ignores taps on any other object, and stops listening in OnDestroy.
 */
using Hexagon;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;

namespace Hexagon{
    public class FBLogout : BaseMonoBehaviour
    {

        public override void Start()
        {
            base.Start();

            EasyTouch.On_SimpleTap += EasyTouch_On_SimpleTap;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
        }

        void EasyTouch_On_SimpleTap(Gesture gesture) {
            if (gesture.pickedObject == this.gameObject) {
                MonoSingleton<FacebookManager>.Instance.FBLogout();
                Debug.Log("Logout facebook");
            }
        }
    }
}
