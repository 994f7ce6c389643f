/*
 * Drives levels through the Play, GameHost and TouchScreen helpers to test time limits, move
 * limits and stopping a level. The timed tests enter chapter one level 3 and compare its seconds
 * counter against waits. OutOfMoves sets an exact gem balance and spends a level's one remaining
 * move so the no-more-moves screen opens. EdgeTileTurns tries a turn and reports whether the board
 * took it, which shows when input is blocked.
 */
using System.Linq;
using Hexagon;
using Host;
using Soomla.Store;
using UnityEngine;
using Xunit;

namespace Hexagon.Tests
{
    public class TimeAndStopTests
    {
        [Fact]
        public void A_timed_level_starts_its_clock_counts_down_and_ends_when_time_is_up()
        {
            LevelManager level = Play.ToChapterOne("3", 1.2f);
            Assert.Contains("Time started", Play.Banner);
            GameHost.Wait(12f);
            // After 12 seconds the count must be between 19 and 21 inclusive. A timed level shows
            // its time on the amount label and shows no moves label.
            Assert.InRange(level.currentLevel.numSeconds, 19, 21);
            Assert.Contains("Amount: 0:2", GameHost.DescribeScreen());
            Assert.DoesNotContain(": Moves", GameHost.DescribeScreen());

            // Twenty more seconds, 32 in all, runs the clock out. The end screen is checked only
            // after a further four seconds.
            GameHost.Wait(20f);
            Assert.Contains("Time's up", Play.Banner);
            GameHost.Wait(4f);
            Assert.True(ScreenManager.Instance.levelEndScreen.gameObject.activeSelf);
        }

        [Fact]
        public void A_timed_level_ended_during_its_start_message_gives_the_touch_back()
        {
            LevelManager level = Play.ToChapterOne("3", 1.2f);
            Assert.Contains("Time started", Play.Banner);
            // The level is ended while the start banner is still showing. The retry tap must still
            // reach RetryButton and bring back the start screen, which proves input was handed
            // back.
            level.EndLevel();
            Play.WaitFor(() => ScreenManager.Instance.levelEndScreen.gameObject.activeSelf);
            GameHost.Wait(3f);

            Play.Tap("RetryButton");
            Play.WaitFor(() => ScreenManager.Instance.levelStartScreen.gameObject.activeSelf);
        }

        [Fact]
        public void The_clock_holds_while_the_shop_covers_the_level_and_runs_on_to_zero_after()
        {
            LevelManager level = Play.ToChapterOne("3", 1.2f);
            GameHost.Wait(3f);
            Play.Find<Header>().GotoShop();
            int seconds = level.currentLevel.numSeconds;
            GameHost.Wait(5f);
            // The count is read after the shop opens and must be unchanged five seconds later.
            Assert.Equal(seconds, level.currentLevel.numSeconds);

            Play.Tap("BtnCloseShop");
            GameHost.Wait(40f);
            // Forty seconds after the shop closes is more than the time left, and the count must
            // stop at exactly zero.
            Assert.Equal(0, level.currentLevel.numSeconds);
        }

        [Fact]
        public void A_turn_still_held_when_time_runs_out_is_the_last_move()
        {
            LevelManager level = Play.ToChapterOne("3", 1.2f);
            GameHost.Wait(2f);
            level.currentLevel.numSeconds = 2;
            Tile tile = Play.MiddleTile;
            Vector3 center = tile.transform.position;
            // The press is two units right of the tile centre and the move ends at (1, 1.7) from
            // it, about 60 degrees around the centre. The finger stays down through a 3-second
            // wait while only 2 seconds are left.
            TouchScreen.Press(Camera.main.WorldToScreenPoint(center + new Vector3(2, 0, 0)));
            GameHost.Wait(0.1f);
            TouchScreen.MoveTo(Camera.main.WorldToScreenPoint(center + new Vector3(1, 1.7f, 0)));
            GameHost.Wait(3f);

            Assert.Contains("Last move!", Play.Banner);
            // The time-up banner may follow only once the held turn is released.
            TouchScreen.Release();
            GameHost.Wait(1f);
            Assert.Contains("Time's up", Play.Banner);
        }

