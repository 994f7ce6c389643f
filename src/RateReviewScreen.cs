/*
 * Rating prompt that passes the player's choice on to UniRate and records it. "Rate now" and
 * "remind me later" each send the matching message to the UniRate object, subscribe to its
 * callback and close the screen. The callbacks then set the public rated or remindLater flag to 1.
 * Close only dismisses the screen and touches neither flag.
 */
using Hexagon;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Hexagon
{
    public class RateReviewScreen : BaseScreen
    {
        public ButtonBase CloseButton;
        public ButtonBase RateNowButton;
        public ButtonBase RemindMeLaterButton;

        /// <summary>
        /// Stays 0 until UniRate reports a rating attempt; nothing here sets it back to 0.
        /// </summary>
        private int _rated;
        private int _remindLater;
        private GameObject _overlay;

        public int rated
        {
            get { return this._rated; }
        }

        public int remindLater
        {
            get { return this._remindLater; }
        }

        public override void Awake()
        {
            base.Awake();
        }

        public override void Start()
        {
            base.Start();

            CloseButton.OnClickHandler = Close;
            RateNowButton.OnClickHandler = RateNow;
            RemindMeLaterButton.OnClickHandler = RemindMeLater;
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }

        public void RateNow(Gesture gesture)
        {
            // SendMessage calls the named method on UniRate's GameObject, so these strings must
            // match its method names exactly.
            UniRate.Instance.SendMessage("UniRateUserWantToRate");
            // Removed before it is added, so tapping again keeps one subscription.
            UniRate.Instance.OnUserAttemptToRate -= UniRate_OnUserAttemptToRate;
            UniRate.Instance.OnUserAttemptToRate += UniRate_OnUserAttemptToRate;
            Close(gesture);
        }

        private void UniRate_OnUserAttemptToRate()
        {
            this._rated = 1;
        }

        public void RemindMeLater(Gesture gesture)
        {
            UniRate.Instance.SendMessage("UniRateUserWantRemind");
            UniRate.Instance.OnUserWantReminderToRate -= UniRate_OnUserWantReminderToRate;
            UniRate.Instance.OnUserWantReminderToRate += UniRate_OnUserWantReminderToRate;
            Close(gesture);
        }

        private void UniRate_OnUserWantReminderToRate()
        {
            this._remindLater = 1;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
