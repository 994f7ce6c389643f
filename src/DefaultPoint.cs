/*
 * Implements the plain point: it caches the sprites and particles of its pooled skin, tints them
 * by category and runs a repeating shine on the Point's coroutines. WaitForNextShine and
 * ShowShineParticle call each other and are guarded by the _waitingForShine flag. The loop plays
 * the shine, waits until it ends, hides it, waits a random 0 to 25 seconds and plays it again for
 * as long as the point reference is set. StopShine breaks the loop, and Collected ends it by
 * clearing the point in the base class.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Hexagon
{
    [Serializable]
    public class DefaultPoint : BasePoint
    {
        /// <summary>
        /// True while a WaitForNextShine run is pending; it keeps more than one shine loop from
        /// running at a time.
        /// </summary>
        private bool _waitingForShine;
        /// <summary>
        /// Handle of the latest shine coroutine, kept so that StopShine can stop it on the Point
        /// that started it.
        /// </summary>
        private Coroutine _shineCoroutine;

        private SpriteRenderer _outlineSpline;
        private SpriteRenderer _colorSpline;
        private SpriteRenderer _shineSpline;
        private SpriteRenderer _diamondSpline;
        private SpriteRenderer _fadeSpline;
        private SpriteRenderer _pulse1Spline;
        private SpriteRenderer _pulse2Spline;
        private ParticleSystem _collectParticle;
        private ParticleSystem _willCollectParticle;
        private ParticleSystem _shineParticle;

        public SpriteRenderer outlineSpline
        {
            get
            {
                return _outlineSpline;
            }
        }
        public SpriteRenderer colorSpline
        {
            get
            {
                return _colorSpline;
            }
        }
        public SpriteRenderer shineSpline
        {
            get
            {
                return _shineSpline;
            }
        }
        public SpriteRenderer diamondSpline
        {
            get
            {
                return _diamondSpline;
            }
        }
        public SpriteRenderer fadeSpline
        {
            get
            {
                return _fadeSpline;
            }
        }
        public SpriteRenderer pulse1Spline
        {
            get
            {
                return _pulse1Spline;
            }
        }
        public SpriteRenderer pulse2Spline
        {
            get
            {
                return _pulse2Spline;
            }
        }
        public ParticleSystem collectParticle
        {
            get
            {
                return _collectParticle;
            }
        }
        public ParticleSystem willCollectParticle
        {
            get
            {
                return _willCollectParticle;
            }
        }
        public ParticleSystem shineParticle
        {
            get
            {
                return _shineParticle;
            }
        }

        /// <summary>
        /// Sets the type, skin prefab and score each time a default point asset is enabled.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            Type = Point.Type.Default;
            SkinPath = "Prefabs/Points/Default";

            Score = 50;
        }
        public override void Init(Point point)
        {
            base.Init(point);

            if (Application.isPlaying)
            {
                SetCreateAnimation(typeof(DefaultPointCreateAnimation));
                SetCreateDelay(0f);
                SetCollectAnimation(typeof(DefaultPointCollectAnimation));
                SetCollectDelay(0f);

                // The shine loop starts here only when the point is created during level creation,
                // and it runs as a coroutine on the Point component.
                if (MonoSingleton<LevelManager>.Instance.isCreatingLevel)
                {
                    _shineCoroutine = point.StartCoroutine(WaitForNextShine());
                }
            }
        }

        /// <summary>
        /// A new wait starts only when the point is still set and no wait is pending, so a call
        /// during a wait just plays the particle.
        /// </summary>
        public void ShowShineParticle()
        {
            _shineParticle.gameObject.SetActive(true);
            _shineParticle.Play();

            if (point && !_waitingForShine)
            {
                _shineCoroutine = point.StartCoroutine(WaitForNextShine());
            }
        }

        public IEnumerator WaitForNextShine()
        {
            // A second run exits at once if one is already waiting.
            if (_waitingForShine) yield break;
            _waitingForShine = true;

            // Checked once per frame; when the loop is entered from Init the particle is not
            // playing yet, so it goes straight to hiding it and waiting.
            while (_shineParticle.isPlaying)
            {
                yield return null;
            }

            _shineParticle.Stop();
            _shineParticle.Clear();
            _shineParticle.gameObject.SetActive(false);

            // Random pause between shines, from 0 to 25 seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 25f));

            // The flag is cleared before ShowShineParticle so that call can start the next wait;
            // if the point was cleared in the meantime, the loop ends here.
            _waitingForShine = false;
            if (point != null)
            {
                ShowShineParticle();
            }
        }

        public override void WillBeCollectedChanged()
        {
            base.WillBeCollectedChanged();

            // Unlike the bomb, the warning particle keeps the fill colour set in UpdateSkin.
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

        /// <summary>
        /// Stopping the coroutine uses point, so point must still be set whenever a coroutine is
        /// stored; resetting the flag lets a later ShowShineParticle restart the loop.
        /// </summary>
        public void StopShine()
        {
            _shineParticle.Stop();
            _shineParticle.Clear();
            if (_shineCoroutine != null)
            {
                point.StopCoroutine(_shineCoroutine);
                _shineCoroutine = null;
                _waitingForShine = false;
            }
            _shineParticle.gameObject.SetActive(false);
        }

        public override BasePointAnimation Collect()
        {
            return base.Collect();
        }

        /// <summary>
        /// The collect particle is stopped before base.Collected returns the skin to the pool.
        /// </summary>
        public override void Collected()
        {
            _collectParticle.Stop();
            _collectParticle.Clear();
            _collectParticle.gameObject.SetActive(false);

            base.Collected();
        }

        /// <summary>
        /// Looks up every part under the base child and resets its scale, rotation and colour,
        /// since the pooled skin may carry state from an earlier point; unlike the bomb, this also
        /// tints the outline.
        /// </summary>
        public override void UpdateSkin()
        {
            base.UpdateSkin();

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

            _shineParticle = point.transform.Find("base/ShineParticle").GetComponent<ParticleSystem>();
            _shineParticle.Stop();
            _shineParticle.Clear();
            _shineParticle.gameObject.SetActive(false);

            _colorSpline = point.transform.Find("base/Color").GetComponent<SpriteRenderer>();
            _outlineSpline = point.transform.Find("base/Outline").GetComponent<SpriteRenderer>();
            _shineSpline = point.transform.Find("base/Shine").GetComponent<SpriteRenderer>();
            _diamondSpline = point.transform.Find("base/Diamond").GetComponent<SpriteRenderer>();
            _fadeSpline = point.transform.Find("base/Fade").GetComponent<SpriteRenderer>();
            _pulse1Spline = point.transform.Find("base/Pulse1").GetComponent<SpriteRenderer>();
            _pulse2Spline = point.transform.Find("base/Pulse2").GetComponent<SpriteRenderer>();

            _colorSpline.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
            _outlineSpline.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            _shineSpline.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
            _diamondSpline.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            _diamondSpline.transform.localRotation = Quaternion.identity;
            _fadeSpline.transform.localScale = Vector3.zero;
            _pulse1Spline.transform.localScale = Vector3.zero;
            _pulse2Spline.transform.localScale = Vector3.zero;

            _colorSpline.color = GetFillColor();
            _outlineSpline.color = GetOutlineColor();
            _fadeSpline.color = new Color(1, 1, 1, 0.5f);
            _pulse1Spline.color = GetFillColor();
            _pulse2Spline.color = GetFillColor();
        }
    }
}
