/*
 * Exercises the Facebook features by tapping through the game's screens and then inspecting
 * FacebookAccount, whose lists record friends, posts, sent requests, incoming requests and deleted
 * request ids. Most tests start from LogIn, Play.ToMap or Play.ToLevel. The checks cover login and
 * logout, taking up a login saved from an earlier start, invites, sharing a won level or an
 * unlocked chapter, the offline path, and asking for and gifting lives.
 */
using System;
using System.Linq;
using Facebook.Unity;
using Hexagon;
using Host;
using UnityEngine;
using Xunit;

namespace Hexagon.Tests
{
    public class FacebookTests
    {
        /// <summary>
        /// Opens the map and taps the Facebook button; the tests below rely on this leaving FB
        /// logged in with the profile name Player.
        /// </summary>
        private static void LogIn()
        {
            Play.ToMap();
            Play.Tap("BtnFacebook");
        }

        [Fact]
        public void Logging_in_shows_the_name_and_the_facebook_screen_offers_invite_and_logout()
        {
            LogIn();
            Assert.True(FB.IsLoggedIn);
            Assert.Equal("Player", FacebookManager.Instance.ProfileName);

            Play.Tap("FacebookProfile");
            FacebookScreen screen = ScreenManager.Instance.facebookScreen;
            Assert.True(screen.InviteFriends.gameObject.activeSelf);
            Assert.True(screen.FBLogout.gameObject.activeSelf);
            Assert.False(screen.FBButton.gameObject.activeSelf);
        }

        [Fact]
        public void A_login_kept_from_the_last_start_is_taken_up_with_the_profile()
        {
            LogIn();
            // The login is saved to a temporary file before GameHost.Start restarts the game and
            // loaded back right after, so the restarted game finds a kept login; the file is
            // removed before the 4 s wait in which the game must take it up.
            string file = System.IO.Path.GetTempFileName();
            FacebookAccount.SaveFile(file);
            GameHost.Start();
            FacebookAccount.LoadFile(file);
            System.IO.File.Delete(file);
            GameHost.Wait(4f);

            Assert.True(FacebookManager.Instance.isLoggedIn);
            Assert.Equal("Player", FacebookManager.Instance.ProfileName);
        }

        [Fact]
        public void Logging_out_from_the_facebook_screen_offers_login_again()
        {
            LogIn();
            Play.Tap("FacebookProfile");
            Play.Tap("FacebookScreen/FBLogout");
            Assert.False(FB.IsLoggedIn);
            Assert.True(ScreenManager.Instance.facebookScreen.FBButton.gameObject.activeSelf);
        }

        [Fact]
        public void Inviting_friends_sends_a_request_and_congratulates()
        {
            LogIn();
            Play.Tap("FacebookProfile");
            Play.Tap("InviteFriends");
            Assert.Equal("Come play this great game!", FacebookAccount.SentRequests.Single().message);
            Assert.Equal("Congratulations", ScreenManager.Instance.messageScreen.Title.text);
        }

        [Fact]
        public void Without_internet_each_facebook_action_says_so()
        {
            Play.ToMap();
            // With the network marked unreachable, neither the login nor the chapter share may
            // reach Facebook: no login and no post.
            Application.internetReachability = NetworkReachability.NotReachable;
            Play.Tap("BtnFacebook");
            Assert.False(FB.IsLoggedIn);
            Assert.Equal("No internet", ScreenManager.Instance.messageScreen.Title.text);
            FacebookManager.Instance.ShareUnlockedChapter("1", "The Forest of Wolves");
            Assert.Empty(FacebookAccount.Posts);
        }

        [Fact]
        public void Sharing_a_won_level_asks_for_publish_permission_first_and_posts_it()
        {
            LevelManager level = Play.ToLevel();
            foreach (Point p in Play.Points) p.pointData.Category = Point.Category.Category1;
            level.currentLevel.numMoves = 1;
            // All points in one category and a single move make this turn win the level, which
            // brings up the end screen with its share button.
            Play.Turn(Play.MiddleTile, 60f, 12f);
            Play.Tap("LevelEndScreen/FBContainer/FacebookButton");

            // Sharing must have requested publish_actions on the current token, and the post's
            // link carries the level number as level=1.
            Assert.Contains("publish_actions", AccessToken.CurrentAccessToken.Permissions);
            Assert.Contains("level=1", FacebookAccount.Posts.Single()["link"]);
            Assert.Equal("Your fortune has been succesfully shared!", ScreenManager.Instance.messageScreen.Description.Text);
        }

