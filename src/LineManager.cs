using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// Joins neighbouring points that can connect into lines and removes the lines of four or more
    /// points, with everything else marked for collection, after each move. New points take the
    /// place of the collected ones, and the search runs again until no line is left to collect.
    /// </summary>
    public class LineManager : BaseManager<LineManager>
    {
        private readonly List<Line> _lines = new List<Line>();
        private readonly HashSet<Point> _busy = new HashSet<Point>();

        /// <summary>
        /// The tile whose move is being resolved, from the start of its turn until the last line
        /// the move caused is removed.
        /// </summary>
        public Tile activeTile { get; private set; }

        /// <summary>
        /// True from Start_Removing_Lines until Stop_Removing_Lines.
        /// </summary>
        public bool isRemoving { get; private set; }

        void Start()
        {
            eventManager.OnTile_StartRotate += EventManager_OnTile_StartRotate;
            eventManager.OnTile_StopRotate += EventManager_OnTile_StopRotate;
            eventManager.OnPoint_End_Collecting += EventManager_OnPoint_Done;
            eventManager.OnPoint_End_Creating += EventManager_OnPoint_Done;
            eventManager.OnLevel_Start_Destroying_Level += EventManager_OnLevel_Start_Destroying_Level;
        }

        /// <summary>
        /// Called when a level is built: lines already on the board are removed at once, and
        /// Stop_Removing_Lines tells the level it is ready.
        /// </summary>
        public void Init()
        {
            Clear();
            StartRemoving();
        }

        /// <summary>
        /// Removes what is marked for collection (and any line ready to collect) in one pass, then
        /// goes on as after a move.
        /// </summary>
        public void FindAndRemoveConnected()
        {
            StartRemoving();
        }

        private void StartRemoving()
        {
            if (!isRemoving)
            {
                isRemoving = true;
                eventManager.InvokeLevelEvent(LevelEventType.Start_Removing_Lines);
                StartCoroutine(RemoveLines());
            }
        }

        /// <summary>
        /// Colours connect with the same colour; the special points also connect with their own
        /// kind whatever its colour.
        /// </summary>
        public bool canPointsConnect(Point p1, Point p2)
        {
            if (p1 == null || p2 == null || p1 == p2 || p1.pointData == null || p2.pointData == null)
            {
                return false;
            }

            BasePoint d1 = p1.pointData;
            BasePoint d2 = p2.pointData;
            return (d1.GetCategoryConnectionMask() & d2.GetCategoryConnectionMask()) != 0
                || (d1.GetTypeConnectionMask() & d2.GetTypeConnectionMask()) != 0;
        }

        private void EventManager_OnTile_StartRotate(Tile tile, float amount)
        {
            activeTile = tile;
            // Lines through the turning tile's corners no longer hold once it moves.
            foreach (Line line in _lines.ToList())
            {
                if (line.points.Any(p => p != null && p.tile == tile))
                {
                    DestroyLine(line);
                }
            }
        }

        private void EventManager_OnTile_StopRotate(Tile tile, float amount)
        {
            // Decided at once, so a move that ends the level is counted only after its lines.
            if (FindLines())
            {
                StartRemoving();
            }
            else if (!isRemoving)
            {
                activeTile = null;
            }
        }

        private void EventManager_OnPoint_Done(Point point)
        {
            _busy.Remove(point);
        }

        private void EventManager_OnLevel_Start_Destroying_Level()
        {
            Clear();
        }

        /// <summary>
        /// Forgets the lines and any removal under way.
        /// </summary>
        private void Clear()
        {
            StopAllCoroutines();
            foreach (Line line in _lines.ToList())
            {
                DestroyLine(line);
            }
            _busy.Clear();
            activeTile = null;
            isRemoving = false;
        }

        private static IEnumerable<Point> LivePoints()
        {
            return FindObjectsOfType<Point>().Where(p => p.pointData != null && !p.markedForCollection && p.transform.localScale != Vector3.zero);
        }

        /// <summary>
        /// Drops lines that no longer hold, links every pair of neighbouring points that can
        /// connect, and draws the lines. Returns whether anything is ready to be collected.
        /// </summary>
        private bool FindLines()
        {
            foreach (Line line in _lines.ToList())
            {
                if (!line.isValid())
                {
                    DestroyLine(line);
                }
            }

            int mask = LayerMask.GetMask("Points");
            float radius = levelManager.grid.radius;
            foreach (Point p1 in LivePoints())
            {
                Collider2D[] close = Physics2D.OverlapCircleAll(p1.transform.position, radius, mask);
                for (int i = 0; i < close.Length; i++)
                {
                    Point p2 = close[i].GetComponent<Point>();
                    if (p2 == null || p2.markedForCollection || !canPointsConnect(p1, p2))
                    {
                        continue;
                    }
                    Connect(p1, p2);
                }
            }

            foreach (Line line in _lines)
            {
                line.DrawLine();
            }

            return _lines.Any(l => l.IsCollectable) || FindObjectsOfType<Point>().Any(p => p.markedForCollection);
        }

        private void Connect(Point p1, Point p2)
        {
            Line l1 = p1.line != null && !p1.line.isDestroyed ? p1.line : null;
            Line l2 = p2.line != null && !p2.line.isDestroyed ? p2.line : null;

            if (l1 != null && l1.HasConnection(p1, p2))
            {
                return;
            }

            if (l1 == null && l2 == null)
            {
                Line line = new Line();
                _lines.Add(line);
                line.AddConnection(p1, p2);
            }
            else if (l1 != null && l2 != null && l1 != l2)
            {
                // Two lines meet: the first takes over the second.
                l1.Merge(l2);
                DestroyLine(l2);
                l1.AddConnection(p1, p2);
            }
            else
            {
                (l1 ?? l2).AddConnection(p1, p2);
            }
        }

        private void DestroyLine(Line line)
        {
            _lines.Remove(line);
            line.Destroy();
        }

        /// <summary>
        /// One cascade: collects the lines and marked points, waits for their animations, lets new
        /// points appear, and looks again, until nothing is left to collect.
        /// </summary>
        private IEnumerator RemoveLines()
        {
            // One frame lets the turned tile hand its points back first.
            yield return null;

            while (FindLines())
            {
                List<Line> collectable = _lines.Where(l => l.IsCollectable).ToList();
                foreach (Line line in collectable)
                {
                    line.MarkForCollection();
                    foreach (Point point in line.points.ToList())
                    {
                        point.MarkForCollection();
                    }
                }

                // Special points mark more points while they are marked, so everything marked is
                // gathered only now.
                List<Point> marked = FindObjectsOfType<Point>().Where(p => p.markedForCollection).ToList();
                HashSet<Point> scored = new HashSet<Point>();
                foreach (Line line in collectable)
                {
                    AddScore(line.points, line.LineCenter);
                    scored.UnionWith(line.points);
                    line.Collect();
                    DestroyLine(line);
                }
                foreach (Point point in marked.Where(p => !scored.Contains(p)))
                {
                    AddScore(new List<Point> { point }, point.transform.position);
                }

                _busy.UnionWith(marked);
                foreach (Point point in marked)
                {
                    point.Collect();
                }
                yield return WaitForBusyPoints();

                // Every collected point now comes back as a new one.
                _busy.UnionWith(marked.Where(p => p != null));
                eventManager.InvokeLevelEvent(LevelEventType.Stop_Collecting_Points);
                yield return WaitForBusyPoints();
            }

            isRemoving = false;
            activeTile = null;
            eventManager.InvokeLevelEvent(LevelEventType.Stop_Removing_Lines);
        }

        private IEnumerator WaitForBusyPoints()
        {
            while (_busy.Count > 0)
            {
                _busy.RemoveWhere(p => p == null);
                yield return null;
            }
        }

        /// <summary>
        /// Scores the points together where the first of them is, in its colour.
        /// </summary>
        private void AddScore(List<Point> points, Vector3 position)
        {
            // Lines cleared while the level is built are not the player's.
            if (levelManager.isCreatingLevel)
            {
                return;
            }

            int score = points.Sum(p => p.pointData.Score);
            MonoSingleton<ScoreManager>.Instance.AddScore(score, position, points[0].pointData.GetFillColor());
        }
    }
}
