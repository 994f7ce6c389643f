using System.Collections.Generic;
using System.Linq;
using Hexagon;
using Host;
using UnityEngine;

namespace Hexagon.Tests
{
    /// <summary>Starts the game as the host does and brings it to where a test begins.</summary>
    internal static class Play
    {
        public static void Start()
        {
            PlayerPrefs.DeleteAll();
            Soomla.Store.StoreInventory.Clear();
            UnityEngine.Random.InitState(7);
            GameHost.Start();
        }

        /// <summary>Runs the game until the condition holds, for at most the given seconds.</summary>
        public static void WaitFor(System.Func<bool> condition, float seconds = 20f)
        {
            for (float t = 0; t < seconds && !condition(); t += EngineLoop.FrameStep) EngineLoop.Frame();
            Xunit.Assert.True(condition(), "waited " + seconds + " s in vain");
        }

        /// <summary>Through the loading screen and the intro (skipped) to the title.</summary>
        public static void ToTitle()
        {
            Start();
            GameHost.Wait(4f);
            Tap("SkipButton");
            GameHost.Wait(1f);
        }

        public static void ToMap()
        {
            ToTitle();
            Tap("BtnStart");
            GameHost.Wait(2f);
        }

        public static void Tap(string name)
        {
            Xunit.Assert.True(GameHost.Tap(name), "nothing to tap named " + name);
        }

        public static T Find<T>() where T : Object
        {
            return Object.FindObjectOfType<T>();
        }

        public static ChapterConfig Chapter(int index)
        {
            return Resources.Load<Chapters>("Chapters").ChapterList[index];
        }

        public static GameObject ChapterButton(int index)
        {
            return Object.FindObjectsOfType<ChapterButton>().Select(b => b.gameObject)
                .First(g => g.name.StartsWith(Chapter(index).ChapterButtonGuide.name));
        }

        public static void CompleteChapter(int index)
        {
            foreach (LevelConfig level in Chapter(index).LevelList) PlayerPrefs.SetInt(level.Name + "_completed", 1);
        }

        /// <summary>The banner message showing now, or an empty string.</summary>
        public static string Banner
        {
            get
            {
                TextMesh banner = ScoreManager.Instance.GetComponentsInChildren<TextMesh>().FirstOrDefault();
                return banner != null ? banner.text : string.Empty;
            }
        }

        public static int Gems => Soomla.Store.StoreInventory.GetItemBalance("coin_currency");

        public static GameObject LevelButton(string number)
        {
            return Object.FindObjectsOfType<LevelButton>().First(b => b.GetComponentInChildren<TextMesh>().text == number).gameObject;
        }

        /// <summary>From the map into the chapter, then the level's briefing.</summary>
        public static void ToBriefing(int chapter, string level)
        {
            Tap(Chapter(chapter).ChapterButtonGuide.name + "(Clone)");
            Tap("StartButton");
            GameHost.Wait(3f);
            GameHost.TapAt(GameHost.ScreenPoint(LevelButton(level)));
            WaitFor(() => ScreenManager.Instance.levelStartScreen.gameObject.activeSelf);
            GameHost.Wait(1f);
        }

        /// <summary>A new game, straight to playing a level of chapter 1 ("1" is Level0001).</summary>
        public static LevelManager ToLevel(string level = "1")
        {
            ToMap();
            ToBriefing(0, level);
            Tap("StartButton");
            GameHost.Wait(2f);
            return LevelManager.Instance;
        }

        /// <summary>Starts the game again with the saved progress kept, and plays Level0001.</summary>
        public static LevelManager ToLevelKeepingProgress()
        {
            GameHost.Start();
            GameHost.Wait(4f);
            Tap("SkipButton");
            GameHost.Wait(1f);
            Tap("BtnStart");
            GameHost.Wait(2f);
            GameHost.TapAt(GameHost.ScreenPoint(LevelButton("1")));
            WaitFor(() => ScreenManager.Instance.levelStartScreen.gameObject.activeSelf);
            GameHost.Wait(1f);
            Tap("StartButton");
            GameHost.Wait(2f);
            return LevelManager.Instance;
        }

