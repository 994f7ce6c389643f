/*
 * Guide button that loads its assigned level through the Header when tapped. If no level is set it
 * opens the assigned chapter instead, and with neither set it does nothing.
 */
using UnityEngine;

namespace Hexagon {
	public class GuideOpenLevelButton : ButtonBase {

		public LevelConfig LevelToOpen;
		public ChapterConfig ChapterToOpen;

		public override void Start ()
		{
			base.Start();
			OnClickHandler = OnClick_OpenLevel;
		}

		void OnClick_OpenLevel (HedgehogTeam.EasyTouch.Gesture gesture)
		{
			if(LevelToOpen!=null)
			{
				Debug.Log("Open level");
				FindObjectOfType<Header>().LoadLevel(LevelToOpen);
			}else if(ChapterToOpen!=null)
			{
				Debug.Log("Open chapter");
				ChapterToOpen.Open();
			}
		}
		
	}
}
