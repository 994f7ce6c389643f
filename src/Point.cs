/*
 * A board point that owns a pooled BasePoint, which supplies its type-specific look and
 * animations. Its cycle is Init, then MarkForCollection, then Collect. Collect's coroutine yields
 * the data's collect animation and then waits for the level's stop-collecting event. After that,
 * CreateSelf swaps in the pre-picked next data and plays its create animation. While on a tile the
 * point is parented to that tile and uses rotate events to stay upright, returning to its saved
 * parent when rotation stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Hexagon
{
    [SelectionBase]
    public class Point : BaseMonoBehaviour
    {
        /// <summary>
        /// Depth reapplied after each reparent, so the point keeps the same world z.
        /// </summary>
        public static readonly float Z_POSITION = -3;

        /// <summary>
        /// Values are single bits so categories can combine, e.g. Category1 | Category3 = 5.
        /// </summary>
        [Flags]
        public enum Category
        {
            Category1 = 1,
            Category2 = 2,
            Category3 = 4,
            Category4 = 8,
            Category5 = 16,
        }

        [Flags]
        public enum Type
        {
            Default = 1,
            Glue = 2,
            Bomb = 4,
            Special1 = 8,
            Special2 = 16,
            Special3 = 32
        }

        [NonSerialized]
        private Line _line = null;

        [NonSerialized]
        private Transform _parentTransform;

        public BasePoint pointData;

        [NonSerialized]
        private Tile _tile;

        [NonSerialized]
        private bool _willBeCollected;

        [NonSerialized]
        private bool _markedForCollection;

        [NonSerialized]
        private BasePoint _nextPoint;

        /// <summary>
        /// Dropping the line also drops willBeCollected, so the flag cannot outlive the line.
        /// </summary>
        public Line line
        {
            get { return _line; }
            set
            {
                _line = value;

                if (_line == null)
                {
                    willBeCollected = false;
                }
            }
        }

        public Tile tile
        {
            get { return _tile; }
        }

        /// <summary>
        /// The data is notified only on a real change, so setting the same value twice makes one
        /// call.
        /// </summary>
        public bool willBeCollected
        {
            get { return _willBeCollected; }
            set
            {
                if (value != _willBeCollected)
                {
                    _willBeCollected = value;

                    if (pointData != null)
                    {
                        pointData.WillBeCollectedChanged();
                    }
                }
            }
        }

        public bool markedForCollection
        {
            get { return _markedForCollection; }
        }

        public BasePoint nextPoint
        {
            get { return _nextPoint; }
        }

        public override void Awake()
        {
            base.Awake();
        }

        public override void Start()
        {
        }

        public void Init()
        {
            if (Application.isPlaying)
            {
                try
                {
                    // Handlers are removed first so that a repeated Init leaves no earlier
                    // subscription behind.
                    eventManager.OnTile_StartRotate -= EventManager_OnTile_StartRotate;
                    eventManager.OnTile_UpdateRotate -= EventManager_OnTile_UpdateRotate;
                    eventManager.OnTile_StopRotate -= EventManager_OnTile_StopRotate;
                }
                catch (Exception)
                {
                    Debug.Log("Cannot remove events");
                }

                _parentTransform = transform.parent;

                // pointData now holds the pooled object returned for the assigned data, and Init
                // ties it to this point.
                pointData = (BasePoint)ObjectPoolManager.Instance.GetPooledScriptableObject(pointData);
                pointData.Init(this);

                _nextPoint = levelManager.currentLevel.GetRandomPoint();

                eventManager.InvokePointEvent(this, PointEventType.Point_Begin_Creating);
            }
            else
            {
                // Editor path: always removing child 0 empties the list as it shrinks, before Init
                // is called again on the data.
                while (transform.childCount > 0)
                {
                    DestroyImmediate(transform.GetChild(0).gameObject);
                }
                if (pointData != null)
                {
                    pointData.Init(this);
                }
                else
                {
                    Debug.Log("Point without pointdata found!", gameObject);
                }
            }
        }

        public override void OnDestroy()
        {
            if(Application.isPlaying)
            {
                // Only objects whose name contains Clone, as Unity names instantiated copies, are
                // destroyed; data without that marker is left alone.
                if (pointData != null && pointData.name.Contains("Clone"))
                {
                    Destroy(pointData);
                }

                try
                {
                    eventManager.OnTile_StartRotate -= EventManager_OnTile_StartRotate;
                    eventManager.OnTile_UpdateRotate -= EventManager_OnTile_UpdateRotate;
                    eventManager.OnTile_StopRotate -= EventManager_OnTile_StopRotate;
                    eventManager.OnLevel_Stop_Collecting_Points -= EventManager_OnLevel_Stop_Collecting_Points;
                }
                catch(Exception) { }
            }

            base.OnDestroy();
        }

        private void UpdateRotation()
        {
            try
            {
                // Resetting the world rotation keeps the point upright while its tile parent
                // spins.
                transform.rotation = Quaternion.identity;
            }
            catch (Exception)
            {
                Debug.Log("Cannot update rotation");
            }
        }

        /// <summary>
        /// Runs on any tile's stop event, since the tile argument is not checked. It undoes
        /// SetTile: the tile is cleared, the original parent is restored, z and unit scale are
        /// reapplied, and the rotate handlers are removed.
        /// </summary>
        private void EventManager_OnTile_StopRotate(Tile tile, float amount)
        {
            UpdateRotation();

            _tile = null;

            transform.parent = _parentTransform;

            transform.position = new Vector3(transform.position.x, transform.position.y, Z_POSITION);
            transform.localScale = Vector3.one;

            eventManager.OnTile_StartRotate -= EventManager_OnTile_StartRotate;
            eventManager.OnTile_UpdateRotate -= EventManager_OnTile_UpdateRotate;
            eventManager.OnTile_StopRotate -= EventManager_OnTile_StopRotate;
        }

        private void EventManager_OnTile_UpdateRotate(Tile tile, float amount)
        {
            UpdateRotation();
        }

        private void EventManager_OnTile_StartRotate(Tile tile, float amount)
        {
            UpdateRotation();
        }

        public void SetTile(Tile newTile)
        {
            // Removing before adding keeps one subscription per handler however often SetTile is
            // called.
            eventManager.OnTile_StartRotate -= EventManager_OnTile_StartRotate;
            eventManager.OnTile_UpdateRotate -= EventManager_OnTile_UpdateRotate;
            eventManager.OnTile_StopRotate -= EventManager_OnTile_StopRotate;

            if (newTile != null)
            {
                eventManager.OnTile_StartRotate += EventManager_OnTile_StartRotate;
                eventManager.OnTile_UpdateRotate += EventManager_OnTile_UpdateRotate;
                eventManager.OnTile_StopRotate += EventManager_OnTile_StopRotate;

                if (newTile != _tile)
                {
                    _tile = newTile;
                    // tile reads _tile, which is already set, so the point becomes a child of the
                    // new tile.
                    transform.parent = tile.transform;
                    transform.position = new Vector3(transform.position.x, transform.position.y, Z_POSITION);
                }
            }
            else
            {
                // A null tile clears the reference but leaves the parent as it is and the rotate
                // handlers off.
                _tile = newTile;
            }
        }

        public void MarkForCollection(float multiplier = 1, float delay = 0f)
        {
            // Repeat calls are ignored, so the data's MarkForCollection runs once per cycle.
            if (_markedForCollection)
            {
                return;
            }

            _markedForCollection = true;
            pointData.MarkForCollection();

            gameObject.tag = "RemovingPoint";

            // The collider stays disabled until CreateSelf turns it back on.
            GetComponent<CircleCollider2D>().enabled = false;
        }

        public void Collect()
        {
            // Unmarked points do nothing, so Collect must follow MarkForCollection.
            if (_markedForCollection)
            {
                StartCoroutine(CollectSelf());
            }
        }

        IEnumerator CollectSelf()
        {
            gameObject.tag = "Point";
            eventManager.InvokePointEvent(this, PointEventType.Point_Begin_Collecting);

            // Pulls the point's line into collection too, unless the line is already marked.
            if (line != null && !line.markedForCollection)
            {
                line.MarkForCollection();
            }

            // Yielding the data's Collect result holds the coroutine until that wait ends, so
            // Collected and the end event follow it.
            yield return pointData.Collect();

            pointData.Collected();

            _markedForCollection = false;

            eventManager.InvokePointEvent(this, PointEventType.Point_End_Collecting);

            // The point is rebuilt only when the level's stop-collecting event fires, not here.
            eventManager.OnLevel_Stop_Collecting_Points += EventManager_OnLevel_Stop_Collecting_Points;
        }

        private void EventManager_OnLevel_Stop_Collecting_Points()
        {
            // Unsubscribed first, so one stop event creates the point once.
            eventManager.OnLevel_Stop_Collecting_Points -= EventManager_OnLevel_Stop_Collecting_Points;
            StartCoroutine(CreateSelf());
        }

        IEnumerator CreateSelf()
        {
            // During level creation the same data is fetched again from the pool; otherwise the
            // next data chosen earlier is used.
            if(levelManager.isCreatingLevel)
            {
                pointData = (BasePoint)ObjectPoolManager.Instance.GetPooledScriptableObject(pointData);
            }
            else
            {
                pointData = (BasePoint)ObjectPoolManager.Instance.GetPooledScriptableObject(_nextPoint);
            }

            _tile = null;

            pointData.Init(this);
            GetComponent<CircleCollider2D>().enabled = true;

            // One frame passes before the begin event and the create animation.
            yield return null;

            eventManager.InvokePointEvent(this, PointEventType.Point_Begin_Creating);
            yield return pointData.Create();
            eventManager.InvokePointEvent(this, PointEventType.Point_End_Creating);

            // A new next point is drawn only after creation, ready for the following cycle.
            SetNextPoint(levelManager.currentLevel.GetRandomPoint());
        }

        public void SetNextPoint(BasePoint nextPointData)
        {
            _nextPoint = nextPointData;
        }

        public override void Update()
        {
            base.Update();
        }
    }
}
