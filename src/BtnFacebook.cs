/*
 * Button that starts a Facebook login through the FacebookManager singleton when tapped, after the
 * base Start has run.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

namespace Hexagon {
	public class BtnFacebook : ButtonBase {
		public override void Start ()
		{
			base.Start();
			OnClickHandler = OnClick_Start;
		}
		
		void OnClick_Start (HedgehogTeam.EasyTouch.Gesture gesture)
		{
			FacebookManager.Instance.FBLogin();
		}

	}	
}
