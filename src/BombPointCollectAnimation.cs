/*
 * Collect effect for a bomb point. After the delay the outline, shine and colour shapes shrink,
 * and the fade shape fades and bursts outward. Two staggered pulses then expand and fade, and the
 * end of the second one completes the wait. The candle pops and shrinks, carrying the flame and
 * text with it. Data of any other type gets the standard shrink.
 */
using UnityEngine;

namespace Hexagon
{
    class BombPointCollectAnimation : BasePointAnimation
    {
        public BombPointCollectAnimation(Point point, float delay) : base(point, delay)
        {
            if (point.pointData.GetType() == typeof(BombPoint))
            {
                BombPoint p = (BombPoint)point.pointData;

                // Moving the point to where it already is only serves as a timer that turns on the
                // collect particle once the delay has passed.
                LeanTween.move(point.gameObject, point.transform.position, delay).setOnComplete(() => {
                    p.collectParticle.gameObject.SetActive(true);
                });

                p.flame.GetComponent<Animator>().Stop();

                LeanTween.scale(p.outlineSpline.gameObject, Vector3.zero, LevelManager.Instance.isCreatingLevel ? 0 : 0.75f).setEase(LeanTweenType.easeInOutBack).setDelay(delay);
                LeanTween.scale(p.shineSpline.gameObject, Vector3.zero, LevelManager.Instance.isCreatingLevel ? 0 : 0.75f).setEase(LeanTweenType.easeInOutBack).setDelay(delay); 
                LeanTween.scale(p.colorSpline.gameObject, Vector3.zero, LevelManager.Instance.isCreatingLevel ? 0 : 0.75f).setEase(LeanTweenType.easeInOutBack).setDelay(delay); 

                LeanTween.alpha(p.fadeSpline.gameObject, 0, LevelManager.Instance.isCreatingLevel ? 0 : 0.75f).setEase(LeanTweenType.easeInOutBack).setDelay(delay);

                // Completion comes at delay + 0.15 + 0.2 + 0.75 = delay + 1.1 s. During level
                // creation the 0.15 s step is instant but the pulse tweens keep their fixed
                // lengths, so it comes at delay + 0.95 s.
                LeanTween.scale(p.fadeSpline.gameObject, Vector3.one * 2.5f, LevelManager.Instance.isCreatingLevel ? 0 : 0.15f).setDelay(delay).setOnComplete(()=> {
                    LeanTween.scale(p.pulse1Spline.gameObject, Vector3.one * 1.8f, 0.75f).setEase(LeanTweenType.easeOutExpo);
                    LeanTween.alpha(p.pulse1Spline.gameObject, 0, 0.75f);

                    LeanTween.scale(p.pulse2Spline.gameObject, Vector3.one * 1.8f, 0.75f).setEase(LeanTweenType.easeOutExpo).setDelay(0.2f);
                    LeanTween.alpha(p.pulse2Spline.gameObject, 0, 0.75f).setDelay(0.2f).setOnComplete(() =>
                    {
                        AnimationComplete();
                    });
                });

                // Flame and text are reparented under the candle so they scale down with it, and
                // are put back under the point's child named base once the candle reaches zero.
                p.flame.transform.SetParent(p.candle.transform);
                p.text.gameObject.transform.SetParent(p.candle.transform);

                LeanTween.scale(p.candle.gameObject, p.candle.transform.localScale * 1.5f, LevelManager.Instance.isCreatingLevel ? 0 : 0.2f).setDelay(delay).setOnComplete(()=> {
                    LeanTween.scale(p.candle.gameObject, Vector3.zero, LevelManager.Instance.isCreatingLevel ? 0 : 0.3f).setOnComplete(()=> {
                        p.flame.transform.SetParent(point.transform.Find("base"));
                        p.text.gameObject.transform.SetParent(point.transform.Find("base"));
                    });
                });
            }
            else
            {
                BasePointAnimation.StandardCollectAnimation(point, delay, AnimationComplete);
            }
        }
    }
}
