/*
 * Profile button that is set active at Start and opens the Facebook screen through ScreenManager
 * when tapped.
 */
using UnityEngine;

namespace Hexagon {
	public class FacebookProfile : ButtonBase {

		public GameObject ProfilePic;

		public override void Start ()
		{
			base.Start ();
			gameObject.SetActive(true);
			OnClickHandler = OnClick_OpenFacebookScreen;
		}

		void OnClick_OpenFacebookScreen (HedgehogTeam.EasyTouch.Gesture gesture)
		{
			ScreenManager.Instance.ToggleFacebookScreen(true);
		}

	}
}
