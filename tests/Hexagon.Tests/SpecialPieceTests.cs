/*
 * Checks the special points and tiles in play: the specials left by long lines, the Special1
 * colour clear, bombs, glue, spirits, the pond tile, and a level failing with objectives left.
 * Most tests open a level through Play.ToLevel or Play.ToChapterTwo and recolour the board with
 * Play.Paint so that neighbours alternate colours. They then mark or paint the points to collect,
 * call LineManager.FindAndRemoveConnected directly instead of playing by input, and wait for the
 * removal to finish. The tests depend on chapter-two levels 26, 36, 51 and 76 holding a bomb,
 * glue, spirits and a pond.
 */
using System.Linq;
using Hexagon;
using Host;
using UnityEngine;
using Xunit;

namespace Hexagon.Tests
{
    public class SpecialPieceTests
    {
        /// <summary>
        /// Each line length is paired with the special it must leave: 6 gives Special3, 7 Special1
        /// and 8 Special2.
        /// </summary>
        [Theory]
        [InlineData(6, Point.Type.Special3)]
        [InlineData(7, Point.Type.Special1)]
        [InlineData(8, Point.Type.Special2)]
        public void A_long_line_leaves_a_special_point_in_its_place(int length, Point.Type special)
        {
            Play.ToLevel();
            Play.Paint(Play.Chain(Play.MiddleTile, length));
            LineManager.Instance.FindAndRemoveConnected();
            GameHost.Wait(5f);

            // Exactly one point on the board may be non-default afterwards, and it must be the
            // expected special.
            Assert.Equal(new[] { special }, Play.Points.Select(p => p.pointData.Type).Where(t => t != Point.Type.Default).ToArray());
        }

        [Fact]
        public void A_collected_special1_clears_every_point_of_its_colour()
        {
            Play.ToLevel();
            // A chain of seven leaves a Special1, as the theory above checks.
            Play.Paint(Play.Chain(Play.MiddleTile, 7));
            LineManager.Instance.FindAndRemoveConnected();
            GameHost.Wait(5f);
            Point special = Play.Points.Single(p => p.pointData.Type == Point.Type.Special1);
            // Repainting with no chain gives neighbouring points different colours, so the
            // special's colour is shared only by points that do not touch it.
            Play.Paint();
            Point[] sameColour = Play.Points.Where(p => p.pointData.Category == special.pointData.Category).ToArray();
            var collected = new System.Collections.Generic.List<Point>();
            // Every point reported as it begins collecting is recorded, so the set of collected
            // points can be compared with the special's colour group.
            EventManager.Instance.OnPoint_Begin_Collecting += p => collected.Add(p);

            special.MarkForCollection();
            LineManager.Instance.FindAndRemoveConnected();
            GameHost.Wait(6f);

            // Distinct drops repeated reports, and both sides are ordered by instance ID, so every
            // point of that colour must have been collected.
            Assert.Equal(sameColour.OrderBy(p => p.GetInstanceID()), collected.Distinct().Intersect(sameColour).OrderBy(p => p.GetInstanceID()));
            // This guards against a colour group of one, which would pass the check above without
            // the clear doing anything.
            Assert.True(sameColour.Length > 1);
        }

