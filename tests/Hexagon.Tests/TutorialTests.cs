/*
 * Plays chapter levels with tutorial tiles, and early levels, to check that each tutorial shows
 * its text on cue, reacts to turns or collected lines, and leaves with its level. Screen text is
 * read through GameHost.DescribeScreen. Moves are made with Play.Turn after Play.Paint, or by
 * painting chosen points and calling FindAndRemoveConnected to collect without a turn. The guide
 * tests reach a warning by setting the move count, or by turning far from a candle until its count
 * drops.
 */
using System.Collections.Generic;
using System.Linq;
using Hexagon;
using Host;
using UnityEngine;
using Xunit;

namespace Hexagon.Tests
{
    public class TutorialTests
    {
        [Fact]
        public void The_rotate_tutorial_tile_coaches_and_three_turns_meet_its_objective()
        {
            LevelManager level = Play.ToChapterOne("5", 3f);
            Assert.Contains("Place your finger on the card in the center of the hexagon.", GameHost.DescribeScreen());
            // The coaching hand is found as a SpriteRenderer by its clone name.
            Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "TutorialHand(Clone)");
            Tile tile = Play.MiddleTile;

            for (int i = 0; i < 3; i++)
            {
                Play.Paint();
                Play.Turn(tile);
            }

            Assert.True(level.levelEndStatus.Completed);
            // The expected score is written as 300 + 7 * 10, that is 370.
            Assert.Equal(300 + 7 * 10, level.currentLevel.currentScore);
        }

        [Fact]
        public void The_connect_tutorial_tile_asks_for_the_four_blue_points_and_praises_the_line()
        {
            LevelManager level = Play.ToChapterOne("6", 3f);
            Tile tile = Play.MiddleTile;
            Play.Turn(tile, 120f, 0.2f);
            Assert.Contains("You did it! Practice a bit more...", GameHost.DescribeScreen());
            GameHost.Wait(4f);
            // After four seconds at least 4 * 50 = 200 points must have been scored.
            Assert.True(level.currentLevel.currentScore >= 4 * 50);
        }

        [Fact]
        public void The_special_points_tutorial_tile_makes_a_special_point_from_six_blue_ones_and_ends_when_it_is_collected()
        {
            Play.ToChapterOne("7", 3f);
            Play.Turn(Play.MiddleTile, 120f, 6f);
            // Assert.Single fails unless exactly one Special3 point exists after the turns, and it
            // returns that point.
            Point special = Assert.Single(Play.Points, p => p.pointData.Type == Point.Type.Special3);
            Assert.Contains("Nice, now connect the specialpoint with 3 other blue points.", GameHost.DescribeScreen());
            Assert.Contains(Play.Points, p => p != special && p.pointData.Category == Point.Category.Category1);

            // The chain grows from the special point to four points. Each step takes a neighbour
            // of the last point that is not yet in the chain and touches exactly one chain point,
            // so the four form a simple path. First throws if no such neighbour exists.
            var chain = new List<Point> { special };
            while (chain.Count < 4) chain.Add(Play.Neighbours(chain.Last()).First(n => !chain.Contains(n) && Play.Neighbours(n).Count(chain.Contains) == 1));
            Play.Paint(chain.ToArray());
            // Collection is triggered directly instead of through a turn.
            LineManager.Instance.FindAndRemoveConnected();
            GameHost.Wait(2f);
            Assert.Contains("Well done! There are two more specialpoints to discover.", GameHost.DescribeScreen());
        }

        [Fact]
        public void The_collector_tutorial_tile_asks_for_points_when_it_turns()
        {
            Play.ToChapterOne("8", 3f);
            Assert.Contains("Place your finger in the center of the hexagon.", GameHost.DescribeScreen());
            // The turn is made on the tile's object through GameHost rather than through Play.
            GameHost.Turn(Play.MiddleTile.gameObject, 120f);
            Assert.Contains("Great! Now collect 4 or more points for this tile!", GameHost.DescribeScreen());
        }

        [Fact]
        public void The_first_level_has_its_tutorial_which_goes_with_the_level()
        {
            Play.ToLevel();
            Level1_Tutorial tutorial = Play.Find<Level1_Tutorial>();
            Assert.NotNull(tutorial);
            Assert.Contains("Turn the cards to join four or more starpoints of one colour.", GameHost.DescribeScreen());
            Play.Paint();
            Play.Turn(Play.MiddleTile);
            Assert.Contains("A line of four or more is collected", GameHost.DescribeScreen());

            Play.Tap("CloseLevelButton(Clone)");
            Play.Tap("QuitButton");
            GameHost.Wait(4f);
            Play.Tap("LevelEndScreen/CloseButton");
            GameHost.Wait(3f);
            // Quitting and closing the end screen must remove both the tutorial object and its
            // text.
            Assert.Null(Play.Find<Level1_Tutorial>());
            Assert.DoesNotContain("starpoints of one colour", GameHost.DescribeScreen());
        }

        [Fact]
        public void The_first_special1_point_brings_its_tutorial()
        {
            Play.ToLevel();
            // A chain of seven from the middle tile is painted and collected, and the
            // lightning-star tutorial must appear within five seconds.
            Play.Paint(Play.Chain(Play.MiddleTile, 7));
            LineManager.Instance.FindAndRemoveConnected();
            GameHost.Wait(5f);
            Assert.NotNull(Play.Find<SpecialPoint1_Tutorial>());
            Assert.Contains("A line of seven made a lightning star.", GameHost.DescribeScreen());
        }

        [Fact]
        public void The_guide_warns_at_five_moves_left_and_a_tap_closes_the_balloon()
        {
            LevelManager level = Play.ToLevel();
            level.currentLevel.numMoves = 5;
            Play.Paint();
            Play.Turn(Play.MiddleTile, 120f, 1f);
            Assert.Contains("You're running out of moves, starchild!", GameHost.DescribeScreen());

            Play.Tap("ChapterGuide(Clone)");
            GameHost.Wait(1f);
            Assert.DoesNotContain("You're running out of moves, starchild!", GameHost.DescribeScreen());
        }

        [Fact]
        public void The_guide_warns_when_a_candle_has_three_moves_left()
        {
            Play.ToChapterTwo("26");
            // The candle is the BombPoint with the smallest Amount. The tile turned is the one
            // farthest from that candle's point, and turns repeat until its current amount is
            // three or less.
            BombPoint bomb = Play.Points.Select(p => p.pointData).OfType<BombPoint>().OrderBy(b => b.Amount).First();
            Tile far = Play.Tiles.OrderByDescending(t => Vector2.Distance(t.transform.position, Play.Points.First(p => p.pointData == bomb).transform.position)).First();
            while (bomb.currentAmount > 3)
            {
                Play.Paint();
                Play.Turn(far, 120f, 1f);
            }
            Assert.Contains("Watch out for the candle, starchild!", GameHost.DescribeScreen());
        }

        [Fact]
        public void A_tip_shows_while_a_level_loads()
        {
            Play.ToMap();
            Play.Tap("ChapterButton_Wolf(Clone)");
            Play.Tap("StartButton");
            GameHost.Wait(3f);
            // The level button is tapped at its screen position, and the tip label is read
            // straight away while the level loads.
            GameHost.TapAt(GameHost.ScreenPoint(Play.LevelButton("1")));
            Assert.Contains("HintLabel: Tip: ", GameHost.DescribeScreen());
        }
    }
}
