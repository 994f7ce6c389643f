/*
 * Checks the life system. A lost level costs one life, and lives come back one for each whole 15
 * minutes counted from a saved timer start, up to five. A timer start in the future counts from
 * now. Losing the last life schedules a notification and changes what the end screen offers. Lives
 * and the timer start are kept in PlayerPrefs under lives and timerStartTime.
 */
using System;
using System.Linq;
using Hexagon;
using Host;
using UnityEngine;
using Xunit;

namespace Hexagon.Tests
{
    public class LivesTests
    {
        private static void LoseLevel()
        {
            LevelManager level = Play.ToLevel();
            Play.Tap("CloseLevelButton(Clone)");
            Play.Tap("QuitButton");
            GameHost.Wait(4f);
        }

        /// <summary>Sets the saved lives and timer and lets the manager read them again.</summary>
        private static void SetLives(int lives, TimeSpan sinceTimerStart)
        {
            PlayerPrefs.SetInt("lives", lives);
            // The timer start is stored as DateTime.ToBinary text, set back by the given span to
            // fake the time that has passed.
            PlayerPrefs.SetString("timerStartTime", (DateTime.Now - sinceTimerStart).ToBinary().ToString());
            LifeManager.Instance.enabled = false;
            LifeManager.Instance.enabled = true;
        }

        [Fact]
        public void A_lost_level_costs_a_life_and_the_lives_button_shows_the_count_and_the_time_to_the_next()
        {
            LoseLevel();
            Assert.Equal(4, PlayerPrefs.GetInt("lives"));
            Play.Tap("LevelEndScreen/CloseButton");
            GameHost.Wait(3f);

            string screen = GameHost.DescribeScreen();
            Assert.Contains("livesAmount: 4", screen);
            // Having just lost, the next life is a little under 15 minutes away, so the timer
            // reads 14:5x.
            Assert.Contains("nextLifeTimer: 14:5", screen);
        }

        [Theory]
        [InlineData(3, 16, 4)]
        [InlineData(3, 29, 4)]
        [InlineData(3, 31, 5)]
        [InlineData(4, 90, 5)]
        public void A_life_comes_back_for_each_whole_fifteen_minutes_up_to_five(int lives, int minutesAgo, int expected)
        {
            Play.ToMap();
            SetLives(lives, TimeSpan.FromMinutes(minutesAgo));
            GameHost.Wait(0.1f);
            Assert.Equal(expected, LifeManager.Instance.currentLives);
        }

        [Fact]
        public void A_timer_start_in_the_future_is_taken_as_now()
        {
            Play.Start();
            PlayerPrefs.SetInt("lives", 3);
            PlayerPrefs.SetString("timerStartTime", DateTime.Now.AddHours(2).ToBinary().ToString());
            GameHost.Wait(3f);
            Assert.Equal(3, LifeManager.Instance.currentLives);
            Assert.StartsWith("14:5", LifeManager.Instance.remainingTime);
        }

        [Fact]
        public void The_last_life_lost_schedules_a_notification_shows_the_heart_and_offers_no_retry()
        {
            Play.ToMap();
            SetLives(1, TimeSpan.FromMinutes(5));
            Play.ToBriefing(0, "1");
            Play.Tap("StartButton");
            GameHost.Wait(2f);
            Play.Tap("CloseLevelButton(Clone)");
            Play.Tap("QuitButton");
            GameHost.Wait(4f);

            Assert.Equal(0, LifeManager.Instance.currentLives);
            var scheduled = UTNotifications.Manager.Instance.Scheduled.Single();
            Assert.Equal("You have enough lives again, starchild", scheduled.text);
            // From 0 lives with the timer started 5 minutes ago, five lives take the 10 minutes
            // left plus 4 more periods of 15, i.e. 4200 s, less the few seconds already run:
            // between 4140 and 4200.
            Assert.InRange(scheduled.seconds, 4 * 15 * 60 + 9 * 60, 4 * 15 * 60 + 10 * 60);
            Assert.False(ScreenManager.Instance.levelEndScreen.RetryButton.gameObject.activeSelf);
            Assert.True(ScreenManager.Instance.levelEndScreen.AskForLivesButton.gameObject.activeSelf);

            Play.Tap("LevelEndScreen/CloseButton");
            GameHost.Wait(3f);
            Assert.True(Play.Find<NoLivesHeart>().timeAmount.gameObject.activeSelf);
            Assert.True(ScreenManager.Instance.facebookScreen.gameObject.activeSelf);
        }
    }
}
