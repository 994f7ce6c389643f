// EasyTouch stand-in (working replacement, written from the game's calls): a hidden MonoBehaviour
// reads the touch screen device each frame and raises On_TouchStart, On_TouchDown (each frame held),
// On_TouchUp, On_SimpleTap (a short touch that did not move), and On_SwipeStart/On_Swipe/On_SwipeEnd
// for a finger that moves after landing on no object (one that lands on an object drags it, and
// the game listens to no drag events).
// pickedObject is the object of the enabled 2D collider under the finger nearest the camera, so an
// overlay blocks what lies under it. SetEnabled(false) stops the events.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
    public class Gesture
    {
        public int fingerIndex;
        public Vector2 position;
        public Vector2 swipeVector;
        public GameObject pickedObject;

        public Vector3 GetTouchToWorldPoint(float z)
        {
            Camera cam = Camera.main;
            return cam ? cam.ScreenToWorldPoint(new Vector3(position.x, position.y, z)) : new Vector3(position.x, position.y, z);
        }
    }

    [DefaultExecutionOrder(-1000)]
    public class EasyTouch : MonoBehaviour
    {
        public delegate void TouchStartHandler(Gesture gesture);
        public delegate void TouchDownHandler(Gesture gesture);
        public delegate void TouchUpHandler(Gesture gesture);
        public delegate void SimpleTapHandler(Gesture gesture);
        public delegate void SwipeStartHandler(Gesture gesture);
        public delegate void SwipeHandler(Gesture gesture);
        public delegate void SwipeEndHandler(Gesture gesture);

        /// <summary>Screen pixels a finger moves before a touch counts as a swipe.</summary>
        public const float SwipeThreshold = 12f;

        /// <summary>The longest touch that still counts as a simple tap, in seconds.</summary>
        public const float TapTime = 1f;

        private static EasyTouch _instance;
        private static bool _enabled = true;
        private static TouchStartHandler _touchStart;
        private static TouchDownHandler _touchDown;
        private static TouchUpHandler _touchUp;
        private static SimpleTapHandler _simpleTap;
        private static SwipeStartHandler _swipeStart;
        private static SwipeHandler _swipe;
        private static SwipeEndHandler _swipeEnd;

        private bool _wasDown;
        private bool _swiping;
        private bool _moved;
        private bool _onObject;
        private Vector2 _start;
        private Vector2 _last;
        private float _startTime;

        private static void Ensure()
        {
            if (!_instance) _instance = new GameObject("~EasyTouch").AddComponent<EasyTouch>();
        }

        public static event TouchStartHandler On_TouchStart { add { Ensure(); _touchStart += value; } remove { _touchStart -= value; } }
        public static event TouchDownHandler On_TouchDown { add { Ensure(); _touchDown += value; } remove { _touchDown -= value; } }
        public static event TouchUpHandler On_TouchUp { add { Ensure(); _touchUp += value; } remove { _touchUp -= value; } }
        public static event SimpleTapHandler On_SimpleTap { add { Ensure(); _simpleTap += value; } remove { _simpleTap -= value; } }
        public static event SwipeStartHandler On_SwipeStart { add { Ensure(); _swipeStart += value; } remove { _swipeStart -= value; } }
        public static event SwipeHandler On_Swipe { add { Ensure(); _swipe += value; } remove { _swipe -= value; } }
        public static event SwipeEndHandler On_SwipeEnd { add { Ensure(); _swipeEnd += value; } remove { _swipeEnd -= value; } }

        public static void SetEnabled(bool enable)
        {
            _enabled = enable;
        }

        /// <summary>Drops every handler, as a new scene starts with none.</summary>
        internal static void ResetAll()
        {
            _touchStart = null;
            _touchDown = null;
            _touchUp = null;
            _simpleTap = null;
            _swipeStart = null;
            _swipe = null;
            _swipeEnd = null;
            _enabled = true;
            TouchScreen.Reset();
        }

        static EasyTouch()
        {
            EngineLoop.OnReset += ResetAll;
        }

        private Gesture Make(Vector2 pos)
        {
            return new Gesture
            {
                position = pos,
                swipeVector = pos - _start,
                pickedObject = Physics2D.PickAt(pos)
            };
        }

        private void Update()
        {
            bool down = TouchScreen.isDown;
            Vector2 pos = TouchScreen.position;
            if (!_enabled)
            {
                _wasDown = down;
                _swiping = false;
                _last = pos;
                return;
            }
            if (down && !_wasDown)
            {
                _start = _last = pos;
                _startTime = Time.time;
                _swiping = false;
                _moved = false;
                Gesture start = Make(pos);
                _onObject = start.pickedObject != null;
                _touchStart?.Invoke(start);
            }
            else if (down)
            {
                _touchDown?.Invoke(Make(pos));
                if (!_moved && (pos - _start).magnitude > SwipeThreshold)
                {
                    _moved = true;
                    _swiping = !_onObject;
                    if (_swiping) _swipeStart?.Invoke(Make(pos));
                }
                if (_swiping && pos != _last) _swipe?.Invoke(Make(pos));
            }
            else if (_wasDown)
            {
                Gesture g = Make(pos);
                if (_swiping) _swipeEnd?.Invoke(g);
                _touchUp?.Invoke(g);
                if (!_moved && Time.time - _startTime <= TapTime) _simpleTap?.Invoke(Make(pos));
                _swiping = false;
                _moved = false;
            }
            _wasDown = down;
            _last = pos;
        }
    }
}
