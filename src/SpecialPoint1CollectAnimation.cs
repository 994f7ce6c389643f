/*
 * For SpecialPoint1 data, plays its sound, sends a pooled trail from the point to each entry in
 * its points list, and collapses the point's lightning and spline parts with two expanding pulses.
 * The steps are chained by completion callbacks: the fade ring's growth starts the shrink, fade
 * and pulse tweens, and pulse2's fade ends with AnimationComplete. Any other data type falls back
 * to StandardCollectAnimation.
 */
using UnityEngine;

namespace Hexagon
{
    class SpecialPoint1CollectAnimation : BasePointAnimation
    {
        public SpecialPoint1CollectAnimation(Point point, float delay) : base(point, delay)
        {

            // The test is on the exact runtime type, so a subclass of SpecialPoint1 takes the
            // standard path.
            if (point.pointData.GetType() == typeof(SpecialPoint1))
            {
				MonoSingleton<AudioManager>.Instance.PlaySFX(MonoSingleton<AudioManager>.Instance.Special1, 0f);
				SpecialPoint1 p = (SpecialPoint1)point.pointData;
                // An empty points list launches no trails, but the rest of the effect still runs.
                for (int i = 0; i < p.points.Count; i++)
                {

                    GameObject trail = MonoSingleton<ObjectPoolManager>.Instance.GetPooledGameObject("prefabs/Effects/SpecialTrail");
                    trail.SetActive(true);
					// Trails use z -2 at start and end; they ignore both delay and the
					// level-creation flag, so they begin at once.
					trail.transform.position = new Vector3(point.transform.position.x, point.transform.position.y, -2f);

					Material material = trail.GetComponent<TrailRenderer>().material;
                    material.SetColor("_Color", p.GetFillColor());
                    trail.GetComponent<ParticleSystem>().startColor = p.GetFillColor();
                    
                    // Each trail starts 0.1s after the one before and moves for 0.5 minus that
                    // stagger, so the first five arrive together at 0.5s and the rest at once.
                    float delayF = i / 10f;
                    LeanTween.move(trail, new Vector3(p.points[i].transform.position.x, p.points[i].transform.position.y, -2f), 0.5f - delayF)
                        .setDelay(delayF)
                        .setOnComplete(() =>
                        {
                            // The trail variable is declared inside the loop, so each callback
                            // disables its own trail.
                            trail.GetComponent<SpecialTrail>().DisableSelf();
                        });
                }


                // The lightning doubles its current scale in 0.1s, then shrinks to zero in 0.5s.
                LeanTween.scale(p.lightning.gameObject, p.lightning.transform.localScale * 2, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.1f)
                   .setDelay(delay)
                   .setOnComplete(() =>
                   {
                       LeanTween.scale(p.lightning.gameObject, Vector3.zero, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.5f)
                       .setEase(LeanTweenType.easeOutQuad);
                   });

                // The fade ring grows to 4 in 0.15s after the delay; the fade-out below starts from
                // its completion.
                LeanTween.scale(p.fadeSpline.gameObject, Vector3.one * 4f, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.15f)
                   .setDelay(delay)
                   .setOnComplete(() =>
                   {
                       LeanTween.scale(p.outlineSpline.gameObject, Vector3.zero, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.75f)
                       .setEase(LeanTweenType.easeInOutBack);
                       LeanTween.scale(p.shineSpline.gameObject, Vector3.zero, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.75f)
                       .setEase(LeanTweenType.easeInOutBack);
                       LeanTween.scale(p.colorSpline.gameObject, Vector3.zero, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.75f)
                       .setEase(LeanTweenType.easeInOutBack);

                       LeanTween.alpha(p.fadeSpline.gameObject, 0f, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.75f)
                       .setEase(LeanTweenType.easeInOutBack);

                       // A zero-duration scale snaps pulse1 to 2.2 before it grows to 8 and fades
                       // over 0.75s; these pulse timings stay fixed even while a level is being
                       // created.
                       LeanTween.scale(p.pulse1Spline.gameObject, Vector3.one * 2.2f, 0f)
                       .setOnComplete(() => {
                           LeanTween.scale(p.pulse1Spline.gameObject, Vector3.one * 8f, 0.75f)
                           .setEase(LeanTweenType.easeOutExpo);
                           LeanTween.alpha(p.pulse1Spline.gameObject, 0f, 0.75f)
                           .setEase(LeanTweenType.easeOutQuad);
                       });

                       // Same as pulse1 but ending at 6 and starting 0.3s later, so it ends after
                       // the other ring and pulse tweens.
                       LeanTween.scale(p.pulse2Spline.gameObject, Vector3.one * 2.2f, 0f)
                       .setOnComplete(() => {
                           LeanTween.scale(p.pulse2Spline.gameObject, Vector3.one * 6f, 0.75f)
                           .setEase(LeanTweenType.easeOutExpo)
                           .setDelay(0.3f);
                           LeanTween.alpha(p.pulse2Spline.gameObject, 0f, 0.75f)
                           .setEase(LeanTweenType.easeOutQuad)
                           .setDelay(0.3f)
                           .setOnComplete(()=> 
                           {
                               // Normally this runs at delay + 0.15 + 0.3 + 0.75 = delay + 1.2s;
                               // while creating a level the ring step takes 0s, giving delay +
                               // 1.05s.
                               AnimationComplete();
                           });
                       });

                   });


            }
            else
            {
                // Passes on the same delay and this animation's completion callback.
                StandardCollectAnimation(point, delay, AnimationComplete);
            }

        }
    }
}
