// The short example that plays Unity's part: it creates the one GameObject with Main, runs frames
// on simulated time, works the touch screen and says what the screen shows. The tests start the
// game through it too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Hexagon;
using UnityEngine;

namespace Host
{
    public static class GameHost
    {
        /// <summary>Starts the game as the player's device does: a new scene with Main in it.</summary>
        public static Main Start()
        {
            EngineLoop.Reset();
            Application.isPlaying = true;
            Application.quitRequested = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Main main = new GameObject("Main").AddComponent<Main>();
            EngineLoop.Frame();
            return main;
        }

        /// <summary>
        /// The level editor's edit mode (the game is not playing): the level is laid out at once
        /// and its tiles and points are described, one per line.
        /// </summary>
        public static string Edit(string levelPath)
        {
            EngineLoop.Reset();
            Application.isPlaying = false;
            try
            {
                new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(0, 0, -100);
                LevelManager levelManager = new GameObject("LevelManager").AddComponent<LevelManager>();
                levelManager.CreateLevel(Resources.Load<BaseLevel>(levelPath));
                var sb = new StringBuilder();
                foreach (Tile tile in UnityEngine.Object.FindObjectsOfType<Tile>())
                    sb.AppendLine("tile  " + tile.TileData.GetType().Name + " at " + tile.transform.position);
                foreach (Point point in UnityEngine.Object.FindObjectsOfType<Point>())
                    sb.AppendLine("point " + point.pointData.GetType().Name + " " + point.pointData.Category + " at " + point.transform.position);
                return sb.ToString();
            }
            finally
            {
                Application.isPlaying = true;
            }
        }

        /// <summary>
        /// The level editor's play mode: the game's objects with a HexagonLevelEditor beside them,
        /// and the level built at once; play starts by itself.
        /// </summary>
        public static HexagonLevelEditor PlayTest(string levelPath)
        {
            EngineLoop.Reset();
            Application.isPlaying = true;
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Game"));
            HexagonLevelEditor editor = new GameObject("HexagonLevelEditor").AddComponent<HexagonLevelEditor>();
            BaseLevel level = Resources.Load<BaseLevel>(levelPath);
            // The scene's camera is at the level's zoom, so the header opens above the board.
            Camera.main.orthographicSize = level.cameraZoom;
            EngineLoop.Frame();
            GROWManager.Instance.Init();
            ScreenManager.Instance.ToggleLevelSelect(false);
            GameObject.Find("Loader").SetActive(false);
            LevelManager.Instance.CreateLevel(level);
            return editor;
        }

        /// <summary>
        /// The sliding puzzle's scene: a GFRectGrid of that size with a SlidingPuzzleGrid; one
        /// frame is run, and the text areas it drew are returned.
        /// </summary>
        public static string SlidingPuzzle(int columns, int rows)
        {
            EngineLoop.Reset();
            Application.isPlaying = true;
            GUI.TextAreas.Clear();
            GameObject go = new GameObject("SlidingPuzzle");
            go.AddComponent<GFRectGrid>().size = new Vector3(columns, rows, 0);
            go.AddComponent<SlidingPuzzleGrid>();
            EngineLoop.Frame();
            return string.Join("\n", GUI.TextAreas);
        }

        public static void Wait(float seconds)
        {
            EngineLoop.Run(seconds);
        }

        /// <summary>
        /// The active object of that name (or ending in that path) with a collider; "name#n" picks
        /// the n-th of several with one name, as the screen lists them.
        /// </summary>
        public static GameObject FindTappable(string name)
        {
            int index = 1;
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
            return Colliders().Where(g => g.name == name || Path(g).EndsWith("/" + name) || Path(g) == name).Skip(index - 1).FirstOrDefault();
        }

        /// <summary>Objects with an enabled collider that a finger on their centre would hit.</summary>
        private static IEnumerable<GameObject> Tappables()
        {
            return Colliders().Where(g => Physics2D.PickAt(ScreenPoint(g)) == g);
        }

