/*
 * For SpecialPoint2 data, plays its sound, fires six pooled trails outward from the point in
 * directions 60 degrees apart, and collapses the direction marker and spline parts with two
 * expanding pulses. The fade ring's growth callback starts the shrink, fade and pulse tweens, and
 * pulse2's fade callback calls AnimationComplete. Any other data type falls back to
 * StandardCollectAnimation.
 */
using UnityEngine;

namespace Hexagon
{
    class SpecialPoint2CollectAnimation : BasePointAnimation
    {
        public SpecialPoint2CollectAnimation(Point point, float delay) : base(point, delay)
        {

            // Exact type test: subclasses of SpecialPoint2 take the standard path.
            if (point.pointData.GetType() == typeof(SpecialPoint2))
            {

				MonoSingleton<AudioManager>.Instance.PlaySFX(MonoSingleton<AudioManager>.Instance.Special2, 0f);
				SpecialPoint2 p = (SpecialPoint2)point.pointData;

                // Three passes at 0, 60 and 120 degrees, each sending one trail along the rotated
                // up vector and one along the rotated down vector, give six directions: 0, 60,
                // 120, 180, 240 and 300 degrees.
                for (int i = 0; i < 3; i++)
                {
                    float rotation = (i * 60f);
                    // The target lies two orthographic sizes away, a full screen height; with
                    // orthographicSize 5 a trail travels 10 units.
                    Vector3 pos1 = point.transform.position + Quaternion.Euler(0, 0, rotation) * (Vector3.up * Camera.main.orthographicSize * 2);
                    Vector3 pos2 = point.transform.position + Quaternion.Euler(0, 0, rotation) * (Vector3.down * Camera.main.orthographicSize * 2);
                    
                    GameObject trail = MonoSingleton<ObjectPoolManager>.Instance.GetPooledGameObject("prefabs/Effects/SpecialTrail");
					trail.SetActive(true);
					// Trails start at the point at z -2 and move for 0.5s straight away, ignoring
					// delay and the level-creation flag.
					trail.transform.position = new Vector3(point.transform.position.x, point.transform.position.y, -2f);

					Material material = trail.GetComponent<TrailRenderer>().material;
                    material.SetColor("_Color", p.GetFillColor());
                    trail.GetComponent<ParticleSystem>().startColor = p.GetFillColor();

                    LeanTween.move(trail, new Vector3(pos1.x, pos1.y, -2f), 0.5f)
                        .setOnComplete(() =>
                        {
                            // Each closure captures the trail declared in its own pass, so it
                            // disables that trail.
                            trail.GetComponent<SpecialTrail>().DisableSelf();
                        });

                    // Second trail of the pair, set up the same way but sent to the opposite side.
                    GameObject trail2 = MonoSingleton<ObjectPoolManager>.Instance.GetPooledGameObject("prefabs/Effects/SpecialTrail");
                    trail2.SetActive(true);
					trail2.transform.position = new Vector3(point.transform.position.x, point.transform.position.y, -2f);

					Material material2 = trail2.GetComponent<TrailRenderer>().material;
                    material2.SetColor("_Color", p.GetFillColor());
                    trail2.GetComponent<ParticleSystem>().startColor = p.GetFillColor();

                    LeanTween.move(trail2, new Vector3(pos2.x, pos2.y, -2f), 0.5f)
                        .setOnComplete(() =>
                        {
                            trail2.GetComponent<SpecialTrail>().DisableSelf();
                        });
                }



                // The direction marker doubles its current scale in 0.1s, then shrinks to zero in
                // 0.5s.
                LeanTween.scale(p.direction.gameObject, p.direction.transform.localScale * 2, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.1f)
                   .setDelay(delay)
                   .setOnComplete(() =>
                   {
                       LeanTween.scale(p.direction.gameObject, Vector3.zero, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.5f)
                       .setEase(LeanTweenType.easeOutQuad);
                   });


                // The fade ring grows to 4 in 0.15s after the delay; the fade-out below starts from
                // its completion.
                LeanTween.scale(p.fadeSpline.gameObject, Vector3.one * 4f, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.15f)
                   .setDelay(delay)
                   .setOnComplete(() =>
                   {
                       // Outline, shine and color parts shrink to zero over 0.75s while the ring
                       // fades to alpha 0.
                       LeanTween.scale(p.outlineSpline.gameObject, Vector3.zero, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.75f)
                       .setEase(LeanTweenType.easeInOutBack);
                       LeanTween.scale(p.shineSpline.gameObject, Vector3.zero, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.75f)
                       .setEase(LeanTweenType.easeInOutBack);
                       LeanTween.scale(p.colorSpline.gameObject, Vector3.zero, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.75f)
                       .setEase(LeanTweenType.easeInOutBack);

                       LeanTween.alpha(p.fadeSpline.gameObject, 0f, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.75f)
                       .setEase(LeanTweenType.easeInOutBack);

                       // Pulses start at 1.6 here, smaller than the 2.2 used in the SpecialPoint1
                       // and SpecialPoint3 collect animations; the snap is a zero-duration tween
                       // so the growth runs from its callback.
                       LeanTween.scale(p.pulse1Spline.gameObject, Vector3.one * 1.6f, 0f)
                       .setOnComplete(() => {
                           LeanTween.scale(p.pulse1Spline.gameObject, Vector3.one * 8f, 0.75f)
                           .setEase(LeanTweenType.easeOutExpo);
                           LeanTween.alpha(p.pulse1Spline.gameObject, 0f, 0.75f)
                           .setEase(LeanTweenType.easeOutQuad);
                       });

                       // Pulse2 begins 0.3s after pulse1 and stops at 6; its 0.75s timings are
                       // kept even while a level is being created.
                       LeanTween.scale(p.pulse2Spline.gameObject, Vector3.one * 1.6f, 0f)
                       .setOnComplete(() => {
                           LeanTween.scale(p.pulse2Spline.gameObject, Vector3.one * 6f, 0.75f)
                           .setEase(LeanTweenType.easeOutExpo)
                           .setDelay(0.3f);
                           LeanTween.alpha(p.pulse2Spline.gameObject, 0f, 0.75f)
                           .setEase(LeanTweenType.easeOutQuad)
                           .setDelay(0.3f)
                           .setOnComplete(() =>
                           {
                               // Fires at delay + 1.2s normally (0.15 ring + 0.3 + 0.75), or delay
                               // + 1.05s while creating a level.
                               AnimationComplete();
                           });
                       });

                   });
            }
            else
            {
                // Hands over the same delay and completion callback.
                StandardCollectAnimation(point, delay, AnimationComplete);
            }

        }
    }
}
