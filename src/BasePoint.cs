/*
 * Holds the data and behaviour shared by point kinds: category, type, score, skin prefab path, and
 * the animation types used when a point appears and when it is collected. Init binds it to a scene
 * Point, takes a skin from the object pool, parents it under the point as a child named base,
 * optionally picks a random category, subscribes to level teardown and then calls the virtual
 * UpdateSkin, which subclasses use to find their parts under base. Collected or DisableSkin undoes
 * this by returning the skin to the pool or destroying it and dropping the event subscription.
 */
using System;
using UnityEngine;

namespace Hexagon
{
    [Serializable]
    public class BasePoint : BaseScriptableObject
    {
        /// <summary>
        /// Runtime state is marked NonSerialized so it is not stored with the asset; Init and the
        /// setters below fill it in.
        /// </summary>
        [NonSerialized]
        private int _score;
        [NonSerialized]
        private Type _collectAnimation;
        [NonSerialized]
        private float _collectDelay;
        [NonSerialized]
        private Type _createAnimation;
        [NonSerialized]
        private float _createDelay;
        [NonSerialized]
        private Point _point;
        [NonSerialized]
        private GameObject _skin;

        /// <summary>
        /// The public fields below are serialized with the asset; SkinPath is the pool key used
        /// both to fetch the skin and to check whether it goes back to the pool.
        /// </summary>
        public Point.Category Category;
        public Point.Type Type;
        public StaticPoint.Type StaticPointType;
        public bool RandomCategory = true;
        public string SkinPath = string.Empty;

        public int Score
        {
            get { return _score; }
            set { _score = value; }
        }
        public Type collectAnimation
        {
            get
            {
                return _collectAnimation;
            }
        }
        public float collectDelay
        {
            get
            {
                return _collectDelay;
            }
        }
        public Type createAnimation
        {
            get
            {
                return _createAnimation;
            }
        }
        public float createDelay
        {
            get
            {
                return _createDelay;
            }
        }
        protected Point point
        {
            get
            {
                return _point;
            }
        }
        protected GameObject skin
        {
            get
            {
                return _skin;
            }
        }

        /// <summary>
        /// Subclasses call this first, because their UpdateSkin override is invoked here and reads
        /// children of the skin, so the skin must already be parented and named.
        /// </summary>
        public virtual void Init(Point point)
        {
            isActive = true;

            _point = point;
            _skin = MonoSingleton<ObjectPoolManager>.Instance.GetPooledGameObject(SkinPath);
            // Passing false keeps the skin's local transform values instead of its world position,
            // and the local position is then zeroed so the skin sits on the point.
            _skin.transform.SetParent(_point.transform, false);
            _skin.transform.localPosition = Vector3.zero;
            _skin.SetActive(true);
            // The name matters, because subclasses look up their sprites and particles with paths
            // that start with base/.
            _skin.name = "base";

            // The random category and the teardown subscription only happen in play mode; in the
            // editor the serialized Category is kept.
            if (Application.isPlaying)
            {
                if (RandomCategory)
                    RandomizeCategory();

                eventManager.OnLevel_Start_Destroying_Level += EventManager_OnLevel_Start_Destroying_Level;
            }
            // Runs after the category is chosen, so the colours that subclasses set match it.
            UpdateSkin();

            // If it's not creating a level, then just hide it
            if (!levelManager.isCreatingLevel)
            {
                point.transform.localScale = Vector3.zero;
            }
        }

        private void EventManager_OnLevel_Start_Destroying_Level()
        {
            RemoveEvents(eventManager);
        }

        /// <summary>
        /// A type that does not derive from BasePointAnimation is ignored and the previous value is
        /// kept; IsSubclassOf is false for BasePointAnimation itself, so that type is rejected too.
        /// </summary>
        public void SetCollectAnimation(Type animationType)
        {
            if (animationType.IsSubclassOf(typeof(BasePointAnimation)))
            {
                _collectAnimation = animationType;
            }
        }

        public void SetCollectDelay(float delay)
        {
            _collectDelay = delay;
        }

        public void SetCreateAnimation(Type animationType)
        {
            if (animationType.IsSubclassOf(typeof(BasePointAnimation)))
            {
                _createAnimation = animationType;
            }
        }

        public void SetCreateDelay(float delay)
        {
            _createDelay = delay;
        }
        
        public virtual void WillBeCollectedChanged()
        {

        }
        public virtual void UpdateSkin()
        {

        }

        public virtual void RemoveEvents(EventManager eManager)
        {
            eManager.OnLevel_Start_Destroying_Level -= EventManager_OnLevel_Start_Destroying_Level;
        }

        /// <summary>
        /// Looks the EventManager up in the scene and unsubscribes only when one exists, since
        /// Unity's object test is false for a missing or destroyed manager.
        /// </summary>
        public override void OnDestroy()
        {
            _point = null;

            var eManager = FindObjectOfType<EventManager>();
            if (eManager)
                RemoveEvents(eManager);

            base.OnDestroy();
        }