        private static IEnumerable<GameObject> Colliders()
        {
            return UnityEngine.Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && c.transform.lossyScale.x != 0)
                .Select(c => c.gameObject).Distinct();
        }

        public static Vector2 ScreenPoint(GameObject go)
        {
            Collider2D collider = go.GetComponents<Collider2D>().FirstOrDefault(c => c.enabled);
            Vector3 world = collider != null ? go.transform.TransformPoint(collider.offset) : go.transform.position;
            return Camera.main.WorldToScreenPoint(world);
        }

        /// <summary>Puts a finger down on the object, lifts it, and waits for the button to spring back.</summary>
        public static bool Tap(string name)
        {
            GameObject go = FindTappable(name);
            if (go == null) return false;
            TapAt(ScreenPoint(go));
            return true;
        }

        /// <summary>Turns a finger around the object's centre by the given degrees (counter-clockwise).</summary>
        public static void Turn(GameObject go, float degrees, int steps = 12)
        {
            Vector3 center = go.transform.position;
            float radius = go.GetComponent<CircleCollider2D>().radius * go.transform.lossyScale.x * 0.6f;
            Vector2 At(float a) => Camera.main.WorldToScreenPoint(center + new Vector3(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad)) * radius);
            TouchScreen.Press(At(0));
            EngineLoop.Frame();
            for (int i = 1; i <= steps; i++)
            {
                TouchScreen.MoveTo(At(degrees * i / steps));
                EngineLoop.Frame();
            }
            TouchScreen.Release();
            EngineLoop.Run(0.5f);
        }

        public static void TapAt(Vector2 point)
        {
            TouchScreen.Press(point);
            EngineLoop.Run(0.1f);
            TouchScreen.Release();
            EngineLoop.Run(0.6f);
        }

        /// <summary>Drags a finger from a screen point by (dx, dy) pixels in steps, then lifts it.</summary>
        public static void Drag(Vector2 from, Vector2 by, int steps = 10)
        {
            TouchScreen.Press(from);
            EngineLoop.Frame();
            for (int i = 1; i <= steps; i++)
            {
                TouchScreen.MoveTo(from + by * ((float)i / steps));
                EngineLoop.Frame();
            }
            TouchScreen.Release();
            EngineLoop.Run(0.5f);
        }

        private static bool OnScreen(GameObject go)
        {
            Camera cam = Camera.main;
            Vector3 v = cam.WorldToViewportPoint(go.transform.position);
            return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1 && v.z > 0;
        }

        private static string Path(GameObject go)
        {
            var parts = new List<string>();
            for (Transform t = go.transform; t != null; t = t.parent) parts.Insert(0, t.name);
            return string.Join("/", parts);
        }

        /// <summary>The texts that show and the objects a finger can hit, one per line.</summary>
        public static string DescribeScreen()
        {
            var sb = new StringBuilder();
            foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
            {
                if (string.IsNullOrEmpty(text.text) || text.transform.lossyScale.x == 0 || !OnScreen(text.gameObject)) continue;
                sb.AppendLine("text   " + Path(text.gameObject) + ": " + text.text.Replace("\n", " "));
            }
            var seen = new Dictionary<string, int>();
            foreach (GameObject go in Colliders())
            {
                seen[go.name] = seen.TryGetValue(go.name, out int n) ? n + 1 : 1;
                if (!OnScreen(go) || !Tappables().Contains(go)) continue;
                string name = seen[go.name] > 1 || Colliders().Count(g => g.name == go.name) > 1 ? go.name + "#" + seen[go.name] : Path(go);
                Point point = go.GetComponent<Point>();
                if (point != null && point.pointData != null) sb.AppendLine("point  " + name + " " + point.pointData.Category + " " + point.pointData.Type);
                else sb.AppendLine((go.GetComponent<Tile>() != null ? "tile   " : "button ") + name);
            }
            return sb.ToString();
        }
    }
}
