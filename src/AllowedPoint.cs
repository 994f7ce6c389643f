/*
 * Point template and its weight for BaseLevel.GetRandomPoint's weighted pick.
 */
using UnityEngine;

namespace Hexagon{
	public class AllowedPoint : BaseScriptableObject {

		public BasePoint Point;
		
		public int Weight = 1;
	}
}