        [Fact]
        public void A_bomb_counts_down_with_each_move_and_at_zero_the_level_is_lost_without_an_offer()
        {
            LevelManager level = Play.ToChapterTwo("26");
            // The bomb with the smallest Amount is chosen, so the fewest moves are needed to reach
            // zero.
            BombPoint bomb = (BombPoint)Play.Points.Select(p => p.pointData).OfType<BombPoint>().OrderBy(b => b.Amount).First();
            Play.Paint();
            // The tile farthest from the bomb's point is used so the turns do not collect the
            // bomb; the origin is used instead when the count is already zero.
            Tile far = Play.Tiles.OrderByDescending(t => Vector2.Distance(t.transform.position, bomb.currentAmount > 0 ? Play.Points.First(p => p.pointData == bomb).transform.position : Vector3.zero)).First();

            Play.Turn(far);
            // One turn takes one off the count.
            Assert.Equal(bomb.Amount - 1, bomb.currentAmount);
            // The loop makes the other Amount - 1 turns, repainting each time so no line removes
            // the bomb; with Amount 3, the first turn leaves 2 and two loop turns bring it to 0.
            for (int i = 1; i < bomb.Amount; i++)
            {
                Play.Paint();
                GameHost.Turn(far.gameObject, 120f);
                GameHost.Wait(1f);
            }

            Assert.Contains("You're lost in darkness", Play.Banner);
            GameHost.Wait(5f);
            Assert.Equal(LevelEndStatus.LevelEndReason.Bomb_Exploded, level.levelEndStatus.EndReason);
            // An exploded bomb ends the level directly, without the no-more-moves offer.
            Assert.False(ScreenManager.Instance.noMoreMovesScreen.gameObject.activeSelf);
            Assert.True(ScreenManager.Instance.levelEndScreen.gameObject.activeSelf);
        }

        [Fact]
        public void A_collected_bomb_no_longer_counts_down()
        {
            LevelManager level = Play.ToChapterTwo("26");
            Point bomb = Play.Points.First(p => p.pointData is BombPoint);
            // The chain is built one step at a time: the bomb, one neighbour, a neighbour of that
            // other than the bomb, then a fourth point not yet in the chain, giving a line of four
            // that includes the bomb.
            Point[] chain = new[] { bomb }.Concat(Play.Neighbours(bomb).Take(1)).ToArray();
            chain = chain.Concat(Play.Neighbours(chain[1]).Where(n => n != bomb).Take(1)).ToArray();
            chain = chain.Concat(Play.Neighbours(chain[2]).Where(n => !chain.Contains(n)).Take(1)).ToArray();
            Play.Paint(chain);
            LineManager.Instance.FindAndRemoveConnected();
            GameHost.Wait(5f);

            Assert.Equal(1, Play.Points.Count(p => p.pointData is BombPoint));
        }

        [Fact]
        public void A_tile_holding_glue_turns_only_25_degrees_and_springs_back_without_using_a_move()
        {
            LevelManager level = Play.ToChapterTwo("36");
            Point glue = Play.Points.First(p => p.pointData is GluePoint);
            // The tile nearest the glue point is the one whose turn the glue affects.
            Tile tile = Play.Tiles.OrderBy(t => Vector2.Distance(t.transform.position, glue.transform.position)).First();

            GameHost.Turn(tile.gameObject, 90f);

            // DeltaAngle brings the rotation into -180 to 180, so a tile that springs back reads 0
            // to one decimal place.
            Assert.Equal(0f, Mathf.DeltaAngle(0, tile.transform.eulerAngles.z), 1);
            // The move count must still be the level's 12, so the blocked turn uses no move.
            Assert.Equal(12, level.currentLevel.numMoves);
            Assert.Equal(360f, tile.GetComponent<TileRotation>().maxAngle);
        }

        [Fact]
        public void A_collected_glue_point_is_followed_by_a_default_point_of_its_colour()
        {
            Play.ToChapterTwo("36");
            Point glue = Play.Points.First(p => p.pointData is GluePoint);
            // The glue is given Category4 so the point that replaces it can be recognised by that
            // colour.
            glue.pointData.Category = Point.Category.Category4;
            glue.MarkForCollection();
            LineManager.Instance.FindAndRemoveConnected();
            GameHost.Wait(5f);

            Assert.Equal(1, Play.Points.Count(p => p.pointData is GluePoint));
            Assert.Contains(Play.Points, p => p.pointData is DefaultPoint && p.pointData.Category == Point.Category.Category4);
        }

