/*
 * Drives the game host in its level-editor modes and checks what each produces: a text layout of a
 * level's tiles and points in edit mode, a play test that keeps running after its last move while
 * still counting score, and the sliding puzzle's text drawing. Tests that depend on saved progress
 * or random point colours clear PlayerPrefs or seed Unity's random generator first, so the counts
 * cannot change between runs.
 */
using System.Linq;
using System.Reflection;
using Hexagon;
using Host;
using UnityEngine;
using Xunit;

namespace Hexagon.Tests
{
    public class EditorTests
    {
        [Fact]
        public void In_edit_mode_a_level_is_laid_out_at_once_with_its_tiles_and_points()
        {
            PlayerPrefs.DeleteAll();
            string layout = GameHost.Edit("levels/chapter01/Level0002");

            // RemoveEmptyEntries drops empty pieces, such as one after a trailing newline, so only
            // object lines are counted.
            string[] lines = layout.Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(7, lines.Count(l => l.StartsWith("tile")));
            Assert.Single(lines, l => l.StartsWith("tile  LockedTile at (0.0, 0.0, 0.0)"));
            Assert.Equal(24, lines.Count(l => l.StartsWith("point DefaultPoint")));
            Assert.Contains("point DefaultPoint 0 at (0.0, 5.0, -3.0)", lines);
            Assert.True(Application.isPlaying);
        }

        [Fact]
        public void A_play_test_starts_by_itself_counts_the_points_and_never_stops()
        {
            PlayerPrefs.DeleteAll();
            // A fixed seed makes the starting colours repeatable, though every point is recoloured
            // below anyway.
            Random.InitState(7);
            HexagonLevelEditor editor = GameHost.PlayTest("levels/chapter01/Level0001");
            Play.WaitFor(() => LevelManager.Instance.isPlaying);
            LevelManager level = LevelManager.Instance;
            // With all points in one category and one move left, the single turn below joins
            // everything and spends the last move, the moment at which a normal level would end.
            foreach (Point p in Play.Points) p.pointData.Category = Point.Category.Category1;
            level.currentLevel.numMoves = 1;

            Play.Turn(Play.MiddleTile, 60f, 8f);

            // The editor keeps its running total in a private instance field named points, read
            // here by reflection; it must match the level's own score and be at least 24 × 50 =
            // 1200.
            int points = (int)typeof(HexagonLevelEditor).GetField("points", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor);
            Assert.Equal(level.currentLevel.currentScore, points);
            Assert.True(points >= 24 * 50);
            Assert.Contains("In the editor we don't actually stop", Debug.Lines);
            Assert.True(level.isPlaying);
            Assert.False(ScreenManager.Instance.levelEndScreen.gameObject.activeSelf);
            Assert.Null(GameHost.FindTappable("Btn10Coins"));
        }

        [Fact]
        public void The_sliding_puzzle_grid_shows_its_message_and_the_grid_matrix()
        {
            string drawn = GameHost.SlidingPuzzle(3, 5);

            Assert.StartsWith("Unit's built-in physics system", drawn);
            // Arguments 3 and 5 give five rows of three zeros, each row ending in a space and a
            // newline.
            Assert.EndsWith("\n0 0 0 \n0 0 0 \n0 0 0 \n0 0 0 \n0 0 0 \n", drawn);
        }
    }
}
