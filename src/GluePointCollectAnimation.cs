/*
 * Collect effect for a glue point. After the delay the outline, shine and colour shapes shrink,
 * the fade shape fades and bursts outward, and the eye pops to 1.5 times before shrinking away.
 * Two staggered pulses follow the burst, and the end of the second one completes the wait. Other
 * data types get the standard shrink.
 */
using UnityEngine;

namespace Hexagon
{
    class GluePointCollectAnimation : BasePointAnimation
    {
        public GluePointCollectAnimation(Point point, float delay) : base(point, delay)
        {
            if (point.pointData.GetType() == typeof(GluePoint))
            {
                GluePoint p = (GluePoint)point.pointData;

                // Tweening to the current position only times the collect particle to appear once
                // the delay is over.
                LeanTween.move(point.gameObject, point.transform.position, delay).setOnComplete(() => {
                    p.collectParticle.gameObject.SetActive(true);
                });

                LeanTween.scale(p.outlineSpline.gameObject, Vector3.zero, LevelManager.Instance.isCreatingLevel ? 0 : 0.75f).setEase(LeanTweenType.easeInOutBack).setDelay(delay);
                LeanTween.scale(p.shineSpline.gameObject, Vector3.zero, LevelManager.Instance.isCreatingLevel ? 0 : 0.75f).setEase(LeanTweenType.easeInOutBack).setDelay(delay);
                LeanTween.scale(p.colorSpline.gameObject, Vector3.zero, LevelManager.Instance.isCreatingLevel ? 0 : 0.75f).setEase(LeanTweenType.easeInOutBack).setDelay(delay);

                LeanTween.alpha(p.fadeSpline.gameObject, 0, LevelManager.Instance.isCreatingLevel ? 0 : 0.75f).setEase(LeanTweenType.easeInOutBack).setDelay(delay);
                

                // Completion lands at delay + 1.1 s, or at delay + 0.95 s during level creation,
                // since the pulse lengths and their 0.2 s stagger are fixed.
                LeanTween.scale(p.fadeSpline.gameObject, Vector3.one * 2.5f, LevelManager.Instance.isCreatingLevel ? 0 : 0.15f).setDelay(delay).setOnComplete(() => {
                    LeanTween.scale(p.pulse1Spline.gameObject, Vector3.one * 1.8f, 0.75f).setEase(LeanTweenType.easeOutExpo);
                    LeanTween.alpha(p.pulse1Spline.gameObject, 0, 0.75f);

                    LeanTween.scale(p.pulse2Spline.gameObject, Vector3.one * 1.8f, 0.75f).setEase(LeanTweenType.easeOutExpo).setDelay(0.2f);
                    LeanTween.alpha(p.pulse2Spline.gameObject, 0, 0.75f).setDelay(0.2f).setOnComplete(() =>
                    {
                        AnimationComplete();
                    });
                });

                // The eye grows for 0.2 s, then shrinks to zero for 0.3 s, finishing at delay +
                // 0.5 s, well before completion.
                LeanTween.scale(p.eye.gameObject, p.eye.transform.localScale * 1.5f, LevelManager.Instance.isCreatingLevel ? 0 : 0.2f).setDelay(delay).setOnComplete(()=> {
                    LeanTween.scale(p.eye.gameObject, Vector3.zero, LevelManager.Instance.isCreatingLevel ? 0 : 0.3f);
                });
            }
            else
            {
                BasePointAnimation.StandardCollectAnimation(point, delay, AnimationComplete);
            }
        }
    }
}
