/*
 * Maps the horizontal position of a draggable object between two marker objects to a value from 0
 * to 1, and lets touch drags move it. A touch that starts on the drag object sets isDragging and
 * subscribes the touch-down and touch-up handlers. Each touch-down moves the drag object by the
 * finger's x change since the previous event, clamps it between min and max, and raises OnChange
 * with the new value. Touch-up removes both handlers and clears isDragging, and OnDestroy removes
 * all three subscriptions.
 */
using UnityEngine;
using UnityEngine.Events;
using HedgehogTeam.EasyTouch;

namespace Hexagon {
    public class CustomSlider : MonoBehaviour {

        /// <summary>
        /// Concrete subclass of UnityEvent&lt;float&gt;, so the float-carrying event can be
        /// declared and created as a field.
        /// </summary>
        public class OnChangeEvent : UnityEvent<float> { }

        public GameObject min, max, drag;
        /// <summary>
        /// Reads and writes world x positions only; for example, with min at x 0, max at x 4 and
        /// drag at x 1 the getter returns 1 / 4 = 0.25.
        /// </summary>
        public float currentValue {
            get {
                float fDistance  = (max.transform.position.x - min.transform.position.x);
                float currentPos = (drag.transform.position.x - min.transform.position.x);

                return currentPos / fDistance;
            }
            set {
                // The setter rejects values outside 0 to 1 and leaves drag where it is; for 0.25
                // with the span above, x = 4 - 4 * 0.75 = 1.
                if (value <= 1 && value >= 0) {
                    float fDistance = (max.transform.position.x - min.transform.position.x);
                    drag.transform.position = new Vector3((max.transform.position.x - (fDistance * (1 - value))), drag.transform.position.y, drag.transform.position.z);
                }
                else {
                    Debug.LogError("Cannot set a value greater than 1 or smaller than 0");
                }
            }
        }

        public OnChangeEvent OnChange = new OnChangeEvent();
        
        public bool isDragging       { get; private set; }

        /// <summary>
        /// Last world point seen, so each touch-down moves drag only by the change since the
        /// previous event, not by the change since the touch started.
        /// </summary>
        private Vector3 touchPosition;

        void Awake() { EasyTouch.On_TouchStart += EasyTouch_On_TouchStart; }
        void EasyTouch_On_TouchUp(Gesture gesture) {
            // Stops the per-frame drag handling; the handlers are added again only when a new
            // touch starts on drag.
            EasyTouch.On_TouchDown -= EasyTouch_On_TouchDown;
            EasyTouch.On_TouchUp -= EasyTouch_On_TouchUp;
            isDragging = false;
        }
        void EasyTouch_On_TouchDown(Gesture gesture) {
            Vector3 worldPosition = gesture.GetTouchToWorldPoint(0);

            float deltaPos = worldPosition.x - touchPosition.x;

            drag.transform.position += new Vector3(deltaPos, 0, 0);

            touchPosition = worldPosition;

            // Clamps so the value reported below stays within 0 to 1.
            if (drag.transform.position.x < min.transform.position.x) {
                drag.transform.position = new Vector3(min.transform.position.x, drag.transform.position.y, drag.transform.position.z);
            }

            if (drag.transform.position.x > max.transform.position.x) {
                drag.transform.position = new Vector3(max.transform.position.x, drag.transform.position.y, drag.transform.position.z);
            }

            Debug.Log(currentValue);

            if (OnChange != null)
                OnChange.Invoke(currentValue);
        }
        void EasyTouch_On_TouchStart(Gesture gesture) {
            if (gesture.pickedObject == drag) {
                isDragging = true;
                EasyTouch.On_TouchDown += EasyTouch_On_TouchDown;
                EasyTouch.On_TouchUp += EasyTouch_On_TouchUp;
                // Seeds the reference point so the first delta is measured from where the touch
                // began.
                touchPosition = gesture.GetTouchToWorldPoint(0);
            }
        }
        void Update() {
        }
        void OnDestroy() {
            // Removing a handler that is not subscribed does nothing in C#, so this is fine
            // whether or not a drag is in progress.
            EasyTouch.On_TouchStart -= EasyTouch_On_TouchStart;
            EasyTouch.On_TouchDown -= EasyTouch_On_TouchDown;
            EasyTouch.On_TouchUp -= EasyTouch_On_TouchUp;
        }

    }
}
