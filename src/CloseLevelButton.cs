/*
 * A button that is visible only while a level is built and running. It appears when level creation
 * finishes and hides when the level ends or starts being destroyed. Clicking it shows the global
 * loader and opens the level stop screen.
 */
namespace Hexagon
{
    using UnityEngine;

    public class CloseLevelButton : ButtonBase
    {
        public override void Start()
        {
            base.Start();
            this.gameObject.SetActive(false);
            // Assigned rather than added, so this replaces any click handler set earlier.
            OnClickHandler = this.OnClick_OpenLevelStopScreen;
            this.eventManager.OnLevel_Stop_Creating_Level += this.EventManager_OnLevel_Stop_Creating_Level;
            this.eventManager.OnLevel_Start_Destroying_Level += this.EventManager_OnLevel_Start_Destroying_Level;
            this.eventManager.OnLevel_Ended += this.EventManager_OnLevel_Ended;
        }

        private void OnClick_OpenLevelStopScreen(HedgehogTeam.EasyTouch.Gesture gesture)
        {
            GROWManager.Instance.ShowLoader();
            ScreenManager.Instance.ToggleLevelStopScreen(true);
        }

        private void EventManager_OnLevel_Stop_Creating_Level()
        {
            this.gameObject.SetActive(true);
        }

        private void EventManager_OnLevel_Start_Destroying_Level()
        {
            this.gameObject.SetActive(false);
        }

        private void EventManager_OnLevel_Ended()
        {
            this.gameObject.SetActive(false);
        }
    }
}
