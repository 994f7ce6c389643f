/*
 * Builds a SpecialPoint3's parts up from zero: the point stays at full scale while its direction
 * marker and its outline, shine and color splines grow, the fade ring fades to half alpha and
 * pulse1 bursts outward. Other data types grow the whole point from zero with an elastic ease.
 */
using UnityEngine;

namespace Hexagon
{
    class SpecialPoint3CreateAnimation : BasePointAnimation
    {
        public SpecialPoint3CreateAnimation(Point point, float delay) : base(point, delay)
        {
			// Every point starts hidden; the special branch sets it back to full scale because its
			// child parts carry the animation.
			point.transform.localScale = Vector3.zero;

			if (point.pointData.GetType() == typeof(SpecialPoint3))
			{
				SpecialPoint3 special = (SpecialPoint3)point.pointData;
				point.transform.localScale = Vector3.one;

				special.outlineSpline.transform.localScale = Vector3.zero;
				special.shineSpline.transform.localScale = Vector3.zero;
				special.colorSpline.transform.localScale = Vector3.zero;
				special.direction.transform.localScale = Vector3.zero;

				LeanTween.scale(special.direction.gameObject, Vector3.one * 0.65f, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.5f)
					.setEase(LeanTweenType.easeOutElastic)
					.setDelay(delay);

				// The outline ends at 0.8, larger than the 0.65 of shine, color and direction.
				LeanTween.scale(special.outlineSpline.gameObject, Vector3.one * 0.8f, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.5f)
					.setEase(LeanTweenType.easeInOutBack)
					.setDelay(delay);
				LeanTween.scale(special.shineSpline.gameObject, Vector3.one * 0.65f, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.5f)
					.setEase(LeanTweenType.easeInOutBack)
					.setDelay(delay);
				LeanTween.scale(special.colorSpline.gameObject, Vector3.one * 0.65f, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.5f)
					.setEase(LeanTweenType.easeInOutBack)
					.setDelay(delay);

				LeanTween.alpha(special.fadeSpline.gameObject, 0.5f, MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.5f)
					.setEase(LeanTweenType.easeInOutBack)
					.setDelay(delay);


				// AnimationComplete is called when pulse1 snaps to 2.2, right after the delay, not
				// when the 0.5s growth or 0.75s pulse tweens end.
				LeanTween.scale(special.pulse1Spline.gameObject, Vector3.one * 2.2f, 0f)
					.setDelay(delay)
					.setOnComplete(()=> {
						LeanTween.scale(special.pulse1Spline.gameObject, Vector3.one * 8f, 0.75f)
						.setEase(LeanTweenType.easeOutExpo);
						LeanTween.alpha(special.pulse1Spline.gameObject, 0f, 0.75f)
						.setEase(LeanTweenType.easeOutQuad);
						AnimationComplete();
					});
					
			}
			else
			{
				// Reaches full scale after delay plus 0.5s, or after the delay alone while a level
				// is being created.
				LeanTween.scale(point.gameObject, new Vector3(1f, 1f, 1f), MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.5f)
				   .setEase(LeanTweenType.easeOutElastic)
				   .setDelay(delay)
				   .setOnComplete(() =>
				   {
					   AnimationComplete();
				   });
			}
        }
    }
}
