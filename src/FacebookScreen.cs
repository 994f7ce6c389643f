/*
 * Facebook panel that switches between a logged-out view (description and login button) and a
 * logged-in view (profile picture, invite and logout buttons). Start wires the buttons and
 * subscribes to the event manager's login and logout events. OnEnable applies the current login
 * state, and each event handler switches the view the same way. Logging in starts a coroutine that
 * downloads the profile picture; logging out stops it.
 */
using Facebook.Unity;
using Hexagon;
using HedgehogTeam.EasyTouch;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Hexagon
{
    public class FacebookScreen : BaseScreen
    {


        public GameObject Description;

        public ButtonBase BtnClose;
        public ButtonBase FBButton;
        public ButtonBase InviteFriends;

        public GameObject ProfilePic;

        public ButtonBase FBLogout;

        public override void Start()
        {
            base.Start();

            // Buttons and event subscriptions are wired only while the application is playing.
            if (Application.isPlaying)
            {
                BtnClose.OnClickHandler = Close;
                FBButton.OnClickHandler = OnClick_FacebookLogin;
                InviteFriends.OnClickHandler = InviteFBFriends;
                FBLogout.OnClickHandler = OnClick_FacebookLogout;

                eventManager.OnFacebook_LoggedIn += EventManager_OnFacebook_LoggedIn;
                eventManager.OnFacebook_LoggedOut += EventManager_OnFacebook_LoggedOut;
            }

        }

        public override void OnEnable()
        {
            base.OnEnable();

            if (FB.IsLoggedIn)
            {
                // Applies the view only when this object itself is active.
                if (this.gameObject.activeSelf)
                {
                    ProfilePic.SetActive(true);
                    InviteFriends.gameObject.SetActive(true);
                    EventManager_OnFacebook_LoggedIn();
                }
            }
            else
            {
                if (this.gameObject.activeSelf)
                {
                   EventManager_OnFacebook_LoggedOut();
                }
            }
        }

        void OnClick_FacebookLogin(Gesture gesture)
        {
            // Only requests a login when not already logged in; success comes back through
            // OnFacebook_LoggedIn.
            if (!FB.IsLoggedIn)
            {
                MonoSingleton<FacebookManager>.Instance.FBLogin();
            }
        }

        void OnClick_FacebookLogout(Gesture gesture)
        {
            MonoSingleton<FacebookManager>.Instance.FBLogout();
        }

        public override void Update()
        {
            base.Update();

            // Runs every frame and keeps the loader shown while this object is active.
            if ( this.gameObject.activeSelf )
            {
                MonoSingleton<GROWManager>.Instance.ShowLoader();
            }
            else
            {
                MonoSingleton<GROWManager>.Instance.HideLoader();
            }
        }

        public void InviteFBFriends( Gesture gesture )
        {
            MonoSingleton<FacebookManager>.Instance.RecommendGame();
        }

        void EventManager_OnFacebook_LoggedIn()
        {
            // Started by name so that the logout handler can stop it with StopCoroutine and the
            // same string.
            StartCoroutine("WaitForProfilePic");
            ProfilePic.SetActive(true);
            InviteFriends.gameObject.SetActive(true);
            FBLogout.gameObject.SetActive(true);
            Description.SetActive(false);
            FBButton.gameObject.SetActive(false);

        }

        void EventManager_OnFacebook_LoggedOut() {
            // Stops a pending download so that a picture cannot appear after logout.
            StopCoroutine("WaitForProfilePic");
            ProfilePic.SetActive(false);
            InviteFriends.gameObject.SetActive(false);
            FBLogout.gameObject.SetActive(false);
            Description.SetActive(true);
            FBButton.gameObject.SetActive(true);
        }

        IEnumerator WaitForProfilePic()
        {
            // Waits for the profile picture download, then, unless it failed, builds a sprite
            // centred on its pivot from the full texture.
            WWW www = new WWW(MonoSingleton<FacebookManager>.Instance.ProfilePicURL);
            // Suspends until the request finishes, whether it succeeded or failed.
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                ProfilePic.GetComponent<SpriteRenderer>().sprite = Sprite.Create(www.texture, new Rect(0,0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
            }
        }


        public override void OnDestroy()
        {
            base.OnDestroy();
            
        }
      
        
        
        
        
    }
}