        [Fact]
        public void Sharing_an_unlocked_chapter_gives_ten_gems_the_first_time_only()
        {
            Play.ToMap();
            Play.Tap("ChapterButton_Wolf(Clone)");
            Play.Tap("DomainStartScreen/FacebookButton");
            // 20 gems are the 10 from the first run plus 10 for the first share; the second share
            // still posts, making two posts, but the count stays at 20.
            Assert.Equal(20, Play.Gems);
            Play.Tap("BtnClose");
            Play.Tap("DomainStartScreen/FacebookButton");
            Assert.Equal(2, FacebookAccount.Posts.Count);
            Assert.Equal(20, Play.Gems);
        }

        [Fact]
        public void Asking_friends_for_lives_sends_the_request_to_the_ticked_friends()
        {
            LogIn();
            FacebookAccount.Friends.Add(new System.Collections.Generic.KeyValuePair<string, string>("201", "Anna"));
            FacebookAccount.Friends.Add(new System.Collections.Generic.KeyValuePair<string, string>("202", "Bram"));
            Play.Tap("LivesButton");
            Play.Tap("AskButton");
            // Both friends added above must be listed on the ask screen.
            Assert.Contains("Anna", GameHost.DescribeScreen());
            Assert.Contains("Bram", GameHost.DescribeScreen());

            GameObject bramRow = FacebookManager.Instance.FBFriendScrollList.GetComponentsInChildren<FBFriendListItem>().First(r => r.NameLabel.text == "Bram").gameObject;
            // The tap lands on Bram's checkbox; afterwards only Anna's id 201 is sent, so the test
            // expects rows to start ticked and this tap to untick Bram.
            GameHost.TapAt(GameHost.ScreenPoint(bramRow.transform.Find("Checkbox").gameObject));
            Play.Tap("FBCanvas/AskButton");

            var sent = FacebookAccount.SentRequests.Single();
            Assert.Equal("askfor", sent.action);
            Assert.Equal(new[] { "201" }, sent.to);
            Assert.False(FacebookManager.Instance.fbCanvas.activeSelf);
            Assert.Equal("Congratulations", ScreenManager.Instance.messageScreen.Title.text);
        }

        [Fact]
        public void A_friends_gift_gives_a_life_and_a_request_for_one_can_be_answered()
        {
            LogIn();
            // Three saved lives and a re-enable of LifeManager give a known start, so the gift
            // shows as 3 → 4.
            PlayerPrefs.SetInt("lives", 3);
            LifeManager.Instance.enabled = false;
            LifeManager.Instance.enabled = true;
            // Each tuple is request id, sender id, sender name and action, where send gives a life
            // and askfor asks for one; toggling the level select off and on, then waiting 0.2 s,
            // is how the test gets the new request handled.
            FacebookAccount.Requests.Add(("901", "301", "Carla", "send"));
            ScreenManager.Instance.ToggleLevelSelect(false);
            ScreenManager.Instance.ToggleLevelSelect(true);
            GameHost.Wait(0.2f);

            Assert.Equal(4, LifeManager.Instance.currentLives);
            Assert.Contains("901", FacebookAccount.Deleted);
            Play.Tap("BtnClose");

            FacebookAccount.Requests.Add(("902", "302", "Dirk", "askfor"));
            ScreenManager.Instance.ToggleLevelSelect(false);
            ScreenManager.Instance.ToggleLevelSelect(true);
            GameHost.Wait(0.2f);
            Assert.True(ScreenManager.Instance.sendLivesScreen.gameObject.activeSelf);
            Assert.Contains("Dirk is lost!", GameHost.DescribeScreen());

            // Answering sends a send request to the asker's id 302 and deletes the answered
            // request 902.
            Play.Tap("SendButton");
            var sent = FacebookAccount.SentRequests.Single();
            Assert.Equal("send", sent.action);
            Assert.Contains("302", sent.to);
            Assert.Contains("902", FacebookAccount.Deleted);
        }
    }
}
