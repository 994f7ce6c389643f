using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// Base of the tutorials TutorialManager adds for a level or a special point. The chapter's
    /// guide comes in and speaks the tutorial's lines one after another: each move, or a tap on
    /// the guide, brings the next. The hand points at what the lines speak of. Guide and hand go
    /// when the tutorial is destroyed with the level.
    /// </summary>
    public class BaseTutorial : BaseMonoBehaviour
    {
        private GameObject _guide;
        private GameObject _hand;
        private int _line;

        /// <summary>
        /// What the guide says, in order.
        /// </summary>
        protected virtual string[] Lines
        {
            get { return new string[0]; }
        }

        /// <summary>
        /// What the hand points at, or null for no hand.
        /// </summary>
        protected virtual Transform Target
        {
            get { return null; }
        }

        public override void Start()
        {
            base.Start();

            _guide = Instantiate(levelManager.currentLevelConfig.GetChapter().ChapterGuide);
            // The guide stands at the top left of the board, in front of the points.
            Vector3 topLeft = Camera.main.ViewportToWorldPoint(new Vector3(0.25f, 0.8f));
            _guide.transform.position = new Vector3(topLeft.x, topLeft.y, -5f);

            Transform target = Target;
            if (target != null)
            {
                _hand = Instantiate(Resources.Load<GameObject>("Prefabs/UI/TutorialHand"));
                _hand.transform.position = new Vector3(target.position.x, target.position.y - 2f, -5f);
                LeanTween.moveY(_hand, target.position.y - 1f, 0.5f).setLoopPingPong();
            }

            eventManager.OnTile_MoveUsed += EventManager_OnTile_MoveUsed;
            EasyTouch.On_SimpleTap += EasyTouch_On_SimpleTap;
            Speak();
        }

        private void Speak()
        {
            Guide guide = _guide.GetComponent<Guide>();
            if (_line < Lines.Length)
            {
                guide.SpeechBalloonLeft.transform.localScale = Vector3.zero;
                guide.SpeakLeft(Lines[_line], Vector3.one);
            }
            else
            {
                // After the last line the guide falls silent and the hand goes.
                LeanTween.scale(guide.SpeechBalloonLeft, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInBack);
                if (_hand != null)
                {
                    Destroy(_hand);
                }
            }
        }

        private void EventManager_OnTile_MoveUsed(Tile tile, float amount)
        {
            _line++;
            Speak();
        }

        private void EasyTouch_On_SimpleTap(Gesture gesture)
        {
            if (gesture.pickedObject == _guide)
            {
                _line++;
                Speak();
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            eventManager.OnTile_MoveUsed -= EventManager_OnTile_MoveUsed;
            EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
            Destroy(_guide);
            Destroy(_hand);
        }

        /// <summary>
        /// The first point on the board of that kind, for the hand.
        /// </summary>
        protected static Transform FirstPoint(Point.Type type)
        {
            foreach (Point point in FindObjectsOfType<Point>())
            {
                if (point.pointData != null && point.pointData.Type == type)
                {
                    return point.transform;
                }
            }
            return null;
        }
    }
}