        public static Point[] Points => Object.FindObjectsOfType<Point>();

        public static Tile[] Tiles => Object.FindObjectsOfType<Tile>();

        /// <summary>The points on the corners next to this one.</summary>
        public static List<Point> Neighbours(Point point)
        {
            return Points.Where(p => p != point && Vector2.Distance(p.transform.position, point.transform.position) < LevelManager.Instance.grid.radius + 0.5f).ToList();
        }

        /// <summary>
        /// Colours the board so that no two neighbours match (the corners of a honeycomb split
        /// into two sets), then gives the listed points the first colour.
        /// </summary>
        public static void Paint(params Point[] chain)
        {
            var colour = new Dictionary<Point, Point.Category>();
            var queue = new Queue<Point>();
            foreach (Point start in Points)
            {
                if (colour.ContainsKey(start)) continue;
                colour[start] = Point.Category.Category2;
                queue.Enqueue(start);
                while (queue.Count > 0)
                {
                    Point p = queue.Dequeue();
                    foreach (Point n in Neighbours(p).Where(n => !colour.ContainsKey(n)))
                    {
                        colour[n] = colour[p] == Point.Category.Category2 ? Point.Category.Category3 : Point.Category.Category2;
                        queue.Enqueue(n);
                    }
                }
            }
            foreach (var pair in colour) pair.Key.pointData.Category = pair.Value;
            foreach (Point p in chain) p.pointData.Category = Point.Category.Category1;
        }

        /// <summary>
        /// A path of neighbouring points of the given length, around the tile's corners first and
        /// on over the board.
        /// </summary>
        public static Point[] Chain(Tile tile, int length)
        {
            List<Point> corners = Points.Where(p => Vector2.Distance(p.transform.position, tile.transform.position) < LevelManager.Instance.grid.radius + 0.5f).ToList();
            var chain = new List<Point> { corners[0] };
            while (chain.Count < length)
            {
                List<Point> next = Neighbours(chain.Last()).Where(n => !chain.Contains(n)).OrderBy(n => corners.Contains(n) ? 0 : 1).ToList();
                chain.Add(next.First(n => Neighbours(n).Count(m => chain.Contains(m)) == 1));
            }
            return chain.ToArray();
        }

        /// <summary>A new game with the levels of chapter 1 before this one done, playing it.</summary>
        public static LevelManager ToChapterOne(string level, float wait = 2f)
        {
            ToMap();
            foreach (LevelConfig config in Chapter(0).LevelList.Where(l => l.ID < int.Parse(level)))
            {
                PlayerPrefs.SetInt(config.Name + "_completed", 1);
            }
            ToBriefing(0, level);
            Tap("StartButton");
            GameHost.Wait(wait);
            return LevelManager.Instance;
        }

        /// <summary>A new game with chapter 1 done and chapter 2 owned, playing one of its levels.</summary>
        public static LevelManager ToChapterTwo(string level)
        {
            ToMap();
            CompleteChapter(0);
            foreach (LevelConfig config in Chapter(1).LevelList.Where(l => string.CompareOrdinal(l.Name, "Level00" + level) < 0))
            {
                PlayerPrefs.SetInt(config.Name + "_completed", 1);
            }
            Soomla.Store.StoreInventory.GiveItem("Chapter02", 1);
            ToBriefing(1, level);
            Tap("StartButton");
            GameHost.Wait(2f);
            return LevelManager.Instance;
        }

        /// <summary>Turns a tile, lets the lines it makes be removed, and waits a little more.</summary>
        public static void Turn(Tile tile, float degrees = 120f, float wait = 4f)
        {
            GameHost.Turn(tile.gameObject, degrees);
            WaitFor(() => !LineManager.Instance.isRemoving, 120f);
            GameHost.Wait(wait);
        }

        /// <summary>The tile in the middle of the board.</summary>
        public static Tile MiddleTile => Tiles.OrderBy(t => t.transform.position.magnitude).First();
    }
}
