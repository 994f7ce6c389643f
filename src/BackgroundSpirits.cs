/*
 * Keeps this object hidden except between the end of level creation and either the start of level
 * destruction or the end of the level. It responds only to event manager events, which are hooked
 * up in Start and only in play mode.
 */
using UnityEngine;

namespace Hexagon
{
    public class BackgroundSpirits : BaseMonoBehaviour
    {
        public override void Start()
        {
            base.Start();
            // Only play hides it; in edit mode the scene keeps it as it is.
            if (!Application.isPlaying) return;

            gameObject.SetActive(false);

            // These are plain C# events, so the handlers still run while the object is inactive,
            // and the creation-finished handler can switch it back on.
            eventManager.OnLevel_Stop_Creating_Level += EventManager_OnLevel_Stop_Creating_Level;
            eventManager.OnLevel_Start_Destroying_Level += EventManager_OnLevel_Start_Destroying_Level;
            eventManager.OnLevel_Ended += EventManager_OnLevel_Ended;
        }
        
        private void EventManager_OnLevel_Ended()
        {
            gameObject.SetActive(false);
        }
        
        private void EventManager_OnLevel_Start_Destroying_Level()
        {
            gameObject.SetActive(false);
        }
        
        private void EventManager_OnLevel_Stop_Creating_Level()
        {
            gameObject.SetActive(true);
        }
    }
}
