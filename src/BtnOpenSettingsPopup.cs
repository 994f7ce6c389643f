/*
 * Settings button whose visibility follows the level lifecycle. It is shown once a level finishes
 * being created and hidden when a level starts being destroyed or ends. A tap shows the loader and
 * opens the settings screen.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

namespace Hexagon {
	public class BtnOpenSettingsPopup : ButtonBase {

		public override void Start()
		{
			base.Start();
			// Only objects whose name contains "SettingsButton" start hidden and react to the
			// level events below. Any other object using this script is set active here and stays
			// so.
			if(gameObject.name.Contains("SettingsButton") )
				gameObject.SetActive(false);
			else
				gameObject.SetActive(true);
			
			OnClickHandler = OnClick_OpenLevelStopScreen;
			eventManager.OnLevel_Stop_Creating_Level += EventManager_OnLevel_Stop_Creating_Level;
			eventManager.OnLevel_Start_Destroying_Level += EventManager_OnLevel_Start_Destroying_Level;
			eventManager.OnLevel_Ended += EventManager_OnLevel_Ended;
		}

		void OnClick_OpenLevelStopScreen (HedgehogTeam.EasyTouch.Gesture gesture)
		{
			GROWManager.Instance.ShowLoader();
			ScreenManager.Instance.ToggleSettingsScreen(true);
		}

		void EventManager_OnLevel_Stop_Creating_Level ()
		{
			if(gameObject.name.Contains("SettingsButton") )
				gameObject.SetActive(true);
		}

		void EventManager_OnLevel_Start_Destroying_Level ()
		{
			if(gameObject.name.Contains("SettingsButton") )
				gameObject.SetActive(false);
		}
		
		void EventManager_OnLevel_Ended ()
		{
			if(gameObject.name.Contains("SettingsButton") )
				gameObject.SetActive(false);
		}
	}	
}
