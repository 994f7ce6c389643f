/*
 * Shows rewarded video ads through Unity Ads and reports each outcome to the player with a
 * ScreenManager message. A Start coroutine polls until the ad service is initialized and ready,
 * and only then sets the flag that ShowRewardedAd checks. When an ad finishes, HandleShowResult
 * grants the reward through Soomla's StoreInventory. Every other path ends in a message that uses
 * the NoRewardGem prefab.
 */
namespace Hexagon
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Advertisements;
    using Soomla.Store;

    public class AdsManager : MonoSingleton<AdsManager>
    {
        /// <summary>
        /// Set to true only by the Start polling loop and never reset, so ShowRewardedAd takes its
        /// not-initialized branch until that loop ends.
        /// </summary>
        bool _isInitialized;

        public bool isInitialized
        {
            get { return _isInitialized; }
        }

        IEnumerator Start()
        {
            // Checks every half second until the SDK reports both initialized and ready, so the
            // flag never flips while the service is still starting.
            while (Advertisement.isInitialized == false || Advertisement.IsReady() == false)
            {
                yield return new WaitForSeconds(.5f);
            }

            _isInitialized = true;
        }

        public void ShowRewardedAd()
        {
            if (_isInitialized)
            {
                if (Advertisement.IsReady("rewardedVideo"))
                {
                    // The callback receives the result of this one Show call, and the reward is
                    // decided there.
                    var options = new ShowOptions { resultCallback = HandleShowResult };

                    Advertisement.Show("rewardedVideo", options);
                }
                else //IF NOT READY
                {
                    ScreenManager.Instance.ShowMessage("Turn Your Destiny", "There is no advertisement to show at this moment. Please try again in a few minutes.", "Prefabs/UI/NoRewardGem");
                }
            }
            else //IF NOT INITIALIZED
            {
                // Initialization is retried here, but the player still gets a failure message on
                // this tap and has to ask again later.
                Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);

                ScreenManager.Instance.ShowMessage("Turn Your Destiny", "Advertisements could not be initialized. Please try again in a few minutes.", "Prefabs/UI/NoRewardGem");
            }
        }

        void HandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    #region FINISHED THE AD
                    // One coin_currency item is granted only when the ad reaches Finished; Skipped
                    // and Failed grant nothing.
                    StoreInventory.GiveItem("coin_currency", 1);
                    ScreenManager.Instance.ShowMessage("Turn Your Destiny", "Thanks for supporting Turn your Destiny. As a reward you received one gem!", "Prefabs/UI/RewardGem");
                    #endregion
                    break;
                case ShowResult.Skipped:
                    #region HE SKIPPED THE AD
                    ScreenManager.Instance.ShowMessage("Turn Your Destiny", "To receive your reward, you need to watch the advertisement till it end.", "Prefabs/UI/NoRewardGem");
                    #endregion
                    break;
                case ShowResult.Failed:
                    #region FAILED TO SHOW THE AD
                    ScreenManager.Instance.ShowMessage("Turn Your Destiny", "Something went wrong while showing the advertisement. Please try again at a later time.", "Prefabs/UI/NoRewardGem");
                    #endregion
                    break;
            }
        }
    }
}
