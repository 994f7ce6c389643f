/*
 * Shows the current level's title while a level is on screen, and hides it when the level ends or
 * starts being destroyed.
 */
namespace Hexagon
{
    using UnityEngine;

    public class LevelLabel : BaseMonoBehaviour
    {
        public TextMesh levelText;

        public override void Start()
        {
            base.Start();
            this.gameObject.SetActive(false);
            this.eventManager.OnLevel_Stop_Creating_Level += this.EventManager_OnLevel_Stop_Creating_Level;
            this.eventManager.OnLevel_Start_Destroying_Level += this.EventManager_OnLevel_Start_Destroying_Level;
            this.eventManager.OnLevel_Ended += this.EventManager_OnLevel_Ended;
        }

        private void EventManager_OnLevel_Ended()
        {
            this.gameObject.SetActive(false);
        }

        private void EventManager_OnLevel_Start_Destroying_Level()
        {
            this.gameObject.SetActive(false);
        }

        private void EventManager_OnLevel_Stop_Creating_Level()
        {
            this.gameObject.SetActive(true);
            // Strips "Level" and leading zeros from the level name, so "Level007" becomes "Trial
            // 7"; a name with only zeros after the prefix leaves nothing after "Trial ".
            this.levelText.text = "Trial " + this.levelManager.currentLevel.name.Replace("Level", string.Empty).TrimStart('0');
        }
    }
}