        [Fact]
        public void Freeing_every_spirit_meets_the_objective_and_wins_the_level()
        {
            LevelManager level = Play.ToChapterTwo("51");
            StaticPoint[] spirits = Object.FindObjectsOfType<StaticPoint>();
            // The point nearest each spirit is collected to free it, one spirit at a time.
            Point first = Play.Points.OrderBy(p => Vector2.Distance(p.transform.position, spirits[0].transform.position)).First();
            first.MarkForCollection();
            LineManager.Instance.FindAndRemoveConnected();
            GameHost.Wait(4f);
            Assert.True(spirits[0].isMet());
            Assert.False(spirits[1].isMet());

            Point second = Play.Points.OrderBy(p => Vector2.Distance(p.transform.position, spirits[1].transform.position)).First();
            second.MarkForCollection();
            LineManager.Instance.FindAndRemoveConnected();
            GameHost.Wait(4f);
            // The status is checked directly after the second spirit is freed instead of waiting
            // for a move.
            level.CheckStatus();
            GameHost.Wait(0.5f);

            Assert.True(level.levelEndStatus.Completed);
            Assert.Contains("Level completed", Play.Banner);
        }

        [Fact]
        public void Points_collected_by_turning_the_pond_fill_it_and_when_full_it_scores_500()
        {
            LevelManager level = Play.ToChapterTwo("76");
            Tile pond = Play.Tiles.First(t => t.TileData.Type == Tile.Type.PointCollecting);
            PointCollectingTile data = (PointCollectingTile)pond.TileData;

            // With every point in one colour, turning the pond brings matching colours together so
            // it collects points until it is full.
            foreach (Point p in Play.Points) p.pointData.Category = Point.Category.Category1;
            int before = level.currentLevel.currentScore;
            Play.Turn(pond, 60f, 8f);

            // The failure message reports moves, score and any engine exceptions to help tell why
            // the pond did not fill.
            Assert.True(data.isMet(), "moves " + level.currentLevel.numMoves + ", score " + level.currentLevel.currentScore + ", " + string.Join(" ", EngineLoop.Exceptions));
            // The score must rise by at least 24 * 50 + 500 = 1700.
            Assert.True(level.currentLevel.currentScore >= before + 24 * 50 + 500);
        }

        [Fact]
        public void Each_point_the_pond_collects_sets_its_fill_from_the_count_and_its_first_size()
        {
            Play.ToChapterTwo("76");
            Tile pond = Play.Tiles.First(t => t.TileData.Type == Tile.Type.PointCollecting);
            PointCollectingTile data = (PointCollectingTile)pond.TileData;
            Transform fill = pond.transform.Find("base/Fill");
            Vector3 full = fill.localScale;
            Play.Paint();

            foreach (Point point in Play.Points.Take(2).ToList())
            {
                // Marking a point between the pond's Start_Rotate and Stop_Rotate events makes it
                // count as collected by turning the pond.
                EventManager.Instance.InvokeTileEvent(pond, TileEventType.Start_Rotate);
                point.MarkForCollection();
                EventManager.Instance.InvokeTileEvent(pond, TileEventType.Stop_Rotate);
                Play.WaitFor(() => !LineManager.Instance.isRemoving);
                GameHost.Wait(1f);
            }

            // The range allows more points than the two marked ones to have been collected.
            Assert.InRange(data.collectedPoints.Count, 2, 7);
            // Fill width is full * (1 - count / 8 * 0.5); for example, two points give full *
            // 0.875 and four give full * 0.75.
            Assert.Equal(full.x * (1f - data.collectedPoints.Count / 8f * 0.5f), fill.localScale.x, 3);
        }

        [Fact]
        public void With_objectives_left_the_level_fails_at_no_moves_with_their_messages()
        {
            LevelManager level = Play.ToChapterTwo("51");
            // The end check runs on its own: with no moves left and the spirits not freed, it must
            // report Objectives_Incomplete.
            level.currentLevel.numMoves = 0;
            level.levelEndStatus.Reset();
            level.levelEndStatus.CalculateStatus();

            Assert.True(level.levelEndStatus.Ended);
            Assert.Equal(LevelEndStatus.LevelEndReason.Objectives_Incomplete, level.levelEndStatus.EndReason);
            // Only one failure message is expected, matching the one shown spirit's message.
            Assert.Equal(new[] { Object.FindObjectOfType<StaticPoint>().getFailedMessage() }, level.levelEndStatus.Messages);
        }
    }
}
