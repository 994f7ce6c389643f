/*
 * Screen shown when the player asks for extra lives; it shows the global loader whenever it is
 * enabled. Asking needs a Facebook session: when the player is logged in the screen closes and the
 * friend list is fetched, otherwise it closes and the Facebook connect screen opens instead.
 */
using Facebook.Unity;
using Hexagon;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Hexagon
{
    public class LivesScreen : BaseScreen
    {
        public ButtonBase CloseButton;
        public ButtonBase AskButton;

        public override void Awake()
        {
            base.Awake();
        }

        public override void Start()
        {
            base.Start();
            
            CloseButton.OnClickHandler = Close;
            AskButton.OnClickHandler = OnClick_AskLives;
        }

        public override void OnEnable()
        {
            base.OnEnable();
            GROWManager.Instance.ShowLoader();
        }

        private void OnClick_AskLives(Gesture gesture)
        {
            // Both branches hide this screen before moving on.
            if(FB.IsLoggedIn)
            {
                screenManager.ToggleLivesScreen(false);
                FacebookManager.Instance.GetFacebookFriendList();
            }
            else
            {
                Debug.Log("Not connected with Facebook");
                screenManager.ToggleLivesScreen(false);
                screenManager.ToggleFacebookScreen(true);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
