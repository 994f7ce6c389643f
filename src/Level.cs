/*
 * Game-level component whose Update only defers to the base class.
 */
using UnityEngine;

namespace Hexagon {
	public class Level : BaseMonoBehaviour {
		public enum Type {
			Default
		}

		public override void Update() {
			base.Update();
		}
	}
}
