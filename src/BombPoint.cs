/*
 * Implements a countdown bomb point that shows a number, a candle and a flame. Each move used on a
 * tile lowers the count, shrinks the candle, lowers the flame and updates the text. At zero the
 * bomb fades its colour, hides the flame, plays smoke and raises Point_Bomb_Exploded through the
 * event manager; at three or fewer it shows a warning particle, and on exactly three the chapter
 * guide speaks. UpdateSkin caches and resets the sprites and particles of the pooled skin, Init
 * sets the animation types and starts the count, and RemoveEvents drops the move subscription
 * along with the base one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Hexagon
{
    [Serializable]
    public class BombPoint : BasePoint
    {
        /// <summary>
        /// References into the pooled skin, refreshed by UpdateSkin each time a skin is attached.
        /// </summary>
        private SpriteRenderer _outlineSpline;
        private SpriteRenderer _colorSpline;
        private SpriteRenderer _shineSpline;
        private SpriteRenderer _fadeSpline;
        private SpriteRenderer _pulse1Spline;
        private SpriteRenderer _pulse2Spline;
        private GameObject _candle;
        private GameObject _flame;
        private ParticleSystem _collectParticle;
        private ParticleSystem _willCollectParticle;
        private ParticleSystem _smokeParticle;
        private TextMesh _text;
        /// <summary>
        /// Moves left before the bomb goes off; it starts at Amount in Init and is the number the
        /// text shows in play mode.
        /// </summary>
        private int _currentAmount;

        /// <summary>
        /// Reference candle scale and flame position; the countdown scales the candle height and
        /// the flame height from these values.
        /// </summary>
        private Vector3 _initCandleScale = Vector3.one;
        private Vector3 _initFlamePosition = new Vector3(0f, 1.4f, 0f);

        private List<GameObject> _points = new List<GameObject>();

        /// <summary>
        /// Serialized starting count; the countdown divides by it, so it sets how fast the candle
        /// and flame shrink.
        /// </summary>
        public int Amount;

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
        public GameObject candle
        {
            get
            {
                return _candle;
            }
        }
        public GameObject flame
        {
            get
            {
                return _flame;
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
        public ParticleSystem smokeParticle
        {
            get
            {
                return _smokeParticle;
            }
        }
        public List<GameObject> points
        {
            get
            {
                return _points;
            }
        }
        public TextMesh text
        {
            get
            {
                return _text;
            }
        }
        public int currentAmount
        {
            get
            {
                return _currentAmount;
            }
        }

        /// <summary>
        /// Sets the type, skin prefab and score each time a bomb asset is enabled.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();

            Type = Point.Type.Bomb;
            SkinPath = "Prefabs/Points/Bomb";

            Score = 500;
        }
        /// <summary>
        /// base.Init has already run UpdateSkin, which assigns _candle and shows the old count; the
        /// count is then reset to Amount and UpdateSkin runs again so the text shows the new value.
        /// </summary>
        public override void Init(Point point)
        {
            base.Init(point);

            if (Application.isPlaying)
            {
                // The move subscription exists only in play mode, like the base teardown
                // subscription.
                eventManager.OnTile_MoveUsed += EventManager_OnTile_MoveUsed;
                SetCreateAnimation(typeof(DefaultPointCreateAnimation));
                SetCreateDelay(0f);
                SetCollectAnimation(typeof(BombPointCollectAnimation));
                SetCollectDelay(0f);

                _candle.transform.localScale = Vector3.one;
                _currentAmount = Amount;
                UpdateSkin();
            }
        }

        public override void MarkForCollection()
        {
            base.MarkForCollection();
        }

        public override void WillBeCollectedChanged()
        {
            base.WillBeCollectedChanged();

            // Marking the bomb for collection shows the warning particle in the fill colour.
            // Unmarking stops the collect particle and hides the warning particle, which also
            // removes the low-count warning shown by the countdown.
            if (point.willBeCollected)
            {
                _willCollectParticle.startColor = GetFillColor();
                _willCollectParticle.gameObject.SetActive(true);
            }
            else
            {
                _collectParticle.Stop();
                _collectParticle.Clear();
                _willCollectParticle.gameObject.SetActive(false);
            }
        }

        public override void Collected()
        {
            // The base call clears the point and returns the skin; the cached collect particle is
            // then stopped and hidden.
            base.Collected();
            _collectParticle.Stop();
            _collectParticle.Clear();
            _collectParticle.gameObject.SetActive(false);
        }

        public override void UpdateSkin()
        {
            base.UpdateSkin();

            // Every part is found under the child named base that BasePoint.Init creates; each is
            // stopped, hidden or rescaled because the skin comes from a pool and may carry state
            // from an earlier point.
            _text = point.transform.Find("base/Text").GetComponent<TextMesh>();
            SetText();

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

            _smokeParticle = point.transform.Find("base/Smoke").GetComponent<ParticleSystem>();
            _smokeParticle.Stop();
            _smokeParticle.Clear();
            _smokeParticle.gameObject.SetActive(false);

            _colorSpline = point.transform.Find("base/Color").GetComponent<SpriteRenderer>();
            _outlineSpline = point.transform.Find("base/Outline").GetComponent<SpriteRenderer>();
            _shineSpline = point.transform.Find("base/Shine").GetComponent<SpriteRenderer>();
            _candle = point.transform.Find("base/Candle").gameObject;
            _flame = point.transform.Find("base/Vlam").gameObject;
            _fadeSpline = point.transform.Find("base/Fade").GetComponent<SpriteRenderer>();
            _pulse1Spline = point.transform.Find("base/Pulse1").GetComponent<SpriteRenderer>();
            _pulse2Spline = point.transform.Find("base/Pulse2").GetComponent<SpriteRenderer>();

            //COORDINATES
            _colorSpline.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
            _outlineSpline.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            _shineSpline.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
            _candle.transform.localScale = Vector3.one;
            // Places the count text below the bomb and in front of it along z, at a small scale.
            _text.gameObject.transform.localPosition = new Vector3(0f, -1.6f, -2f);
            _text.gameObject.transform.localScale = Vector3.one * 0.09f;
            _flame.transform.localPosition = _initFlamePosition;
            // The fade and pulse sprites start collapsed at zero scale.
            _fadeSpline.transform.localScale = Vector3.zero;
            _pulse1Spline.transform.localScale = Vector3.zero;
            _pulse2Spline.transform.localScale = Vector3.zero;

            _flame.SetActive(true);

            _colorSpline.color = GetFillColor();
            _fadeSpline.color = new Color(1, 1, 1, 0.5f);
            _pulse1Spline.color = GetFillColor();
            _pulse2Spline.color = GetFillColor();
        }

        /// <summary>
        /// Drops this class's subscription and then the base teardown one; the base class calls
        /// this from teardown, DisableSkin, Collected and OnDestroy.
        /// </summary>
        public override void RemoveEvents(EventManager eManager)
        {
            eManager.OnTile_MoveUsed -= EventManager_OnTile_MoveUsed;

            base.RemoveEvents(eManager);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// The running count exists only after a play-mode Init, so the editor shows the configured
        /// Amount instead.
        /// </summary>
        private void SetText()
        {
            if (Application.isPlaying)
            {
                _text.text = _currentAmount.ToString();
            }
            else
            {
                _text.text = Amount.ToString();
            }
        }

        /// <summary>
        /// Runs for every move used on any tile, while a point tagged RemovingPoint does not count
        /// down.
        /// </summary>
        private void EventManager_OnTile_MoveUsed(Tile tile, float amount)
        {
            // Take into consideration I split bomb amount and current amount, when between levels
            // scene reloads, those properties are set to default and new logic will be broken

            if (point.tag != "RemovingPoint")
            {
                _currentAmount--;
                // The candle height is the remaining fraction, clamped to at least 0.3: with
                // Amount 10, a count of 9 gives 0.9 and a count of 2 still gives 0.3.
                float candleScale = Mathf.Max((float)_currentAmount / Amount, 0.3f);
                var scaleVector = new Vector3(_initCandleScale.x, _initCandleScale.y * candleScale, _initCandleScale.z);
                LeanTween.scale(_candle, scaleVector, 0.5f);

                // Flame
                float flameScale = Mathf.Min((float)_currentAmount / Amount, 1f);
                // The flame height uses the same fraction capped at 1: with Amount 10 and a count
                // of 9 the flame moves to 1.4 × 0.9 = 1.26, and at a count of 0 it reaches height
                // 0.
                LeanTween.moveLocal(_flame, new Vector3(0f, _initFlamePosition.y * flameScale, 0f), 0.5f);

                SetText();

                // The explosion fires only on the exact step to zero.
                if (_currentAmount == 0)
                {
                    Debug.Log("Dispatch bomb exploded event");

                    LeanTween.cancel(point.gameObject);
                    _flame.SetActive(false);
                    // The fade is instant while the level is being created and takes 0.5 seconds
                    // otherwise.
                    LeanTween.alpha(_colorSpline.gameObject, 0, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.5f)
                        .setEase(LeanTweenType.easeInOutBack);
                    _smokeParticle.gameObject.SetActive(true);
                    _smokeParticle.Play();
                    eventManager.InvokePointEvent(point, PointEventType.Point_Bomb_Exploded);
                }
            }

            // This check also runs for removing points and fires on every move at three or below,
            // showing the warning particle again in a fixed colour rather than the fill colour.
            if (_currentAmount <= 3)
            {
                _willCollectParticle.startColor = ColorUtil.HexToColor("2E3326FF");
                _willCollectParticle.gameObject.SetActive(true);
            }

            // The guide speaks only on the exact step to three, so the warning is given once per
            // bomb; a point being removed does not count down, so it does not speak.
            if (_currentAmount == 3 && point.tag != "RemovingPoint")
            {
                ChapterGuide chapterGuide = FindObjectOfType<ChapterGuide>();

                chapterGuide.GetComponentInChildren<Guide>().Speak("Watch out for the candle, starchild!",
                    new Vector3(0.4f, 0.4f, 0.4f), 0f);

                // Sorting layers and sorting orders
                chapterGuide.GetComponentInChildren<Guide>().SpeechBalloon.GetComponent<SpriteRenderer>().sortingLayerName = "Guides";
                chapterGuide.GetComponentInChildren<Guide>().SpeechBalloon.transform.Find("Text").GetComponent<MeshRenderer>().sortingLayerName = "Guides";

                // The tween moves the guide to the position it already has, so it changes nothing;
                // its 3-second delay acts as a timer, and the completion callback closes the
                // balloon.
                LeanTween.move(chapterGuide.gameObject, chapterGuide.transform.position, 0) // Hack to close balloon 
                .setDelay(3f)
                .setOnComplete(() =>
                {
                    chapterGuide.GetComponentInChildren<Guide>().CloseBalloon();

                });
            }
        }

        /// <summary>
        /// Unlike the base version, this skips the point-collecting tile check and the stored
        /// collect type and always returns a BombPointCollectAnimation built with the point and the
        /// collect delay.
        /// </summary>
        public override BasePointAnimation Collect()
        {
            // Play sound when bomb is collected, should be done outside visual logical plane
            MonoSingleton<AudioManager>.Instance.PlaySFX(MonoSingleton<AudioManager>.Instance.BurningFire, 0f);

            // The warning particle is hidden before the collect animation starts.
            _willCollectParticle.gameObject.SetActive(false);

            // Base logic, can be customised for animation
            return new BombPointCollectAnimation(point, collectDelay);
        }
    }
}
