/*
 * Collect effect for a default point. The shine stops first. After the delay the outline, shine
 * and colour shapes shrink, the fade shape fades and bursts, and the diamond spins two turns while
 * shrinking. Two staggered pulses follow the burst, and the end of the second one completes the
 * wait. Other data types get the standard shrink.
 */
using UnityEngine;

namespace Hexagon
{
    class DefaultPointCollectAnimation : BasePointAnimation
    {
        public DefaultPointCollectAnimation(Point point, float delay) : base(point, delay)
        {
            if(point.pointData.GetType() == typeof(DefaultPoint))
            {
                DefaultPoint p = (DefaultPoint)point.pointData;

                p.StopShine();
                // A tween to the current position is used as a delay timer for enabling the
                // collect particle.
                LeanTween.move(point.gameObject, point.transform.position, delay).setOnComplete(() => {
                    p.collectParticle.gameObject.SetActive(true);
                });

                LeanTween.scale(p.outlineSpline.gameObject, Vector3.zero, LevelManager.Instance.isCreatingLevel ? 0 : 0.75f).setEase(LeanTweenType.easeInOutBack).setDelay(delay);
                LeanTween.scale(p.shineSpline.gameObject, Vector3.zero, LevelManager.Instance.isCreatingLevel ? 0 : 0.75f).setEase(LeanTweenType.easeInOutBack).setDelay(delay);
                LeanTween.scale(p.colorSpline.gameObject, Vector3.zero, LevelManager.Instance.isCreatingLevel ? 0 : 0.75f).setEase(LeanTweenType.easeInOutBack).setDelay(delay);

                LeanTween.alpha(p.fadeSpline.gameObject, 0, LevelManager.Instance.isCreatingLevel ? 0 : 0.75f).setEase(LeanTweenType.easeInOutBack).setDelay(delay);

                // The diamond eases to 75% over 0.6 s and then to zero over 0.15 s, ending as the
                // 0.75 s two-turn spin does. The spin's length is not zeroed during level
                // creation.
                LeanTween.scale(p.diamondSpline.gameObject, p.diamondSpline.transform.localScale * 0.75f, LevelManager.Instance.isCreatingLevel ? 0 : 0.6f).setDelay(delay).setOnComplete(()=> {
                    LeanTween.scale(p.diamondSpline.gameObject, Vector3.zero, LevelManager.Instance.isCreatingLevel ? 0 : 0.15f);
                });

                LeanTween.rotateLocal(p.diamondSpline.gameObject, new Vector3(0, 0, 720), 0.75f).setDelay(delay).setEase(LeanTweenType.easeInOutCubic);

                // Completion lands at delay + 1.1 s, and the wait ends 0.1 s after that.
                LeanTween.scale(p.fadeSpline.gameObject, Vector3.one * 2.5f, LevelManager.Instance.isCreatingLevel ? 0 : 0.15f).setDelay(delay).setOnComplete(()=> 
                {
                    LeanTween.scale(p.pulse1Spline.gameObject, Vector3.one * 1.8f, 0.75f).setEase(LeanTweenType.easeOutExpo);
                    LeanTween.alpha(p.pulse1Spline.gameObject, 0, 0.75f);

                    LeanTween.scale(p.pulse2Spline.gameObject, Vector3.one * 1.8f, 0.75f).setEase(LeanTweenType.easeOutExpo).setDelay(0.2f);
                    LeanTween.alpha(p.pulse2Spline.gameObject, 0, 0.75f).setDelay(0.2f).setOnComplete(()=>
                    {
                        AnimationComplete();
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
