/*
 * A locked tile that sets the locked type and skin and nudges itself along z when initialized.
 */
using System;
using UnityEngine;

namespace Hexagon
{
	[Serializable]
	public class LockedTile : BaseTile
	{
		public LockedTile ()
		{
		}

		public override void Init(Tile tile)
		{
			base.Init(tile);

			// Each Init adds another 0.01 to z, after the base init.
			tile.transform.position = new Vector3(tile.transform.position.x, tile.transform.position.y, tile.transform.position.z + 0.01f);
		}

		public override void UpdateSkin()
		{
			base.UpdateSkin();
		}

		protected override void OnEnable ()
		{
			Type = Tile.Type.Locked;
			SkinPath = "Prefabs/Tiles/Locked";
		}
	}
}
