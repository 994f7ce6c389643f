/*
 * Implements a special point that, when marked for collection, also marks every other board point
 * of its category. Points already marked or in this point's current line are left out, and each
 * one marked is given a 0.55 second collect delay and stored in points. Init caches the
 * "base/Animatie" object, which Create then shows while playing a sound and the
 * "SpecialPoint1Animatie" animator state, so Init must run before Create. UpdateSkin caches the
 * skin's sprites and particles and colours them, including every sprite under the diamond
 * animation.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


namespace Hexagon
{
    [System.Serializable]
    public class SpecialPoint1 : BasePoint
    {
  
        private SpriteRenderer _outlineSpline;
        private SpriteRenderer _colorSpline;
        private SpriteRenderer _shineSpline;
        private GameObject _lightning;
        private SpriteRenderer _fadeSpline;
        private SpriteRenderer _pulse1Spline;
        private SpriteRenderer _pulse2Spline;

        private ParticleSystem _collectParticle;
        private ParticleSystem _willCollectParticle;

        /// <summary>
        /// Cached by UpdateSkin; its child sprites all take the fill colour.
        /// </summary>
        private GameObject _diamondAnimatie;
        /// <summary>
        /// Set in Init in play mode only; Create dereferences it.
        /// </summary>
        private GameObject _animatie;

        /// <summary>
        /// Board points this point marked for collection. MarkForCollection only adds to the list
        /// and never clears it.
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

        public GameObject lightning
        {
            get { return _lightning; }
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

        protected override void OnEnable()
        {
            base.OnEnable();
            this.Type = Point.Type.Special1;
            this.SkinPath = "Prefabs/Points/Special1";

            // Score 200.
            this.Score = 200;
        }

        public override void Init(Point point)
        {
            base.Init(point);

            if(Application.isPlaying)
            {
                _animatie = this.point.transform.Find("base/Animatie").gameObject;

                this.SetCreateAnimation(typeof(SpecialPoint1CreateAnimation));
                // Creation waits 1.1 seconds.
                this.SetCreateDelay(1.1f);

                this.SetCollectAnimation(typeof(SpecialPoint1CollectAnimation));
                this.SetCollectDelay(0.0f);
            }
            
        }

        public override void MarkForCollection()
        {
            // Scans every Point in the scene, not only neighbours.
            Point[] boardPoints = GameObject.FindObjectsOfType<Point>();
            for (int i = 0; i < boardPoints.Length; i++)
            {
                if (!boardPoints[i].markedForCollection)
                {
                    if (boardPoints[i].pointData.Category == this.point.pointData.Category)
                    {
                        // Parsed as (line exists and does not contain the candidate) or (no line).
                        // For example, with a line of three points, those three are skipped; with
                        // no line, every unmarked point of the same category qualifies.
                        if (this.point.line != null && ! this.point.line.points.Contains(boardPoints[i]) || this.point.line == null)
                        {
                            _points.Add(boardPoints[i].gameObject);
                            // The 0.55 second delay is set on the candidate's data before it is
                            // marked.
                            boardPoints[i].pointData.SetCollectDelay(0.55f);
                            boardPoints[i].MarkForCollection(1.0f, 0);
                        }
                    }
                }
            }


            // The base marking runs only after all matching points have been marked.
            base.MarkForCollection();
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

        public override BasePointAnimation Create()
        {
            // The sound plays and the animation object is turned on before the base create
            // animation is returned.
            MonoSingleton<AudioManager>.Instance.PlaySFX(MonoSingleton<AudioManager>.Instance.SpecialCreated, 0.0f);
            _animatie.SetActive(true);
            this.point.GetComponentInChildren<Animator>().Play("SpecialPoint1Animatie");
            return base.Create();
        }

        public override void Collected()
        {
            // Unlike the glue point, base.Collected runs at once; the collect particles are
            // switched off afterwards.
            base.Collected();

            _collectParticle.Stop();
            _collectParticle.Clear();
            _collectParticle.gameObject.SetActive(false);        
        }

        /// <summary>
        /// Must run again whenever the skin changes, because every reference below points into the
        /// current skin's children.
        /// </summary>
        public override void UpdateSkin()
        {
            base.UpdateSkin();

            // Both particle systems take the fill colour and start stopped, cleared and inactive;
            // WillBeCollectedChanged switches the will-be-collected one on.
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
            _lightning = this.point.transform.Find("base/Lightning").gameObject;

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
            _lightning.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);

            // Fade and the pulses start at zero scale, so they are hidden until scaled up.
            _fadeSpline.transform.localScale = Vector3.zero;
            _pulse1Spline.transform.localScale = Vector3.zero;
            _pulse2Spline.transform.localScale = Vector3.zero;

            _colorSpline.color = this.GetFillColor();
            // This variant also colours the outline, which the glue point leaves unchanged.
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
