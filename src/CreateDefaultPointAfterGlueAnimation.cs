/*
 * Puts the point at full scale, then tweens to that same scale so AnimationComplete runs after the
 * delay plus 0.2s, or after the delay alone while a level is being created.
 */
using UnityEngine;

namespace Hexagon
{
	class CreateDefaultPointAfterGlueAnimation : BasePointAnimation
	{
		public CreateDefaultPointAfterGlueAnimation(Point point, float delay) : base(point, delay)
		{
			point.transform.localScale = Vector3.one;
			LeanTween.scale(point.gameObject, new Vector3(1f, 1f, 1f), MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.2f)
			   .setDelay(delay)
			   .setOnComplete(() =>
			   {
				   AnimationComplete();
			   });
		}
	}
}
