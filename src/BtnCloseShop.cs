/*
 * Button whose tap closes the shop through the GROW manager singleton.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

namespace Hexagon {
	public class BtnCloseShop : ButtonBase {
		public override void Start ()
		{
			OnClickHandler = OnClick_Start;
		}

		void OnClick_Start (HedgehogTeam.EasyTouch.Gesture gesture)
		{
			GROWManager.Instance.CloseShop();
		}

	}	
}
