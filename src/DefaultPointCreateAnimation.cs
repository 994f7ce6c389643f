/*
 * Create effect: the point grows to unit scale with an elastic ease after the delay and then
 * completes the wait. For default point data the pulses and shine particle stay hidden during the
 * growth. Afterwards the fade and pulse shapes are set to zero scale, ready for the collect burst,
 * before the pulses and shine come back.
 */
using UnityEngine;

namespace Hexagon
{
    class DefaultPointCreateAnimation : BasePointAnimation
    {
        public DefaultPointCreateAnimation(Point point, float delay) : base(point, delay)
        {
            if(point.pointData.GetType() == typeof(DefaultPoint))
            {
                DefaultPoint p = (DefaultPoint)point.pointData;

                p.pulse1Spline.gameObject.SetActive(false);
                p.pulse2Spline.gameObject.SetActive(false);
                p.shineParticle.gameObject.SetActive(false);

                LeanTween.scale(point.gameObject, new Vector3(1f, 1f, 1f), LevelManager.Instance.isCreatingLevel ? 0 : 0.5f).setEase(LeanTweenType.easeOutElastic).setDelay(delay).setOnComplete(() => {
                    p.fadeSpline.transform.localScale = Vector3.zero;
                    p.pulse1Spline.transform.localScale = Vector3.zero;
                    p.pulse2Spline.transform.localScale = Vector3.zero;

                    p.pulse1Spline.gameObject.SetActive(true);
                    p.pulse2Spline.gameObject.SetActive(true);

                    p.ShowShineParticle();
                    AnimationComplete();
                });
            }
            else
            {
                // Other data types get only the growth.
                LeanTween.scale(point.gameObject, new Vector3(1f, 1f, 1f), LevelManager.Instance.isCreatingLevel ? 0 : 0.5f).setEase(LeanTweenType.easeOutElastic).setDelay(delay).setOnComplete(() => {
                    AnimationComplete();
                });
            }
        }
    }
}
