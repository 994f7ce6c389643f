/*
 * Checks the rating prompt, analytics recording, score reset and the map's reset, rating and
 * logout buttons, driving the game through the shared Play helpers. Every test begins with a new
 * game from Play, which clears PlayerPrefs and the store inventory, so any use count, date or
 * completion written here lasts only for that test. WinAndContinue writes rating eligibility
 * before winning Level0001; the first two tests then expect the rate screen once the game is back
 * on the map.
 */
using System;
using System.Linq;
using Hexagon;
using Host;
using Soomla.Store;
using UnityEngine;
using Xunit;

namespace Hexagon.Tests
{
    public class RatingAndResetTests
    {
        /// <summary>Wins Level0001 as a player who has used the game long enough, and goes back to the map.</summary>
        private static void WinAndContinue()
        {
            LevelManager level = Play.ToLevel();
            // A use count of 20 and a first-use date five days back are written after the level
            // opens, so the rating check that follows the win reads them.
            PlayerPrefs.SetInt("UniRateUseCount", 20);
            PlayerPrefs.SetString("UniRateFirstUseDate", DateTime.UtcNow.AddDays(-5).ToBinary().ToString());
            // With every point in Category1, any turn brings matching colours together and
            // collects them.
            foreach (Point p in Play.Points) p.pointData.Category = Point.Category.Category1;
            // Leaving one move makes this single turn the last move, so the level ends and the
            // ContinueButton tapped next is there.
            level.currentLevel.numMoves = 1;
            // The 12 s wait covers the line removal and the end-of-level screens.
            Play.Turn(Play.MiddleTile, 60f, 12f);
            Play.Tap("ContinueButton");
            GameHost.Wait(3f);
        }

        [Fact]
        public void After_enough_uses_the_rate_screen_opens_on_the_map_and_rating_stops_it()
        {
            WinAndContinue();
            Assert.True(ScreenManager.Instance.rateScreen.gameObject.activeSelf);
            Assert.Contains(UnityEngine.Analytics.Analytics.Recorded, e => e.Key == "Review");

            Play.Tap("RateNowButton");
            Assert.False(ScreenManager.Instance.rateScreen.gameObject.activeSelf);
            Assert.Equal(1, ScreenManager.Instance.rateScreen.rated);
            Assert.Contains(Application.OpenedUrls, u => u.StartsWith("market://"));
            Assert.False(UniRate.Instance.ShouldPromptForRating());
        }

        [Fact]
        public void Remind_me_later_brings_the_prompt_back_a_day_later()
        {
            WinAndContinue();
            Play.Tap("RemindMeLaterButton");
            Assert.Equal(1, ScreenManager.Instance.rateScreen.remindLater);
            Assert.False(UniRate.Instance.ShouldPromptForRating());
            try
            {
                // Moving the clock two days ahead puts it past the one-day delay; the finally
                // block puts real time back so later tests are unaffected.
                UniRate.Now = () => DateTime.UtcNow.AddDays(2);
                Assert.True(UniRate.Instance.ShouldPromptForRating());
            }
            finally
            {
                UniRate.Now = () => DateTime.UtcNow;
            }
        }

        [Fact]
        public void Playing_a_level_records_its_analytics_events()
        {
            LevelManager level = Play.ToLevel();
            // A chain of four around the middle tile shares Category1, and the rest of the board
            // alternates colours, so only that chain forms a line.
            Play.Paint(Play.Chain(Play.MiddleTile, 4));
            LineManager.Instance.FindAndRemoveConnected();
            GameHost.Wait(4f);
            // Closing the level and quitting is what records LevelStopPlaying and LevelEnded.
            Play.Tap("CloseLevelButton(Clone)");
            Play.Tap("QuitButton");
            GameHost.Wait(2f);

            var names = UnityEngine.Analytics.Analytics.Recorded.Select(e => e.Key).ToList();
            foreach (string name in new[] { "LevelCreated", "PointCreated", "PointCollected", "LineCollected", "LevelStopPlaying", "LevelEnded" })
                Assert.Contains(name, names);
            var ended = UnityEngine.Analytics.Analytics.Recorded.Last(e => e.Key == "LevelEnded").Value;
            Assert.Equal(1, ended["Level"]);
        }

        [Fact]
        public void Reset_scores_locks_the_chapters_again_wipes_progress_keeps_the_gems_and_moves_the_guide()
        {
            Play.ToMap();
            // The gem balance is read before the reset so the test can show that the reset leaves
            // it unchanged.
            int gems = Play.Gems;
            // Completions and both chapter items are given first so the reset has progress to
            // wipe.
            Play.CompleteChapter(0);
            StoreInventory.GiveItem("Chapter01", 1);
            StoreInventory.GiveItem("Chapter02", 1);
            Play.Tap("ResetScoresButton");
            GameHost.Wait(3f);

            Assert.Equal(0, StoreInventory.GetItemBalance("Chapter02"));
            Assert.False(PlayerPrefs.HasKey("Level0001_completed"));
            Assert.Equal(gems, Play.Gems);
            Assert.Contains("Open this chapter first, starchild", GameHost.DescribeScreen());
        }

        [Fact]
        public void Once_the_reset_rating_and_logout_buttons_are_gone_a_tap_on_nothing_does_none_of_their_work()
        {
            Play.ToMap();
            // Logging in first means the logged-in check at the end shows the logout did not run.
            Play.Tap("BtnFacebook");
            Play.CompleteChapter(0);
            UnityEngine.Object.Destroy(Play.Find<ResetScoresButton>().gameObject);
            UnityEngine.Object.Destroy(Play.Find<BtnOpenRate>().gameObject);
            UnityEngine.Object.Destroy(Play.Find<FBLogout>().gameObject);
            // Destroy takes effect only at the end of a frame, so the wait lets the three buttons
            // disappear before the tap.
            GameHost.Wait(0.5f);

            // Each assert below looks for one button's effect: the completion kept (reset), no
            // "Rating reset" banner (rating) and still logged in (logout).
            GameHost.TapAt(new Vector2(1, 1));
            Assert.True(PlayerPrefs.HasKey("Level0001_completed"));
            Assert.NotEqual("Rating reset", Play.Banner);
            Assert.True(Facebook.Unity.FB.IsLoggedIn);
        }

        [Fact]
        public void Reset_rating_counts_uses_again_and_says_so()
        {
            Play.ToMap();
            // A count of 20 gives the reset a nonzero count to bring back to 0.
            PlayerPrefs.SetInt("UniRateUseCount", 20);
            Play.Tap("BtnOpenRate");
            Assert.Equal(0, UniRate.Instance.usesCount);
            Assert.Equal("Rating reset", Play.Banner);
        }
    }
}
