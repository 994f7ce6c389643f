/*
 * For SpecialPoint3 data, fires two pooled trails in opposite directions along the axis set by its
 * Rotation, plays its sound, and collapses the direction marker and spline parts with two
 * expanding pulses. Tweens are chained by completion callbacks: the fade ring's growth starts the
 * shrink, fade and pulse steps, and pulse2's fade callback calls AnimationComplete. Other data
 * types go to StandardCollectAnimation.
 */
using UnityEngine;

namespace Hexagon
{
    class SpecialPoint3CollectAnimation : BasePointAnimation
    {
        public SpecialPoint3CollectAnimation(Point point, float delay) : base(point, delay)
        {

            // Compared by exact type, so a subclass of SpecialPoint3 takes the standard path.
            if (point.pointData.GetType() == typeof(SpecialPoint3))
            {
                SpecialPoint3 p = (SpecialPoint3)point.pointData;
                // Rotation is taken as degrees about z; at 90 the up vector turns to point left,
                // so pos1 lies to the left and pos2 to the right, each a full screen height (twice
                // orthographicSize) away.
                Vector3 pos1 = point.transform.position + Quaternion.Euler(0, 0, p.Rotation) * (Vector3.up * Camera.main.orthographicSize * 2);
                Vector3 pos2 = point.transform.position + Quaternion.Euler(0, 0, p.Rotation) * (Vector3.down * Camera.main.orthographicSize * 2);

				// The sound plays at once, not after delay.
				MonoSingleton<AudioManager>.Instance.PlaySFX(MonoSingleton<AudioManager>.Instance.Special3, 0f);
				GameObject trail = MonoSingleton<ObjectPoolManager>.Instance.GetPooledGameObject("prefabs/Effects/SpecialTrail");
                trail.SetActive(true);
				// Trails start at the point at z -2 and run for 0.5s straight away, without delay
				// or the level-creation check.
				trail.transform.position = new Vector3(point.transform.position.x, point.transform.position.y, -2f);

				Material material = trail.GetComponent<TrailRenderer>().material;
                material.SetColor("_Color", p.GetFillColor());
                trail.GetComponent<ParticleSystem>().startColor = p.GetFillColor();

                LeanTween.move(trail, new Vector3(pos1.x, pos1.y, -2f), 0.5f)
                    .setOnComplete(() =>
                    {
                        // Each trail disables itself through SpecialTrail on arrival.
                        trail.GetComponent<SpecialTrail>().DisableSelf();
                    });

                // Mirror of the first trail, sent to pos2.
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



                // The direction marker pops to double its current scale in 0.1s, then shrinks to
                // zero in 0.5s.
                LeanTween.scale(p.direction.gameObject, p.direction.transform.localScale * 2, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.1f)
                   .setDelay(delay)
                   .setOnComplete(() =>
                   {
                       LeanTween.scale(p.direction.gameObject, Vector3.zero, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.5f)
                       .setEase(LeanTweenType.easeOutQuad);
                   });


                // The fade ring grows to 4 in 0.15s after the delay; the parts then shrink and
                // fade.
                LeanTween.scale(p.fadeSpline.gameObject, Vector3.one * 4f, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.15f)
                   .setDelay(delay)
                   .setOnComplete(() =>
                   {
                       // Outline, shine and color shrink to zero over 0.75s with a back ease,
                       // which overshoots before settling.
                       LeanTween.scale(p.outlineSpline.gameObject, Vector3.zero, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.75f)
                       .setEase(LeanTweenType.easeInOutBack);
                       LeanTween.scale(p.shineSpline.gameObject, Vector3.zero, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.75f)
                       .setEase(LeanTweenType.easeInOutBack);
                       LeanTween.scale(p.colorSpline.gameObject, Vector3.zero, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.75f)
                       .setEase(LeanTweenType.easeInOutBack);

                       // The ring fades out while it stays at scale 4.
                       LeanTween.alpha(p.fadeSpline.gameObject, 0f, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.75f)
                       .setEase(LeanTweenType.easeInOutBack);

                       // The zero-duration scale snaps pulse1 to 2.2; its callback then grows it
                       // to 8 and fades it over 0.75s, durations not shortened while creating a
                       // level.
                       LeanTween.scale(p.pulse1Spline.gameObject, Vector3.one * 2.2f, 0f)
                       .setOnComplete(() => {
                           LeanTween.scale(p.pulse1Spline.gameObject, Vector3.one * 8f, 0.75f)
                           .setEase(LeanTweenType.easeOutExpo);
                           LeanTween.alpha(p.pulse1Spline.gameObject, 0f, 0.75f)
                           .setEase(LeanTweenType.easeOutQuad);
                       });

                       // Pulse2 follows the same pattern, 0.3s later and ending at 6.
                       LeanTween.scale(p.pulse2Spline.gameObject, Vector3.one * 2.2f, 0f)
                       .setOnComplete(() => {
                           LeanTween.scale(p.pulse2Spline.gameObject, Vector3.one * 6f, 0.75f)
                           .setEase(LeanTweenType.easeOutExpo)
                           .setDelay(0.3f);
                           LeanTween.alpha(p.pulse2Spline.gameObject, 0f, 0.75f)
                           .setEase(LeanTweenType.easeOutQuad)
                           .setDelay(0.3f)
                           .setOnComplete(() =>
                           {
                               // Runs at delay + 1.2s normally, or delay + 1.05s during level
                               // creation, when the ring step takes 0s.
                               AnimationComplete();
                           });
                       });

                   });
            }
            else
            {
                // Non-SpecialPoint3 data gets the standard effect with the same delay and
                // callback.
                StandardCollectAnimation(point, delay, AnimationComplete);
            }

        }
    }
}
