/*
 * Create effect: the point starts at zero scale. For SpecialPoint1 data the point is put back to
 * unit scale and its parts grow instead, all after the delay: the lightning grows elastically to
 * 0.65, the outline to 0.8, and the shine and colour to 0.65, while the fade shape fades to half.
 * A pulse then jumps to 2.2, expands to 8 and fades. Other data grows as a whole from zero.
 */
using UnityEngine;

namespace Hexagon
{
    class SpecialPoint1CreateAnimation : BasePointAnimation
    {
        public SpecialPoint1CreateAnimation(Point point, float delay) : base(point, delay)
        {
            point.transform.localScale = Vector3.zero;

            if (point.pointData.GetType() == typeof(SpecialPoint1))
            {
                SpecialPoint1 p = (SpecialPoint1)point.pointData;
                point.transform.localScale = Vector3.one;

                p.outlineSpline.transform.localScale = Vector3.zero;
                p.shineSpline.transform.localScale = Vector3.zero;
                p.colorSpline.transform.localScale = Vector3.zero;
                p.lightning.transform.localScale = Vector3.zero;

                LeanTween.scale(p.lightning.gameObject, Vector3.one * 0.65f, LevelManager.Instance.isCreatingLevel ? 0 : 0.5f).setEase(LeanTweenType.easeOutElastic).setDelay(delay);
                LeanTween.scale(p.outlineSpline.gameObject, Vector3.one * 0.8f, LevelManager.Instance.isCreatingLevel ? 0 : 0.5f).setDelay(delay).setEase(LeanTweenType.easeInOutBack);
                LeanTween.scale(p.shineSpline.gameObject, Vector3.one * 0.65f, LevelManager.Instance.isCreatingLevel ? 0 : 0.5f).setDelay(delay).setEase(LeanTweenType.easeInOutBack);
                LeanTween.scale(p.colorSpline.gameObject, Vector3.one * 0.65f, LevelManager.Instance.isCreatingLevel ? 0 : 0.5f).setDelay(delay).setEase(LeanTweenType.easeInOutBack);
                LeanTween.alpha(p.fadeSpline.gameObject, 0.5f, LevelManager.Instance.isCreatingLevel ? 0 : 0.5f).setDelay(delay).setEase(LeanTweenType.easeInOutBack);

                // A zero-length tween acts as a delayed snap. Completion is signalled when the
                // pulse starts, not when it ends, so the wait ends at delay + 0.1 s while the 0.75
                // s pulse and the 0.5 s growth are still running.
                LeanTween.scale(p.pulse1Spline.gameObject, Vector3.one * 2.2f, 0).setDelay(delay).setOnComplete(() => {
                    LeanTween.scale(p.pulse1Spline.gameObject, Vector3.one * 8, 0.75f).setEase(LeanTweenType.easeOutExpo);
                    LeanTween.alpha(p.pulse1Spline.gameObject, 0, 0.75f).setEase(LeanTweenType.easeOutQuad);
                    AnimationComplete();
                });

            }
            else
            {
                // Here completion comes at delay + 0.5 s, or right after the delay during level
                // creation.
                LeanTween.scale(point.gameObject, new Vector3(1f, 1f, 1f), LevelManager.Instance.isCreatingLevel ? 0 : 0.5f).setEase(LeanTweenType.easeOutElastic).setDelay(delay).setOnComplete(() => {
                    AnimationComplete();
                });
            }
        }
    }
}
