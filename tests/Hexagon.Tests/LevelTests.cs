/*
 * Plays levels of chapter 1 through the game host and checks the rules of a round: the briefing
 * and board a level builds, turning tiles in 60-degree steps, joining same-coloured points into
 * lines of four or more, scoring, stars and the move bonus, and how a level is won or lost. Most
 * tests reach a running Level0001 through Play.ToLevel, then force the outcome by setting every
 * point's category or the moves left before a turn. Play.Paint() is used before a turn that must
 * collect nothing, and Play.Paint(chain) gives the points of a Play.Chain round the middle tile
 * one colour, so a single turn has a known effect.
 */
using System.Linq;
using Hexagon;
using Host;
using UnityEngine;
using Xunit;

namespace Hexagon.Tests
{
    public class LevelTests
    {
        [Fact]
        public void A_level_loads_builds_its_board_and_briefs_the_player()
        {
            Play.ToMap();
            // Level 1 of chapter 0 briefs with a target of 200 and 10 moves, and the background's
            // bottom colour must take the chapter's gradient colour.
            Play.ToBriefing(0, "1");

            Assert.True(ScreenManager.Instance.levelStartScreen.gameObject.activeSelf);
            string screen = GameHost.DescribeScreen();
            Assert.Contains("LevelText: Trial 1", screen);
            Assert.Contains("ScorePoints: 200", screen);
            Assert.Contains("MovesTime: 10", screen);
            Assert.Equal(7, Play.Tiles.Length);
            Assert.Equal(24, Play.Points.Length);
            Assert.Equal((Color)Play.Chapter(0).ChapterGradientColor, Main.Instance.BackgroundBottom.color);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Start_begins_play_and_leaving_the_briefing_goes_back_to_the_map_without_losing_a_life()
        {
            Play.ToMap();
            Play.ToBriefing(0, "1");
            Play.Tap("StartButton");
            GameHost.Wait(2f);
            Assert.True(LevelManager.Instance.isPlaying);
            Assert.False(Play.Find<Header>().isClosed);

            Play.ToMap();
            Play.ToBriefing(0, "1");
            // Closing the briefing leaves the level unplayed, so the life count stays at the full
            // 5.
            Play.Tap("LevelStartScreen/CloseButton");
            GameHost.Wait(3f);
            Assert.True(ScreenManager.Instance.mainContainer.activeSelf);
            Assert.Equal(5, LifeManager.Instance.currentLives);
        }

        [Fact]
        public void Turning_a_tile_carries_its_points_snaps_to_60_degrees_uses_a_move_and_flips_the_card()
        {
            LevelManager level = Play.ToLevel();
            Tile tile = Play.MiddleTile;
            Play.Paint();
            // One corner point of the middle tile is tracked to check that points ride along with
            // the tile as it turns.
            Point corner = Play.Chain(tile, 1)[0];
            Vector3 before = corner.transform.position;
            Sprite card = tile.transform.Find("base/Card").GetComponent<SpriteRenderer>().sprite;

            // A 50° turn is past the snapping point, so the tile settles at 60°, and the tracked
            // point must end where rotating its old offset from the tile centre by 60° puts it,
            // within 0.01.
            GameHost.Turn(tile.gameObject, 50f);

            Assert.Equal(60f, tile.transform.eulerAngles.z, 1);
            Vector3 expected = tile.transform.position + Quaternion.Euler(0, 0, 60) * (before - tile.transform.position);
            Assert.True(Vector2.Distance(expected, corner.transform.position) < 0.01f);
            // 10 moves − 1 = 9, and the sprite under base/Card must have changed.
            Assert.Equal(9, level.currentLevel.numMoves);
            Assert.NotEqual(card, tile.transform.Find("base/Card").GetComponent<SpriteRenderer>().sprite);
        }

        [Fact]
        public void A_short_turn_springs_back_and_uses_no_move()
        {
            LevelManager level = Play.ToLevel();
            Tile tile = Play.MiddleTile;
            // 20° is short of the snap, so the tile returns to 0°; DeltaAngle maps a reading of
            // 360 to 0, so either reading passes, and no move is spent.
            GameHost.Turn(tile.gameObject, 20f);
            Assert.Equal(0f, Mathf.DeltaAngle(0, tile.transform.eulerAngles.z), 1);
            Assert.Equal(10, level.currentLevel.numMoves);
        }

        [Fact]
        public void A_move_that_joins_points_of_one_colour_collects_them_scores_and_refills_the_board()
        {
            LevelManager level = Play.ToLevel();
            foreach (Point p in Play.Points) p.pointData.Category = Point.Category.Category1;

            // With all 24 points alike, the turn collects every one at 50 or more each, so the
            // score is at least 1200, and once removal ends the board must hold 24 fresh points at
            // full scale.
            Play.Turn(Play.MiddleTile, 60f, 5f);

            Assert.True(level.currentLevel.currentScore >= 24 * 50);
            Assert.False(LineManager.Instance.isRemoving);
            Assert.Equal(24, Play.Points.Count(p => p.pointData != null && !p.markedForCollection && p.transform.localScale == Vector3.one));
            string score = level.currentLevel.currentScore.ToString();
            // The score text puts a dot before the last three digits, e.g. 1250 as 1.250; the
            // score is at least 1200 here, so Insert never gets a negative index.
            Assert.Contains("scoreText: " + score.Insert(score.Length - 3, "."), GameHost.DescribeScreen());
        }

        [Theory]
        [InlineData(3, 0)]
        [InlineData(4, 200)]
        public void A_line_is_collected_from_four_points(int length, int score)
        {
            LevelManager level = Play.ToLevel();
            // Only the chain shares a colour: three in a row score nothing and four score 200,
            // which is the rule that a line needs four points.
            Play.Paint(Play.Chain(Play.MiddleTile, length));

            LineManager.Instance.FindAndRemoveConnected();
            GameHost.Wait(4f);

            Assert.Equal(score, level.currentLevel.currentScore);
        }

        [Fact]
        public void Points_connect_by_colour_and_special_points_by_their_kind()
        {
            Play.ToLevel();
            Point[] chain = Play.Chain(Play.MiddleTile, 2);
            Play.Paint();
            LineManager lines = LineManager.Instance;
            Assert.False(lines.canPointsConnect(chain[0], chain[1]));

            chain[1].pointData.Category = chain[0].pointData.Category;
            Assert.True(lines.canPointsConnect(chain[0], chain[1]));

            // Special points connect by matching type whatever their category: two Special1 points
            // of categories 2 and 3 connect, while a Special1 and a Default point do not.
            chain[0].pointData.Category = Point.Category.Category2;
            chain[1].pointData.Category = Point.Category.Category3;
            chain[0].pointData.Type = Point.Type.Special1;
            chain[1].pointData.Type = Point.Type.Special1;
            Assert.True(lines.canPointsConnect(chain[0], chain[1]));
            chain[1].pointData.Type = Point.Type.Default;
            Assert.False(lines.canPointsConnect(chain[0], chain[1]));

            Connection none = null;
            Connection link = new Connection { point1 = chain[0], point2 = chain[1] };
            // Connection equality has to handle null on either side and ignores the order of the
            // two points, so a reversed pair equals the original.
            Assert.True(none == null);
            Assert.True(none != link);
            Assert.True(new Connection { point1 = chain[1], point2 = chain[0] } == link);
        }

        [Fact]
        public void A_locked_tile_does_not_turn()
        {
            Play.ToMap();
            // Level 2 opens only after Level0001_completed is set; it starts with 12 moves, which
            // the turn on the locked tile must leave unchanged.
            PlayerPrefs.SetInt("Level0001_completed", 1);
            Play.ToBriefing(0, "2");
            Play.Tap("StartButton");
            GameHost.Wait(2f);
            Tile locked = Play.Tiles.First(t => t.TileData.Type == Tile.Type.Locked);

            GameHost.Turn(locked.gameObject, 60f);

            Assert.Equal(0f, locked.transform.eulerAngles.z, 1);
            Assert.Equal(12, LevelManager.Instance.currentLevel.numMoves);
        }

        [Fact]
        public void A_won_level_shows_the_end_screen_and_saves_score_stars_and_the_move_bonus()
        {
            LevelManager level = Play.ToLevel();
            foreach (Point p in Play.Points) p.pointData.Category = Point.Category.Category1;
            // With two moves, the 60° turn collects every point and leaves one move; that score is
            // kept, then the board is repainted and a 120° turn spends the last move without
            // collecting, so the saved high score must equal the kept score, and with no moves
            // left the move bonus adds nothing.
            level.currentLevel.numMoves = 2;
            Play.Turn(Play.MiddleTile, 60f, 1f);
            int score = level.currentLevel.currentScore;
            level.currentLevel.numMoves = 1;
            Play.Paint();
            GameHost.Turn(Play.MiddleTile.gameObject, 120f);
            Assert.Contains("Level completed", Play.Banner);
            GameHost.Wait(6f);

            Assert.True(ScreenManager.Instance.levelEndScreen.gameObject.activeSelf);
            Assert.Equal(score, PlayerPrefs.GetInt("Level0001_highscore"));
            Assert.Equal(1, PlayerPrefs.GetInt("Level0001_completed"));
            Assert.Equal(3, PlayerPrefs.GetInt("Level0001_numstars"));
            // 11 gems, one more than the 10 a first run starts with.
            Assert.Equal(11, Play.Gems);

            Play.Tap("ContinueButton");
            GameHost.Wait(4f);
            Assert.True(Play.LevelButton("2").GetComponent<CircleCollider2D>().enabled);
            // Any engine exceptions are appended to the screen text, so a failure message shows
            // why the guide's line is missing.
            string screen = GameHost.DescribeScreen() + string.Join("\n", EngineLoop.Exceptions);
            Assert.True(screen.Contains("Can you play this level, starchild?"), screen);
        }

        [Fact]
        public void The_display_shows_score_stars_moves_level_and_landscapes()
        {
            LevelManager level = Play.ToLevel();
            ScoreMeter meter = Play.Find<ScoreMeter>();
            Assert.NotNull(Play.Find<LevelLandscape>());
            string screen = GameHost.DescribeScreen();
            Assert.Contains("levelText: Trial 1", screen);
            Assert.Contains("Amount: 10", screen);
            Assert.False(meter.transform.Find("1Star").gameObject.activeSelf);
            // The three target markers and the three star icons sit at local heights 1, 2 and 4 on
            // the meter.
            Assert.Equal(new[] { 1f, 2f, 4f, 1f, 2f, 4f }, new[] { "Target1", "Target2", "Target3", "1Star", "2Stars", "3Stars" }.Select(n => meter.transform.Find(n).localPosition.y));

            // 450 points light the first two stars but not the third, and fill the meter to
            // 450/800 = 0.5625 of its height.
            ScoreManager.Instance.AddScore(450, Vector3.zero, Color.white);
            GameHost.Wait(4f);

            Assert.Contains("scoreText: 450", GameHost.DescribeScreen());
            Assert.True(meter.transform.Find("1Star").gameObject.activeSelf);
            Assert.True(meter.transform.Find("2Stars").gameObject.activeSelf);
            Assert.False(meter.transform.Find("3Stars").gameObject.activeSelf);
            Assert.Equal(450f / 800f, meter.transform.Find("Fill").localScale.y, 3);
        }

        [Fact]
        public void Ten_points_per_move_left_are_added_when_the_score_is_saved()
        {
            LevelManager level = Play.ToLevel();
            level.currentLevel.numMoves = 5;
            // 5 moves × 10 = 50, added to an empty score.
            level.currentLevel.SaveCurrentScore();
            Assert.Equal(50, level.currentLevel.currentScore);
        }

        [Theory]
        [InlineData(450, 2)]
        [InlineData(900, 3)]
        public void Stars_come_from_the_high_score_and_never_go_down(int score, int stars)
        {
            LevelManager level = Play.ToLevel();
            // Zero moves keeps the move bonus out of the saved score, so stars depend on the added
            // score alone: 450 gives 2 and 900 gives 3; a later play that saves only 200 must not
            // lower them.
            level.currentLevel.numMoves = 0;
            ScoreManager.Instance.AddScore(score, Vector3.zero, Color.white);
            level.currentLevel.SaveCurrentScore();
            Assert.Equal(stars, PlayerPrefs.GetInt("Level0001_numstars"));

            LevelManager again = Play.ToLevelKeepingProgress();
            again.currentLevel.numMoves = 0;
            ScoreManager.Instance.AddScore(200, Vector3.zero, Color.white);
            again.currentLevel.SaveCurrentScore();
            Assert.Equal(stars, PlayerPrefs.GetInt("Level0001_numstars"));
        }

        [Fact]
        public void The_level_ends_only_at_exactly_no_moves_and_is_won_from_the_first_target()
        {
            LevelManager level = Play.ToLevel();
            LevelEndStatus status = level.levelEndStatus;
            level.currentLevel.numMoves = 1;
            // Reset clears the earlier result so CalculateStatus works it out again; with one move
            // left the level is not over.
            status.Reset();
            status.CalculateStatus();
            Assert.False(status.Ended);

            level.currentLevel.numMoves = 0;
            status.CalculateStatus();
            Assert.True(status.Ended);
            Assert.False(status.Completed);
            Assert.Equal(LevelEndStatus.LevelEndReason.Not_Enough_Score, status.EndReason);
            Assert.Equal("Level 0001 failed", status.Title);

            // 200 is level 1's target from its briefing, enough to complete the level at zero
            // moves.
            ScoreManager.Instance.AddScore(200, Vector3.zero, Color.white);
            status.Reset();
            status.CalculateStatus();
            Assert.True(status.Completed);
            Assert.Equal("Level 0001 completed", status.Title);
        }

        [Fact]
        public void A_lost_level_ends_with_the_failure_messages_and_costs_a_life_and_retry_builds_it_again()
        {
            LevelManager level = Play.ToLevel();
            Play.Paint();
            level.currentLevel.numMoves = 1;
            // After Paint, the 120° turn collects nothing and uses the only move, so the level is
            // lost.
            GameHost.Turn(Play.MiddleTile.gameObject, 120f);
            Assert.Contains("No more moves", Play.Banner);
            GameHost.Wait(3f);
            Assert.True(ScreenManager.Instance.noMoreMovesScreen.gameObject.activeSelf);

            Play.Tap("NoMoreMovesScreen/CloseButton");
            GameHost.Wait(6f);
            Assert.True(ScreenManager.Instance.levelEndScreen.gameObject.activeSelf);
            Assert.Contains("You didn't reach the target score, wanderer", GameHost.DescribeScreen());
            Assert.DoesNotContain("Share", GameHost.DescribeScreen());
            // 5 lives − 1 for the loss, and the lost end screen offers no share.
            Assert.Equal(4, LifeManager.Instance.currentLives);

            Play.Tap("RetryButton");
            Play.WaitFor(() => ScreenManager.Instance.levelStartScreen.gameObject.activeSelf);
            // Retry rebuilds the level with its 10 moves and a full set of 24 points.
            Assert.Equal(10, level.currentLevel.numMoves);
            Assert.Equal(24, Play.Points.Length);
        }
    }
}
