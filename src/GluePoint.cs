/*
 * Implements the glue point, which reacts while its own tile is rotating and delays its own
 * collection. When that tile starts rotating, the point tightens the tile's rotation tween and
 * draws a line from the point to the tile centre. The line is redrawn on every rotation update and
 * destroyed when rotation stops; _tile and _line only hold values between those two events.
 * Collect picks a random plain point from the current level, clones it with this point's category
 * and queues it as the next point. Collected then postpones base.Collected until this Point begins
 * creating again, and sets a special create animation at that moment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Vectrosity;

namespace Hexagon
{
    [System.Serializable]
    public class GluePoint : BasePoint
    {
        /// <summary>
        /// The tile whose rotation this point is following; set in the start handler and cleared in
        /// the stop handler, which matches incoming tiles against it.
        /// </summary>
        private Tile _tile;
        /// <summary>
        /// The line drawn during a rotation; it exists only between the start and stop handlers.
        /// </summary>
        private VectorLine _line;

        /// <summary>
        /// The skin references below are null until UpdateSkin has looked them up under the point's
        /// "base" child.
        /// </summary>
        private GameObject _eye;
        private SpriteRenderer _outlineSpline;
        private SpriteRenderer _colorSpline;
        private SpriteRenderer _shineSpline;
        private SpriteRenderer _fadeSpline;
        private SpriteRenderer _pulse1Spline;
        private SpriteRenderer _pulse2Spline;

        private ParticleSystem _collectParticle;
        private ParticleSystem _willCollectParticle;
     
        public GameObject eye
        {
            get { return _eye; }
        }

        public SpriteRenderer outlineSpline
        {
            get { return _outlineSpline; }
        }

        public SpriteRenderer colorSpline
        {
            get { return _colorSpline; }
        }

        public SpriteRenderer shineSpline
        {
            get { return _shineSpline; }
        }

        public SpriteRenderer fadeSpline
        {
            get { return _fadeSpline; }
        }

        public SpriteRenderer pulse1Spline
        {
            get { return _pulse1Spline; }
        }

        public SpriteRenderer pulse2Spline
        {
            get { return _pulse2Spline; }
        }

        public ParticleSystem collectParticle
        {
            get { return _collectParticle; }
        }

        public ParticleSystem willCollectParticle
        {
            get { return _willCollectParticle; }
        }


        protected override void OnEnable()
        {
            base.OnEnable();
            // Score 500, against 200 for SpecialPoint1 and 300 for SpecialPoint2.
            this.Type = Point.Type.Glue;
            this.SkinPath = "Prefabs/Points/Glue";

            this.Score = 500;
        }

        public override void Init(Point point)
        {
            base.Init(point);

            // Animations and event hooks are set only in play mode, so an Init in the editor
            // subscribes to nothing.
            if(Application.isPlaying)
            {
                this.SetCreateAnimation(typeof(DefaultPointCreateAnimation));
                this.SetCreateDelay(0.0f);


                this.SetCollectAnimation(typeof(GluePointCollectAnimation));
                this.SetCollectDelay(0.0f);     
                
                // Only the start handler is hooked here; the update and stop handlers are added
                // per rotation by the start handler.
                eventManager.OnTile_StartRotate += EventManager_OnTile_StartRotate;                            
            }
        }

        /// <summary>
        /// Unhooks the two rotation handlers added by the start handler and the creation handler
        /// added by Collected, as well as the start handler hooked in Init.
        /// </summary>
        public override void RemoveEvents(EventManager eManager)
        {
            eManager.OnTile_StartRotate -= EventManager_OnTile_StartRotate;
            eManager.OnTile_UpdateRotate -= EventManager_OnTile_UpdateRotate;
            eManager.OnTile_StopRotate -= EventManager_OnTile_StopRotate;
            eManager.OnPoint_Begin_Creating -= EventManager_OnPoint_Begin_Creating;

            base.RemoveEvents(eManager);
        }


        void EventManager_OnTile_StartRotate(Tile tile, float amount)
        {
            // Only reacts to the tile this point sits on.
            if (tile == this.point.tile)
            {
                _tile = tile;

                // Removing before adding means a second start event without a stop in between
                // still leaves exactly one subscription of each handler.
                eventManager.OnTile_UpdateRotate -= EventManager_OnTile_UpdateRotate;
                eventManager.OnTile_StopRotate -= EventManager_OnTile_StopRotate;

                eventManager.OnTile_UpdateRotate += EventManager_OnTile_UpdateRotate;
                eventManager.OnTile_StopRotate += EventManager_OnTile_StopRotate;



                // Only a tile with a TileRotation gets the tighter tween and the line: at most 25
                // degrees, elastic ease-out, 0.4 seconds. The stop handler undoes this with
                // ResetDefaults.
                TileRotation tileRotation = tile.GetComponent<TileRotation>();
                if (tileRotation)
                {
                    tileRotation.maxAngle = 25;
                    tileRotation.tweenType = LeanTweenType.easeOutElastic;
                    tileRotation.tweenTime = 0.4f;

                    // Two points, from this point's position to the tile centre, width 1, drawn as
                    // one continuous line.
                    _line = new VectorLine("GlueLine", new List<Vector2> 
                    {
                        this.point.transform.position, 
                        tile.transform.position
                    }, 1.0f, LineType.Continuous);
                    _line.layer = LayerMask.NameToLayer("Lines");
                    _line.SetColor(this.point.pointData.GetFillColor());
                }            
            }
        }

        void EventManager_OnTile_StopRotate(Tile tile, float amount)
        {
            // Matches against the stored _tile, so the stop is tied to the rotation that was
            // started.
            if (tile == _tile)
            {
                // Both per-rotation handlers are removed, so only a new start event hooks them
                // again.
                eventManager.OnTile_UpdateRotate -= EventManager_OnTile_UpdateRotate;
                eventManager.OnTile_StopRotate -= EventManager_OnTile_StopRotate;

                TileRotation tileRotation = tile.GetComponent<TileRotation>();
                if (tileRotation)
                {
                    tileRotation.ResetDefaults();

                    // Vectrosity's Destroy removes the line object; the field is then cleared so
                    // the start handler can make a fresh one.
                    VectorLine.Destroy(ref _line);
                    _line = null;
                }

                // Cleared even when the tile has no TileRotation, so a later stop event for this
                // tile is ignored.
                _tile = null;
            }           
        }
        
        void EventManager_OnTile_UpdateRotate(Tile tile, float amount)
        {
            // The point list is rebuilt on every update from the current positions. Three points
            // give two segments: point to tile, then a zero-length segment at the tile centre. The
            // two widths, 1 then 0, with smoothWidth make the visible segment narrow towards the
            // tile.
            if (tile == this.point.tile)
            {                                               
                _line.points2.Clear();
                _line.points2.Add(this.point.transform.position);
                _line.points2.Add(tile.transform.position);
                _line.points2.Add(tile.transform.position);

                _line.SetWidths(new List<float> { 1.0f, 0.0f });
                _line.smoothWidth = true;                
                _line.Draw();  
            }
        }
        
        /// <summary>
        /// Must run again whenever the skin changes, because every reference below points into the
        /// current skin's children.
        /// </summary>
        public override void UpdateSkin()
        {
            base.UpdateSkin();

            // Both particle systems take the fill colour and start stopped, cleared and inactive;
            // WillBeCollectedChanged and Collected switch them on and off.
            _collectParticle = this.point.transform.Find("base/CollectParticle").GetComponent<ParticleSystem>();
            _collectParticle.startColor = this.GetFillColor();
            _collectParticle.Stop();
            _collectParticle.Clear();
            _collectParticle.gameObject.SetActive(false);

            _willCollectParticle = this.point.transform.Find("base/WillBeCollectedParticle").GetComponent<ParticleSystem>();
            _willCollectParticle.startColor = this.GetFillColor();
            _willCollectParticle.Stop();
            _willCollectParticle.Clear();
            _willCollectParticle.gameObject.SetActive(false);

            _colorSpline = this.point.transform.Find("base/Color").GetComponent<SpriteRenderer>();
            _outlineSpline = this.point.transform.Find("base/Outline").GetComponent<SpriteRenderer>();
            _shineSpline = this.point.transform.Find("base/Shine").GetComponent<SpriteRenderer>();

            _eye = this.point.transform.Find("base/Eye").gameObject;

            _fadeSpline = this.point.transform.Find("base/Fade").GetComponent<SpriteRenderer>();
            _pulse1Spline = this.point.transform.Find("base/Pulse1").GetComponent<SpriteRenderer>();
            _pulse2Spline = this.point.transform.Find("base/Pulse2").GetComponent<SpriteRenderer>();


            _colorSpline.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
            _outlineSpline.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            _shineSpline.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);

            _eye.transform.localScale = Vector3.one;

            // Fade and the pulses start at zero scale, hidden until something scales them up; the
            // fade sprite is white at half alpha.
            _fadeSpline.transform.localScale = Vector3.zero;
            _pulse1Spline.transform.localScale = Vector3.zero;
            _pulse2Spline.transform.localScale = Vector3.zero;

            _colorSpline.color = this.GetFillColor();
            _fadeSpline.color = new Color(1, 1, 1, 0.5f);
            _pulse1Spline.color = this.GetFillColor();
            _pulse2Spline.color = this.GetFillColor();
        }

        public override void Collected()
        {
            // base.Collected is not called here; it waits until this Point begins creating again,
            // which the hooked handler detects.
            eventManager.OnPoint_Begin_Creating += EventManager_OnPoint_Begin_Creating;
            skin.name = "OldGlueSkin";

            _collectParticle.Stop();
            _collectParticle.Clear();
            _collectParticle.gameObject.SetActive(false);
        }

        public override void WillBeCollectedChanged()
        {
            base.WillBeCollectedChanged();

            // While marked, the will-be-collected particles show; when unmarked, they hide and the
            // collect particles are stopped and cleared.
            if (this.point.willBeCollected)
            {
                _willCollectParticle.gameObject.SetActive(true);
            }
            else
            {
                _collectParticle.Stop();
                _collectParticle.Clear();
                _willCollectParticle.gameObject.SetActive(false);
            }
        }

        void EventManager_OnPoint_Begin_Creating(Point creatingPoint)
        {
            // Only this point's own Point counts. The handler unhooks itself, so it runs once per
            // collection. It then sets the create animation for the data now on the Point and
            // finishes the deferred base.Collected.
            if (this.point == creatingPoint)
            {
                eventManager.OnPoint_Begin_Creating -= EventManager_OnPoint_Begin_Creating;
                this.point.pointData.SetCreateAnimation(typeof(CreateDefaultPointAfterGlueAnimation));
                base.Collected();
            }
        }

        public override BasePointAnimation Collect()
        {
            // Draws until the exact runtime type is DefaultPoint; subclasses of DefaultPoint are
            // rejected by the GetType comparison.
            BasePoint randomPoint = levelManager.currentLevel.GetRandomPoint();
            while (randomPoint.GetType() != typeof(DefaultPoint))
            {
                randomPoint = levelManager.currentLevel.GetRandomPoint();
            }

            // A clone is queued, so the level's own entry is not changed. The clone is given this
            // point's Category and has RandomCategory turned off, so the replacement keeps the
            // glue point's category.
            BasePoint nextPoint = UnityEngine.Object.Instantiate(randomPoint);
            nextPoint.RandomCategory = false;
            nextPoint.Category = this.Category;

            this.point.SetNextPoint(nextPoint);

            return base.Collect();
        }

    }
}
