using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// Turns its tile while a finger drags around it, carrying the points on the tile's corners.
    /// On release the tile springs to the nearest multiple of 60 degrees; a turn that ends
    /// elsewhere than it began uses one move.
    /// </summary>
    public class TileRotation : BaseMonoBehaviour
    {
        public const float STEP = 60f;

        private static int _rotating;

        /// <summary>
        /// True while any tile is being turned or is springing into place.
        /// </summary>
        public static bool isRotating
        {
            get { return _rotating > 0; }
        }

        private const float DEFAULT_MAX_ANGLE = 360f;
        private const LeanTweenType DEFAULT_TWEEN_TYPE = LeanTweenType.easeOutBack;
        private const float DEFAULT_TWEEN_TIME = 0.25f;

        public float maxAngle = DEFAULT_MAX_ANGLE;
        public LeanTweenType tweenType = DEFAULT_TWEEN_TYPE;
        public float tweenTime = DEFAULT_TWEEN_TIME;

        private Tile _tile;
        private bool _turning;
        private bool _dragging;
        private float _angle;
        private float _fingerAngle;
        private Quaternion _startRotation;

        public override void Awake()
        {
            base.Awake();
            _tile = GetComponent<Tile>();
            EasyTouch.On_TouchStart += EasyTouch_On_TouchStart;
            EasyTouch.On_TouchDown += EasyTouch_On_TouchDown;
            EasyTouch.On_TouchUp += EasyTouch_On_TouchUp;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EasyTouch.On_TouchStart -= EasyTouch_On_TouchStart;
            EasyTouch.On_TouchDown -= EasyTouch_On_TouchDown;
            EasyTouch.On_TouchUp -= EasyTouch_On_TouchUp;

            if (_turning)
            {
                _rotating--;
            }
        }

        public void ResetDefaults()
        {
            maxAngle = DEFAULT_MAX_ANGLE;
            tweenType = DEFAULT_TWEEN_TYPE;
            tweenTime = DEFAULT_TWEEN_TIME;
        }

        private float FingerAngle(Gesture gesture)
        {
            Vector3 finger = gesture.GetTouchToWorldPoint(0);
            Vector3 center = transform.position;
            return Mathf.Atan2(finger.y - center.y, finger.x - center.x) * Mathf.Rad2Deg;
        }

        private void EasyTouch_On_TouchStart(Gesture gesture)
        {
            // One tile turns at a time, and not while a move is still being resolved.
            if (gesture.pickedObject != gameObject || isRotating || lineManager.isRemoving || !levelManager.isPlaying)
            {
                return;
            }

            _turning = true;
            _dragging = true;
            _rotating++;
            _angle = 0;
            _fingerAngle = FingerAngle(gesture);
            _startRotation = transform.localRotation;

            // The points on the corners are handed to the tile before it is said to turn, so
            // their own handlers already know their tile.
            Collider2D[] corners = Physics2D.OverlapCircleAll(transform.position, levelManager.grid.radius, LayerMask.GetMask("Points"));
            for (int i = 0; i < corners.Length; i++)
            {
                corners[i].GetComponent<Point>().SetTile(_tile);
            }

            eventManager.InvokeTileEvent(_tile, TileEventType.Start_Rotate);
        }

        private void EasyTouch_On_TouchDown(Gesture gesture)
        {
            if (!_dragging)
            {
                return;
            }

            float current = FingerAngle(gesture);
            float delta = Mathf.DeltaAngle(_fingerAngle, current);
            _fingerAngle = current;
            Turn(Mathf.Clamp(_angle + delta, -maxAngle, maxAngle) - _angle);
        }

        private void EasyTouch_On_TouchUp(Gesture gesture)
        {
            if (!_dragging)
            {
                return;
            }

            _dragging = false;

            // A turn past the limit cannot reach the next step and springs back to where it began.
            float target = Mathf.Round(_angle / STEP) * STEP;
            if (Mathf.Abs(target) > maxAngle)
            {
                target = 0;
            }

            LeanTween.value(gameObject, (float value) => Turn(value - _angle), _angle, target, tweenTime)
                .setEase(tweenType)
                .setOnComplete(() => Finish(target));
        }

        private void Turn(float delta)
        {
            if (delta == 0)
            {
                return;
            }

            _angle += delta;
            transform.Rotate(Vector3.forward, delta);
            eventManager.InvokeTileEvent(_tile, TileEventType.Update_Rotate, delta);
        }

        private void Finish(float target)
        {
            // The tile is set to the exact step, so the corners land on the grid's corners.
            transform.localRotation = _startRotation * Quaternion.Euler(0, 0, target);
            _turning = false;
            _rotating--;

            eventManager.InvokeTileEvent(_tile, TileEventType.Stop_Rotate, target);

            if (Mathf.RoundToInt(target) % 360 != 0)
            {
                eventManager.InvokeTileEvent(_tile, TileEventType.Move_Used);
            }
        }
    }
}
