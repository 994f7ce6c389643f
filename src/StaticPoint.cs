/*
 * Spirit objective placed on the board; it counts as met once a collected Point lands on the same
 * grid vertex. Init registers it with the current level, takes a pooled skin, lays out its spirit
 * and ghost sprites, and subscribes to the point-collecting event. A matching point makes it
 * unsubscribe and start a coroutine. That coroutine raises the begin event, plays the free-spirit
 * sound and runs the collect animation, then drops the skin and raises the end event.
 */
using System.Collections;
using UnityEngine;

namespace Hexagon
{
    [ExecuteInEditMode]
    public class StaticPoint : BaseMonoBehaviour, IObjective
    {
        [System.Flags]
        public enum Type
        {
            None = 0,

            Default = 1 << 0
        }

        public static readonly float Z_POSITION = -0.5f;

        private Type _type;
        private GameObject _skin;
        /// <summary>
        /// Set only by a matching point and reset by Init; isMet reports it.
        /// </summary>
        private bool _collected = false;

        private SpriteRenderer _spirit;
        public SpriteRenderer spirit
        {
            get { return _spirit; }
        }

        private SpriteRenderer _ghost;
        public SpriteRenderer ghost
        {
            get { return _ghost; }
        }

        public override void Start()
        {
            base.Start();
        }

        public void Init()
        {
            // Init is play-mode only because the class also runs in edit mode, where this method
            // does nothing.
            if(Application.isPlaying)
            {
                levelManager.currentLevel.RegisterObjective(this);

                _collected = false;

                transform.localScale = Vector3.one;
                _skin = ObjectPoolManager.Instance.GetPooledGameObject("Prefabs/StaticPoints/Default");
                _skin.SetActive(true);
                _skin.transform.localScale = Vector3.one;
                _skin.transform.SetParent(transform, false);
                _skin.transform.localPosition = Vector3.zero;
                _spirit = _skin.transform.Find("Spirit").GetComponent<SpriteRenderer>();
                _ghost = _skin.transform.Find("Ghost").GetComponent<SpriteRenderer>();

                _spirit.transform.localScale = Vector3.one;
                // The ghost is laid out 1.5 times larger and 0.75 units below the spirit, and its
                // alpha of 0 makes it start invisible.
                _ghost.transform.localScale = Vector3.one * 1.5f;
                
                _spirit.transform.localPosition = Vector3.zero;
                _ghost.transform.localPosition = new Vector3(0, -0.75f, 0);
                
                _ghost.color = new Color(1, 1, 1, 0);
                eventManager.OnPoint_Begin_Collecting += EventManager_OnPoint_Begin_Collecting;
            }
        }

        void EventManager_OnPoint_Begin_Collecting(Point point)
        {
            // Points collected while the level is still being built are ignored.
            if(levelManager.isCreatingLevel) return;
            
            /*
             * Collect the real Point
             */
            if(!_collected)
            {
                // Both positions are snapped to their nearest vertex, with the point first moved
                // onto this object's z, so only a point collected on this exact cell counts.
                if(levelManager.NearestVertexW(new Vector3(point.transform.position.x, point.transform.position.y, transform.position.z)) == levelManager.NearestVertexW(transform.position))
                {
                    _collected = true;
                    // Together with the flag, this makes collection happen only once.
                    eventManager.OnPoint_Begin_Collecting -= EventManager_OnPoint_Begin_Collecting;
                    this.StartCoroutine(CollectSelf());
                }
            }
        }

        IEnumerator CollectSelf()
        {
            yield return new WaitForSeconds(0.5f);
            eventManager.InvokeStaticPointEvent(this, StaticPointEventType.Point_Begin_Collecting);
            AudioManager.Instance.PlaySFX(AudioManager.Instance.FreeSpirit, 0f);
            yield return new DefaultStaticPointCollectAnimation(this, 0);

            // The end event is raised after the skin is gone, so listeners see the spirit already
            // removed.
            DisableSkin();
            eventManager.InvokeStaticPointEvent(this, StaticPointEventType.Point_End_Collecting);
        }

        public void DisableSkin()
        {
            eventManager.OnPoint_Begin_Collecting -= EventManager_OnPoint_Begin_Collecting;
            _skin.transform.SetParent(null);
            _skin.SetActive(false);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Found by search rather than through the inherited manager, and skipped when no
            // EventManager is left in the scene.
            EventManager em = FindObjectOfType<EventManager>();
            if(em != null)
            {
                em.OnPoint_Begin_Collecting -= EventManager_OnPoint_Begin_Collecting;
            }
        }

        public void SetType (Type type)
        {
            _type = type;
            switch (_type)
            {
                case StaticPoint.Type.Default:
                
                break;
            }
        }

        public bool isMet()
        {
            return _collected;
        }

        public string getDescription()
        {
            return "Free all the spirits";
        }

        public string getFailedMessage()
        {
            return "You failed to free the spirits";
        }
        
        public string getSuccessMessage()
        {
            return "Well done! You cleared all the spirits!";
        }
    }
}
