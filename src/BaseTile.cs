/*
 * Gives a tile its visual skin and event hookup. Init takes a pooled skin object by SkinPath,
 * parents it under the tile and, while playing, refreshes it and subscribes to the level-teardown
 * event. Teardown goes through RemoveEvents, which is reached from that event, from DisableSkin or
 * from OnDestroy. DisableSkin also hands the skin back to the pool or destroys it.
 */
using System;
using UnityEngine;

namespace Hexagon
{
    [System.Serializable]
    public class BaseTile : BaseScriptableObject
    {
        private GameObject _skin;
        private Tile _tile;

        public Tile tile { get { return _tile; } }
        public Tile.Type Type;
        public string SkinPath = string.Empty;

        public virtual void Init(Tile tile)
        {
            _tile = tile;
            // The pool is keyed by SkinPath, so a subclass must set SkinPath before Init runs.
            _skin = MonoSingleton<ObjectPoolManager>.Instance.GetPooledGameObject(SkinPath);
            // SetParent with false keeps the skin's local values, and the next line zeroes the
            // position so the skin sits at the tile's origin.
            _skin.transform.SetParent(_tile.transform, false);
            _skin.transform.localPosition = Vector3.zero;
            _skin.SetActive(true);
            _skin.name = "base";

            // Outside play mode nothing is subscribed, so the later unsubscribe in RemoveEvents
            // removes nothing.
            if (Application.isPlaying)
            {
                UpdateSkin();
                eventManager.OnLevel_Start_Destroying_Level += EventManager_OnLevel_Start_Destroying_Level;
            }
        }

        protected void AddRotation()
        {
            // Destroy is deferred to the end of the frame, so the old and new TileRotation briefly
            // exist together on the tile.
            TileRotation rotate = tile.gameObject.GetComponent<TileRotation>();
            if (rotate)
                GameObject.Destroy(rotate);
            tile.gameObject.AddComponent<TileRotation>();
        }

        void EventManager_OnLevel_Start_Destroying_Level()
        {
            RemoveEvents(eventManager);
        }

        protected virtual void OnEnable()
        {
            
        }
        public virtual void UpdateSkin()
        {

        }

        public virtual void RemoveEvents(EventManager eManager)
        {
            eManager.OnLevel_Start_Destroying_Level -= EventManager_OnLevel_Start_Destroying_Level;
        }
        public virtual void DisableSkin()
        {
            RemoveEvents(eventManager);
            if (_skin != null)
            {
                // A skin the pool owns is detached and deactivated so the pool can hand it out
                // again; any other skin is destroyed.
                if (MonoSingleton<ObjectPoolManager>.Instance.IsGameObjectPooled(SkinPath, _skin))
                {
                    _skin.transform.SetParent(null, false);
                    _skin.SetActive(false);
                }
                else
                {
                    GameObject.Destroy(_skin);
                }
            }
            _skin = null;
        }
        public override void OnDestroy()
        {
            _tile = null;
            // The EventManager is found in the scene here instead of using eventManager, and
            // unsubscribing is skipped when none exists.
            EventManager eManager = EventManager.FindObjectOfType<EventManager>();
            if (eManager)
                RemoveEvents(eManager);
            base.OnDestroy();
        }
    }
}
