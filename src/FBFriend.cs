/*
 * Holds one Facebook friend's name and ID, plus a selection flag that starts as set.
 */
using UnityEngine;

namespace Hexagon
{
		public class FBFriend
		{
				public string Name;
				public string ID;
				public bool Checked = true;
		}
}