        private static LevelManager OutOfMoves(int gems)
        {
            LevelManager level = Play.ToLevel();
            // Giving the difference sets the balance to exactly gems: with 3 held and 10 wanted, 7
            // are given.
            StoreInventory.GiveItem("coin_currency", gems - Play.Gems);
            Play.Paint();
            // With one move left, the turn below spends it and opens the no-more-moves screen.
            level.currentLevel.numMoves = 1;
            Play.Turn(Play.MiddleTile, 120f, 3f);
            return level;
        }

        [Fact]
        public void Out_of_moves_five_more_can_be_bought_for_five_gems_and_play_goes_on()
        {
            LevelManager level = OutOfMoves(10);
            Assert.True(ScreenManager.Instance.noMoreMovesScreen.gameObject.activeSelf);
            Assert.False(ScreenManager.Instance.noMoreMovesScreen.ShopButton.gameObject.activeSelf);

            Play.Tap("BuyMovesButton");
            GameHost.Wait(1f);

            // 10 gems minus 5 leaves 5, and the level now has 5 moves. The next turn must take it
            // to 4 while the level keeps running.
            Assert.Equal(5, Play.Gems);
            Assert.Equal(5, level.currentLevel.numMoves);
            Assert.False(ScreenManager.Instance.noMoreMovesScreen.gameObject.activeSelf);
            Assert.False(level.levelEndStatus.Ended);
            Play.Paint();
            Play.Turn(Play.MiddleTile);
            Assert.Equal(4, level.currentLevel.numMoves);
        }

        [Fact]
        public void Out_of_moves_with_fewer_than_five_gems_only_the_shop_is_offered_and_giving_up_loses()
        {
            LevelManager level = OutOfMoves(4);
            // Four gems is below the price of five, so only the shop is offered and the board
            // refuses turns.
            Assert.False(ScreenManager.Instance.noMoreMovesScreen.BuyMovesButton.gameObject.activeSelf);
            Assert.True(ScreenManager.Instance.noMoreMovesScreen.ShopButton.gameObject.activeSelf);
            Assert.False(EdgeTileTurns());

            Play.Tap("NoMoreMovesScreen/CloseButton");
            GameHost.Wait(2f);
            Assert.False(level.levelEndStatus.Completed);
            Assert.Equal(4, LifeManager.Instance.currentLives);
        }

        [Fact]
        public void Pause_opens_the_stop_screen_play_resumes_and_quit_loses_the_level()
        {
            LevelManager level = Play.ToLevel();
            Play.Tap("CloseLevelButton(Clone)");
            Assert.True(ScreenManager.Instance.levelStopScreen.gameObject.activeSelf);
            Assert.False(EdgeTileTurns());
            Play.Tap("PlayButton");
            Assert.False(ScreenManager.Instance.levelStopScreen.gameObject.activeSelf);
            Assert.True(level.isPlaying);

            Play.Tap("CloseLevelButton(Clone)");
            Play.Tap("QuitButton");
            GameHost.Wait(4f);
            Assert.True(ScreenManager.Instance.levelEndScreen.gameObject.activeSelf);
            Assert.Contains("You stopped this level.", GameHost.DescribeScreen());
            // After quitting, the end screen reports the stop, turns stay refused and four lives
            // remain.
            Assert.False(EdgeTileTurns());
            Assert.Equal(4, LifeManager.Instance.currentLives);
        }

        /// <summary>Turns the tile farthest from the middle of the board; true if it turned.</summary>
        private static bool EdgeTileTurns()
        {
            Tile edge = Play.Tiles.OrderByDescending(t => t.transform.position.magnitude).First();
            Quaternion before = edge.transform.rotation;
            Play.Turn(edge);
            // A turn counts as accepted only if the tile's rotation differs from before the call.
            return edge.transform.rotation != before;
        }
    }
}
