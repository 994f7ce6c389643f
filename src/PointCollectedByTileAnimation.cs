/*
 * Moves the point onto the active tile one unit lower in z, shrinks it to zero, then puts it back
 * at its starting position and calls AnimationComplete.
 */
using UnityEngine;

namespace Hexagon
{
	class PointCollectedByTileAnimation : BasePointAnimation
	{
		public PointCollectedByTileAnimation(Point point, float delay) : base(point, delay)
		{
			LineManager lm = MonoSingleton<LineManager>.Instance;

			// Saved before the move so the point can be restored once it has shrunk away.
			Vector3 currentPosition = point.transform.position;

			LeanTween.move(point.gameObject, new Vector3(lm.activeTile.transform.position.x, lm.activeTile.transform.position.y, currentPosition.z - 1f), MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.3f)
			  .setDelay(delay)
			  .setOnComplete(() => {

				  LeanTween.scale(point.gameObject, new Vector3(0f, 0f, 0f), MonoSingleton<LevelManager>.Instance.isCreatingLevel ? 0f : 0.2f)
						 .setOnComplete(() =>
						 {
							 point.transform.position = currentPosition;
							 AnimationComplete();
						 });

			  });

		}
	}
}
