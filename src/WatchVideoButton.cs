/*
 * Button that plays a rewarded ad when the device reports internet access, and otherwise shows a
 * "No internet" message with no extra prefab.
 */
using Hexagon;
using HedgehogTeam.EasyTouch;
using UnityEngine;

public class WatchVideoButton : ButtonBase {
    override public void Start() {
        base.Start ();
        OnClickHandler = OnClick_WatchVideo;
    }

    private void OnClick_WatchVideo(Gesture gesture) {
        if(ConnectionUtil.InternetAvailable())
            AdsManager.Instance.ShowRewardedAd();
        else
            ScreenManager.Instance.ShowMessage("No internet", "You're not connected to the internet. Check your connection and try again.", string.Empty);
    }
}