        /// <summary>
        /// A pooled skin is detached and deactivated so the pool can hand it out again; a skin the
        /// pool does not own is destroyed, with DestroyImmediate outside play mode, where Destroy
        /// cannot be used.
        /// </summary>
        public void DisableSkin()
        {
            RemoveEvents(eventManager);

            if (_skin)
            {
                if (MonoSingleton<ObjectPoolManager>.Instance.IsGameObjectPooled(SkinPath, _skin))
                {
                    _skin.transform.SetParent(null, false);
                    _skin.SetActive(false);
                }
                else
                {
                    if (Application.isPlaying)
                    {
                        Destroy(_skin);
                    }
                    else
                    {
                        DestroyImmediate(_skin);
                    }
                }
            }

            _skin = null;
        }

        /// <summary>
        /// Clears the point reference first, so code that checks point, such as the shine loop in
        /// DefaultPoint, stops using it; then it returns the skin and marks the object inactive.
        /// </summary>
        public virtual void Collected()
        {
            _point = null;

            DisableSkin();

            RemoveEvents(eventManager);

            isActive = false;
        }

        protected virtual void OnEnable()
        {

        }

        void RandomizeCategory()
        {
            Category = levelManager.currentLevel.GetRandomCategory();
        }

        public virtual void MarkForCollection()
        {

        }

        /// <summary>
        /// A point whose data is exactly DefaultPoint, while the active tile is an unmet
        /// point-collecting tile, gets the tile's collection animation; subclasses fail the exact
        /// type check. Otherwise an instance of the stored collect type is built with the point and
        /// the delay, so that type must have been set beforehand and needs a constructor taking
        /// those two arguments.
        /// </summary>
        public virtual BasePointAnimation Collect()
        {
            if (lineManager.activeTile != null && lineManager.activeTile.TileData.Type == Tile.Type.PointCollecting && !((PointCollectingTile)lineManager.activeTile.TileData).isMet() && _point.pointData.GetType() == typeof(DefaultPoint))
            {
                return new PointCollectedByTileAnimation(_point, collectDelay);
            }
            else
            {
                return (BasePointAnimation)Activator.CreateInstance(_collectAnimation, _point, _collectDelay);
            }
        }

        /// <summary>
        /// Built the same way as in Collect, using the create type and delay, so SetCreateAnimation
        /// must have been called first.
        /// </summary>
        public virtual BasePointAnimation Create()
        {
            return (BasePointAnimation)Activator.CreateInstance(_createAnimation, _point, _createDelay);
        }

        public Color GetFillColor()
        {
            // Each of the five categories maps to a fixed colour and any other value, including
            // zero, gives magenta, so the initial green is never returned.
            Color col = Color.green;
            switch (Category)
            {
                case Point.Category.Category1: col = ColorUtil.HexToColor("1BA5C0"); break;
                case Point.Category.Category2: col = ColorUtil.HexToColor("8CC63E"); break;
                case Point.Category.Category3: col = ColorUtil.HexToColor("91528F"); break;
                case Point.Category.Category4: col = ColorUtil.HexToColor("F04E30"); break;
                case Point.Category.Category5: col = ColorUtil.HexToColor("F7931D"); break;
                default: col = Color.magenta; break;
            }
            return col;
        }

        /// <summary>
        /// Mirrors GetFillColor with a second fixed colour per category and the same magenta
        /// fallback.
        /// </summary>
        public Color GetOutlineColor()
        {
            Color col = Color.green;
            switch (Category)
            {
                case Point.Category.Category1: col = ColorUtil.HexToColor("015A73"); break;
                case Point.Category.Category2: col = ColorUtil.HexToColor("368B35"); break;
                case Point.Category.Category3: col = ColorUtil.HexToColor("712C7C"); break;
                case Point.Category.Category4: col = ColorUtil.HexToColor("B01116"); break;
                case Point.Category.Category5: col = ColorUtil.HexToColor("C85C19"); break;
                default: col = Color.magenta; break;
            }
            return col;
        }

        /// <summary>
        /// Passes Category through only when it is one of the five named categories and gives 0 for
        /// any other value: Category1 returns Category1, while an unset value returns 0.
        /// </summary>
        public Point.Category GetCategoryConnectionMask()
        {
            Point.Category catMask = (Point.Category)0;
            switch (Category)
            {
                case Point.Category.Category1:
                case Point.Category.Category2:
                case Point.Category.Category3:
                case Point.Category.Category4:
                case Point.Category.Category5:
                    catMask = Category;
                    break;
                default:
                    catMask = (Point.Category)0;
                    break;
            }

            return catMask;
        }
        /// <summary>
        /// Only the three special types pass through; Default, Bomb and every other type give 0.
        /// </summary>
        public Point.Type GetTypeConnectionMask()
        {
            Point.Type typeMask = (Point.Type)0;
            switch (Type)
            {
                case Point.Type.Special1:
                case Point.Type.Special2:
                case Point.Type.Special3:
                    typeMask = Type;
                    break;
                default:
                    typeMask = (Point.Type)0;
                    break;
            }

            return typeMask;
        }
    }
}
