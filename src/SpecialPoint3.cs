/*
 * Drives a special point that clears points along a line through it. Its Direction child gives an
 * axis. When the point is marked for collection, rays are cast both ways along that axis from the
 * nearest grid vertex, and every Points-layer hit on a different line is marked too. While its
 * tile rotates, tile events turn the direction and pulse sprites with it, and when rotation stops
 * they snap to a multiple of 60 degrees. UpdateSkin finds and styles the children under "base",
 * and Init, MarkForCollection and Collected use those references, so UpdateSkin must run before
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using Hexagon;

namespace Hexagon
{
    [System.Serializable]
    public class SpecialPoint3 : BasePoint
    {
        private SpriteRenderer _outlineSpline;
        private SpriteRenderer _colorSpline;
        private SpriteRenderer _shineSpline;
        private SpriteRenderer _fadeSpline;
        private SpriteRenderer _pulse1Spline;
        private SpriteRenderer _pulse2Spline;
        private ParticleSystem _collectParticle;
        private ParticleSystem _willCollectParticle;
        private Quaternion _currentRotation;
        /// <summary>
        /// Game objects of the points this one has marked; the IndexOf check in
        /// SetMarkForCollection keeps each one in the list at most once.
        /// </summary>
        List<GameObject> _points = new List<GameObject>();
        private GameObject _direction;
        private GameObject _diamondAnimatie;
        private GameObject _animatie;

        public SpriteRenderer outlineSpline { get { return _outlineSpline; } }
        public SpriteRenderer colorSpline { get { return _colorSpline; } }
        public SpriteRenderer shineSpline { get { return _shineSpline; } }
        public SpriteRenderer fadeSpline { get { return _fadeSpline; } }
        public SpriteRenderer pulse1Spline { get { return _pulse1Spline; } }
        public SpriteRenderer pulse2Spline { get { return _pulse2Spline; } }
        public ParticleSystem collectParticle { get { return _collectParticle; } }
        public ParticleSystem willCollectParticle { get { return _willCollectParticle; } }
        public List<GameObject> points { get { return _points; } }

        /// <summary>
        /// The world z angle of the Direction child in degrees, the same angle MarkForCollection
        /// casts along.
        /// </summary>
        public float Rotation { get { return _direction.transform.eulerAngles.z; } }
        public GameObject direction { get { return _direction; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Fixed identity for this kind of point: its type, the skin prefab path that Init
            // fetches from the pool, and a score of 100.
            Type = Point.Type.Special3;
            SkinPath = "Prefabs/Points/Special3";
            Score = 100;
        }

        void SetMarkForCollection(RaycastHit2D[] raycasts)
        {
            // Hits with no collider or no Point component are skipped, as are points whose line
            // equals this point's line. Every other point gets a 0.55 s collect delay and is
            // marked.
            for (int i = 0; i < raycasts.Length; i++)
            {
                if (raycasts[i].collider != null)
                {
                    Point point = raycasts[i].collider.GetComponent<Point>();
                    if (point != null)
                    {
                        if (point.line != this.point.line)
                        {
                            point.pointData.SetCollectDelay(0.55f);
                            point.MarkForCollection(1, 0);
                            if(_points.IndexOf(point.gameObject) == -1)
                                _points.Add(point.gameObject);
                        }
                    }
                }
            }
        }

        public override void WillBeCollectedChanged()
        {
            base.WillBeCollectedChanged();
            // The will-collect particle is shown only while collection is pending. When that
            // clears, the collect particle is also stopped and emptied.
            if (point.willBeCollected)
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
        public override void Init(Point point)
        {
            base.Init(point);
            
            if (Application.isPlaying)
            {
                // _animatie is assigned only here and only while playing, and Create activates it,
                // so Create needs a prior play-mode Init.
                _animatie = point.transform.Find("base/Animatie").gameObject;
                // _direction and the pulse sprites are assigned only in UpdateSkin, so it must
                // have run before these lines or they throw a NullReferenceException.
                _direction.transform.rotation = Quaternion.identity;
                _pulse1Spline.transform.rotation = Quaternion.identity;
                _pulse2Spline.transform.rotation = Quaternion.identity;

                SetCreateAnimation(typeof(SpecialPoint3CreateAnimation));
                SetCreateDelay(0.5f);
                SetCollectAnimation(typeof(SpecialPoint3CollectAnimation));
                SetCollectDelay(0.0f);

                // All three handlers are unsubscribed again in RemoveEvents.
                eventManager.OnTile_UpdateRotate += EventManager_OnTile_UpdateRotate;
                eventManager.OnTile_StartRotate += EventManager_OnTile_StartRotate;
                eventManager.OnTile_StopRotate += EventManager_OnTile_StopRotate;
            }
        }

        void EventManager_OnTile_StopRotate(Tile tile, float amount)
        {
            // Snaps to the nearest multiple of 60 degrees. For example, 95 gives 95/60 ≈ 1.58,
            // which rounds to 2, so 120. Mathf.Round sends halves to the even integer, so 90 (1.5)
            // also becomes 120, and so does 150 (2.5). Unlike UpdateRotate, this handler checks no
            // tile, so it snaps on every stop event.
            float rotate = _direction.transform.rotation.eulerAngles.z;
            rotate = Mathf.Round(rotate / 60f) * 60f;
            LeanTween.rotateZ(_direction, rotate, 0.1f);
            LeanTween.rotateZ(_pulse1Spline.gameObject, rotate, 0.1f);
            LeanTween.rotateZ(_pulse2Spline.gameObject, rotate, 0.1f);
        }

        void EventManager_OnTile_StartRotate(Tile tile, float amount)
        {
           
        }

        void EventManager_OnTile_UpdateRotate(Tile tile, float amount)
        {
            // Only rotation of this point's own tile turns it. Each amount is applied as an
            // incremental z rotation, so the angle follows the tile step by step.
            if (tile != null && point != null && point.tile != null && point.tile == tile)
            {
                _direction.transform.Rotate(Vector3.forward, amount);
                _pulse1Spline.transform.Rotate(Vector3.forward, amount);
                _pulse2Spline.transform.Rotate(Vector3.forward, amount);
            }
        }

        public override void RemoveEvents(EventManager eManager)
        {
            base.RemoveEvents(eManager);
            eventManager.OnTile_UpdateRotate -= EventManager_OnTile_UpdateRotate;
            eventManager.OnTile_StartRotate -= EventManager_OnTile_StartRotate;
            eventManager.OnTile_StopRotate -= EventManager_OnTile_StopRotate;
        }

        public override BasePointAnimation Collect()
        {
            return base.Collect();
        }
        public override void MarkForCollection()
        {
            base.MarkForCollection();
            
            // The rays start at the grid vertex nearest the point, not at the point's own
            // position.
            Vector3 vertex = levelManager.NearestVertexW(point.transform.position);

            // Vector3.up is rotated by the direction's z angle. At 0 the axis points straight up;
            // at 60 it is turned 60 degrees counterclockwise, to about (-0.87, 0.5). Backward is
            // the opposite vector, so the two casts cover the whole line.
            Vector3 forward = Quaternion.Euler(0, 0, _direction.transform.eulerAngles.z) * Vector3.up;
            Vector3 backward = Quaternion.Euler(0, 0, _direction.transform.eulerAngles.z) * Vector3.down;

            // RaycastAll returns every Points-layer hit within 500 units, not just the first. This
            // point's own collider, if hit, shares its line and is skipped.
            SetMarkForCollection(Physics2D.RaycastAll(vertex, forward, 500, LayerMask.GetMask("Points")));
            SetMarkForCollection(Physics2D.RaycastAll(vertex, backward, 500, LayerMask.GetMask("Points")));
        }

        public override BasePointAnimation Create()
        {           
            
            MonoSingleton<AudioManager>.Instance.PlaySFX(MonoSingleton<AudioManager>.Instance.SpecialCreated, 0f);
            
            _animatie.SetActive(true);
            // Plays the state by name on the first Animator found among the point's children.
            point.GetComponentInChildren<Animator>().Play("SpecialPoint3Animatie");

            return base.Create();
        }

        public override void Collected()
        {
            // Resets the direction angle and hides the collect particle before the base collection
            // logic runs.
            _direction.transform.rotation = Quaternion.identity;
            _collectParticle.Stop();
            _collectParticle.Clear();
            _collectParticle.gameObject.SetActive(false);
            base.Collected();
        }

        public override void UpdateSkin()
        {
            base.UpdateSkin();
            // Every lookup is relative to the skin child named "base", and a missing child throws
            // a NullReferenceException when it is accessed.
            _direction = point.transform.Find("base/Direction").gameObject;
            _collectParticle = point.transform.Find("base/CollectParticle").GetComponent<ParticleSystem>();
            _collectParticle.startColor = GetFillColor();
            _collectParticle.Stop();
            _collectParticle.Clear();
            _collectParticle.gameObject.SetActive(false);
            _willCollectParticle = point.transform.Find("base/WillBeCollectedParticle").GetComponent<ParticleSystem>();
            _willCollectParticle.startColor = GetFillColor();
            _willCollectParticle.Stop();
            _willCollectParticle.Clear();
            _willCollectParticle.gameObject.SetActive(false);
            _colorSpline = point.transform.Find("base/Color").GetComponent<SpriteRenderer>();
            _outlineSpline = point.transform.Find("base/Outline").GetComponent<SpriteRenderer>();
            _shineSpline = point.transform.Find("base/Shine").GetComponent<SpriteRenderer>();
            _fadeSpline = point.transform.Find("base/Fade").GetComponent<SpriteRenderer>();
            _pulse1Spline = point.transform.Find("base/Pulse1").GetComponent<SpriteRenderer>();
            _pulse2Spline = point.transform.Find("base/Pulse2").GetComponent<SpriteRenderer>();
            _diamondAnimatie = point.transform.Find("base/Animatie/DiamondAnimatie").gameObject;
            SpriteRenderer[] diamondAnimatieSprites = _diamondAnimatie.GetComponentsInChildren<SpriteRenderer>();
            // Fixed scales size the layers against one another. The fade and pulse sprites below
            // are set to zero scale, so they do not show.
            _colorSpline.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
            _outlineSpline.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            _shineSpline.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
            _direction.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            _fadeSpline.transform.localScale = Vector3.zero;
            _pulse1Spline.transform.localScale = Vector3.zero;
            _pulse2Spline.transform.localScale = Vector3.zero;
            _colorSpline.color = GetFillColor();
            _outlineSpline.color = GetOutlineColor();
            // The fade layer is half-transparent white, while the other layers take the fill or
            // outline color.
            _fadeSpline.color = new Color(1, 1, 1, 0.5f);
            _pulse1Spline.color = GetFillColor();
            _pulse2Spline.color = GetFillColor();
            // Every sprite in the diamond animation is tinted with the fill color, so it matches
            // the color layer.
            for (int i = 0; i < diamondAnimatieSprites.Length; i++)
                diamondAnimatieSprites[i].color = GetFillColor();
        }
    }
}
