/*
 * Implements a special point that, when marked for collection, also marks every point along the
 * three lines through the nearest board vertex. From that vertex it casts rays both ways along
 * each line, at 0, 60 and 120 degrees, six rays of length 500 on the "Points" layer. Each point
 * hit that is not on the same line as this point gets a 0.55 second collect delay, is marked, and
 * is stored once in points. Init caches the "base/Animatie" object that Create shows, so Init must
 * run before Create. UpdateSkin caches and colours the skin children, including the Direction
 * object that Collected resets.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


namespace Hexagon
{
    [System.Serializable]
    public class SpecialPoint2 : BasePoint
    {
      
        private SpriteRenderer _outlineSpline;
        private SpriteRenderer _colorSpline;
        private SpriteRenderer _shineSpline;
        private SpriteRenderer _fadeSpline;
        private SpriteRenderer _pulse1Spline;
        private SpriteRenderer _pulse2Spline;
        
        private ParticleSystem _collectParticle;
        private ParticleSystem _willCollectParticle;

        /// <summary>
        /// Not read or written by this class's own methods.
        /// </summary>
        private Quaternion _currentRotation;
        /// <summary>
        /// Cached by UpdateSkin, scaled to 0.75, and reset to identity rotation in Collected.
        /// </summary>
        private GameObject _direction;
        private GameObject _diamondAnimatie;
        private GameObject _animatie;

        /// <summary>
        /// Board points hit by the rays; each GameObject is stored once.
        /// </summary>
        private List<GameObject> _points = new List<GameObject>();
     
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

        public List<GameObject> points
        {
            get { return _points; }
        }

        public GameObject direction
        {
            get { return _direction; }
        }


        protected override void OnEnable()
        {
            base.OnEnable();
            this.Type = Point.Type.Special2;
            this.SkinPath = "Prefabs/Points/Special2";

            // Score 300.
            this.Score = 300;
        }

        /// <summary>
        /// Collects the Point components that the rays hit, skipping hits with no collider or no
        /// Point.
        /// </summary>
        private void SetMarkForCollection(RaycastHit2D[] raycasts)
        {
            for (int i = 0; i < raycasts.Length; i++)
            {
                if (raycasts[i].collider != null)
                {
                    Point point = raycasts[i].collider.GetComponent<Point>();
                    // The comparison is by reference, so when this point has no line, hits that
                    // also have no line compare equal and are skipped too.
                    if (point != null && point.line != this.point.line)
                    {
                        point.pointData.SetCollectDelay(0.55f);
                        point.MarkForCollection(1.0f, 0);

                        // A point can be hit by several rays, for example one whose collider
                        // covers the vertex is hit by all six. It is marked each time but listed
                        // only once.
                        if (_points.IndexOf(point.gameObject) == -1)
                            _points.Add(point.gameObject);
                    }
                }
            }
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

        public override void Init(Point point)
        {
            base.Init(point);
            
            if(Application.isPlaying)
            {
                // Set in play mode only; Create dereferences it.
                _animatie = this.point.transform.Find("base/Animatie").gameObject;

                this.SetCreateAnimation(typeof(SpecialPoint2CreateAnimation));
                // Creation waits 1.1 seconds.
                this.SetCreateDelay(1.1f);

                this.SetCollectAnimation(typeof(SpecialPoint2CollectAnimation));
                this.SetCollectDelay(0.0f);
            }
           
        }

        public override BasePointAnimation Collect()
        {
            return base.Collect();
        }

        public override BasePointAnimation Create()
        {
            MonoSingleton<AudioManager>.Instance.PlaySFX(MonoSingleton<AudioManager>.Instance.SpecialCreated, 0.0f);
            _animatie.SetActive(true);
            this.point.GetComponentInChildren<Animator>().Play("SpecialPoint2Animatie");
            return base.Create();
        }

        public override void MarkForCollection()
        {
            // Unlike SpecialPoint1, the base marking runs before the other points are marked.
            base.MarkForCollection();

            // The rays start from the board vertex nearest this point, not from the point's own
            // position.
            Vector3 vertex = levelManager.NearestVertexW(this.point.transform.position);

            for (int i = 0; i < 3; i++)
            {
                // For i = 1, degree is 60: up becomes (-0.866, 0.5) and down becomes (0.866,
                // -0.5), giving both directions of one of the three lines.
                float degree = i * 60;
                Vector3 up = Quaternion.Euler(0, 0, degree) * Vector3.up;
                Vector3 down = Quaternion.Euler(0, 0, degree) * Vector3.down;

                // Only colliders on the "Points" layer within 500 units count; RaycastAll returns
                // every hit along the ray, not just the first.
                RaycastHit2D[] upHits = Physics2D.RaycastAll(vertex, up, 500.0f, LayerMask.GetMask("Points"));
                SetMarkForCollection(upHits);

                RaycastHit2D[] downHits = Physics2D.RaycastAll(vertex, down, 500.0f, LayerMask.GetMask("Points"));
                SetMarkForCollection(downHits);
            }
        }

        public override void Collected()
        {
            // The direction indicator is reset before the base collection runs.
            _direction.transform.rotation = Quaternion.identity;

            _collectParticle.Stop();
            _collectParticle.Clear();
            _collectParticle.gameObject.SetActive(false);

            base.Collected();
        }

        public override void UpdateSkin()
        {
            base.UpdateSkin();

            // Must run again whenever the skin changes, because every reference below points into
            // the current skin's children.
            _direction = this.point.transform.Find("base/Direction").gameObject;

            // Both particle systems take the fill colour and start stopped, cleared and inactive.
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

            _fadeSpline = this.point.transform.Find("base/Fade").GetComponent<SpriteRenderer>();
            _pulse1Spline = this.point.transform.Find("base/Pulse1").GetComponent<SpriteRenderer>();
            _pulse2Spline = this.point.transform.Find("base/Pulse2").GetComponent<SpriteRenderer>();

            // All SpriteRenderers under the diamond animation, including nested ones, are
            // collected here and coloured at the end.
            _diamondAnimatie = this.point.transform.Find("base/Animatie/DiamondAnimatie").gameObject;
            SpriteRenderer[] diamondAnimatieSprites = _diamondAnimatie.GetComponentsInChildren<SpriteRenderer>();
            
            _colorSpline.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
            _outlineSpline.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            _shineSpline.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
            _direction.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);

            // Fade and the pulses start at zero scale, so they are hidden until scaled up; the
            // fade sprite is white at half alpha.
            _fadeSpline.transform.localScale = Vector3.zero;
            _pulse1Spline.transform.localScale = Vector3.zero;
            _pulse2Spline.transform.localScale = Vector3.zero;

            _colorSpline.color = this.GetFillColor();
            _outlineSpline.color = this.GetOutlineColor();
            _fadeSpline.color = new Color(1, 1, 1, 0.5f);
            _pulse1Spline.color = this.GetFillColor();
            _pulse2Spline.color = this.GetFillColor();

            for (int i = 0; i < diamondAnimatieSprites.Length; i++)
            {
                diamondAnimatieSprites[i].color = this.GetFillColor();
            }
        }


    }
}
