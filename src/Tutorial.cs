/*
 * A placeholder tile that, in play mode, swaps in the concrete tutorial chosen by tutorialType,
 * initializes it on the same tile and destroys itself. Outside play mode it initializes as an
 * ordinary tile with the default skin.
 */
using System;
using UnityEngine;

namespace Hexagon
{
	[Serializable]
	public class Tutorial : BaseTile
	{
		[Serializable]
		public enum TutorialType
		{
			None,
			Rotate,
			ConnectPoints,
			SpecialPoints,
			Collector
		}

		public TutorialType tutorialType;

		public Tutorial ()
		{
		}

		public override void Init (Tile tile)
		{
			if (Application.isPlaying) 
			{
				switch (this.tutorialType)
				{
				case TutorialType.Rotate:
					tile.TileData = ScriptableObject.CreateInstance<RotateTutorial> ();
					break;

				case TutorialType.ConnectPoints:
					tile.TileData = ScriptableObject.CreateInstance<ConnectTutorial> ();
					break;

				case TutorialType.SpecialPoints:
					tile.TileData = ScriptableObject.CreateInstance<SpecialPointTutorial> ();
					break;

				case TutorialType.Collector:
					tile.TileData = ScriptableObject.CreateInstance<CollectorTutorial> ();
					break;
				}

				tile.TileData.Init (tile);

				// Only this placeholder is destroyed; the tile now holds and runs the new
				// instance.
				UnityEngine.Object.Destroy (this);
			}else
			{
				base.Init (tile);
			}
		}

		protected override void OnEnable ()
		{
			this.SkinPath = "Prefabs/Tiles/Default";
		}
	}
}
