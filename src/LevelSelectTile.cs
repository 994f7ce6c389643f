/*
 * Sprite-rendered map tile that holds a list of child objects.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Hexagon {
	[RequireComponent(typeof(SpriteRenderer))]
	public class LevelSelectTile : BaseMonoBehaviour {
		public List<GameObject> children;
	}
}
