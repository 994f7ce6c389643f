/*
 * Confirmation dialog for sending lives through Facebook. When send is tapped, the public id lists
 * are passed unchanged to the Facebook manager and the screen hides; close dismisses it without
 * sending.
 */
using System.Collections.Generic;
using Hexagon;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Hexagon
{
    public class SendLivesScreen : BaseScreen
    {
        public ButtonBase CloseButton;
        public ButtonBase SendButton;
        public WordWrap Description;
        /// <summary>
        /// Read only when send is tapped. This class never fills or clears either list, so callers
        /// set them before the screen is used.
        /// </summary>
        public List<string> FBids = new List<string>();
        public List<string> RequestIDS = new List<string>();

        private GameObject _overlay;

        public override void Awake()
        {
            base.Awake();
        }

        public override void Start()
        {
            base.Start();
            
            CloseButton.OnClickHandler = Close;
            SendButton.OnClickHandler = OnClick_SendLives;
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }

        private void OnClick_SendLives(Gesture gesture)
        {
            FacebookManager.Instance.SendLife(FBids, RequestIDS);
            screenManager.ToggleSendLivesScreen(false);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
