/*
 * Collect effect for a static point: the spirit shrinks, while the ghost fades, rises 5 local
 * units and grows to 1.75 times its size.
 */
using UnityEngine;

namespace Hexagon
{
    class DefaultStaticPointCollectAnimation : BasePointAnimation
    {
        public DefaultStaticPointCollectAnimation(StaticPoint point, float delay) : base(point, delay)
        {
            LeanTween.scale(point.spirit.gameObject, Vector3.zero, LevelManager.Instance.isCreatingLevel ? 0 : 0.2f).setDelay(0.2f).setEase(LeanTweenType.easeOutBack);
            LeanTween.alpha(point.ghost.gameObject, 1, LevelManager.Instance.isCreatingLevel ? 0 : 0.6f).setDelay(delay).setOnComplete(()=> { });
            LeanTween.alpha(point.ghost.gameObject, 0, 0.25f).setDelay(0.5f);
            // Completion is tied to this 0.9 s growth, which has no delay, so the wait ends near
            // 1.0 s whatever delay is passed.
            LeanTween.scale(point.ghost.gameObject, Vector3.one * 1.75f, 0.9f).setOnComplete(() => { AnimationComplete(); });

            LeanTween.moveLocal(point.ghost.gameObject, new Vector3(point.ghost.transform.localPosition.x, point.ghost.transform.localPosition.y+ 5, point.ghost.transform.localPosition.z), 0.5f).setEase(LeanTweenType.linear).setDelay(0.2f);
        }
    }
}
