/*
 * Models one chain of connections between Points and draws it with a Vectrosity line.
 * AddConnection grows the chain, creating the VectorLine on first use and flagging every point as
 * willBeCollected once four or more points are linked; Merge folds another line's connections in
 * without raising new events. DrawLine rebuilds the drawn segments from the connections and pulses
 * the middle width while the line is collectable. isValid rechecks each connection against physics
 * and the LineManager rule. MarkForCollection, Collect and Destroy move the line toward removal,
 * each raising events through the cached EventManager.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;
using HedgehogTeam.EasyTouch;

namespace Hexagon {
    public class Line {
        public static readonly float Z_POSITION = -2.5f;
        private static Texture _material;
        private bool _isDestroyed;
        private List<Connection> _connections;
        private List<Point> _points;
        private bool _markedForCollection;
        private VectorLine _line;
        /// <summary>
        /// Id of the looping pulse tween on the LineManager object, or -1 while none runs.
        /// </summary>
        private int _postCollectTweenID = -1;
        /// <summary>
        /// Width of each connection's center-to-end half; 1 normally, swinging between 1 and 1.2
        /// while the pulse runs.
        /// </summary>
        private float _lineCenterWidth = 1;

		private LevelManager _levelManager;
		private EventManager _eventManager;
		private LineManager _lineManager;

        public Line()
        {
            // Every construction points the shared Vectrosity canvas at the main camera and sets
            // its sorting order.
            VectorLine.SetCanvasCamera(Camera.main);
            VectorLine.canvas.sortingOrder = 5;

            this._connections = new List<Connection>();
            this._points = new List<Point>();

            // Line_Created fires before the line has any connections or points.
            eventManager.InvokeLineEvent(this, LineEventType.Line_Created);
        }
		
		public bool isDestroyed { get{ return _isDestroyed; } }

        public List<Connection> connections
        {
            get { return (this._connections); }
        }

        public List<Point> points
        {
            get { return (this._points); }
        }

        public bool markedForCollection
        {
            get { return (this._markedForCollection); }
        }

        /// <summary>
        /// Collectable from four distinct points upward; both AddConnection and DrawLine depend on
        /// this.
        /// </summary>
        public bool IsCollectable
        {
            get { return (this._points.Count >= 4); }
        }

        /// <summary>
        /// Mean of the points' world positions: points at x 0 and x 2 give x 1.
        /// </summary>
        public Vector3 LineCenter {
            get {
                Vector3 center = new Vector3(0, 0, 0);
                float count = 0;
                this._points.ForEach(delegate (Point p) {
                    center += p.transform.position;
                    count++;
                });
                return center / count;
            }
        }

        public void Destroy()
        {
            // Guarded by _isDestroyed, so repeated calls do nothing. Afterwards the lists are
            // null, and AddConnection, isValid and Merge return early.
            if(!this._isDestroyed) {
                this._isDestroyed = true;
                if(this._line != null) {
                    VectorLine.Destroy(ref this._line);
                    this._line = null;
                }

                if(this._connections != null) {
                    this._connections.Clear();
                    this._connections = null;
                }

                if(this._points != null) {
                    this._points.ForEach(delegate (Point p) {
                        // Only points still owned by this line are unlinked; points already merged
                        // into another line keep their new owner.
                        if(this == p.line)
                            p.line = null;
                    });

                    this._points.Clear();
                    this._points = null;
                }

				// The managers are dropped here, but the eventManager getter fetches the
				// EventManager again for the final event.
				this._levelManager = null;
				this._eventManager = null;
				this._lineManager = null;

                eventManager.InvokeLineEvent(this, LineEventType.Line_Destroyed);
            }
        }

        public void MarkForCollection()
        {
            // Runs once; a special point spawns only when no level is being created.
            if(!this._markedForCollection) {
                this._markedForCollection = true;

                if(!levelManager.isCreatingLevel) {
                    SpawnSpecialPoint();
                }
            }
        }

        public void Collect()
        {
            // Unlinks every point regardless of owner and raises Line_Collected; it does not
            // destroy the line or clear its lists.
            if(this._markedForCollection) {
                this._points.ForEach(delegate (Point point) {
                    point.line = null;
                });

                eventManager.InvokeLineEvent(this, LineEventType.Line_Collected);
            }
        }

        private void SpawnSpecialPoint()
        {
            // Random.Range with ints excludes the maximum, so any existing point can be picked.
            int index = Random.Range(0, this._points.Count);
            BasePoint pointConfig = null;

            // The special type depends on size: 6 points give SpecialPoint3, 7 give SpecialPoint1,
            // 8 or more give SpecialPoint2, and fewer than 6 give nothing. The new config keeps
            // the chosen point's category.
            if(this._points.Count == 6) {
                pointConfig = ScriptableObject.CreateInstance<SpecialPoint3>();
                pointConfig.RandomCategory = false;
                pointConfig.Category = this._points[index].pointData.Category;
            } else if(this._points.Count == 7) {
                pointConfig = ScriptableObject.CreateInstance<SpecialPoint1>();
                pointConfig.RandomCategory = false;
                pointConfig.Category = this._points[index].pointData.Category;
            } else if(this._points.Count >= 8) {
                pointConfig = ScriptableObject.CreateInstance<SpecialPoint2>();
                pointConfig.RandomCategory = false;
                pointConfig.Category = this._points[index].pointData.Category;
            }

            if(pointConfig != null) {
                // The special config is queued as that point's next point.
                this._points[index].SetNextPoint(pointConfig);
            }
        }

        public bool isValid()
        {
            if(this._isDestroyed)
                return false;

            bool isValid = true;
            // Every connection is checked with no early exit, so each broken one raises its own
            // Destroyed event.
            this._connections.ForEach(delegate (Connection c) {
                bool valid = false;
                // A connection holds when point2 lies within one grid radius of point1 on the
                // Points layer and LineManager still allows the pair.
                Collider2D[] close = Physics2D.OverlapCircleAll(c.point1.transform.position, levelManager.grid.radius, LayerMask.GetMask("Points"));
                for (int i = 0; i < close.Length; i++) {
                    if (close[i].gameObject == c.point2.gameObject && lineManager.canPointsConnect(c.point1, c.point2)) {
                        valid = true;
                    }
                }

                if (!valid)
                {
                    isValid = false;
                    // A broken link clears the collection flags on both ends; the connection
                    // itself stays in the list here.
                    c.point1.willBeCollected = false;
                    c.point2.willBeCollected = false;

                    eventManager.InvokeConnectionEvent(c, ConnectionEventType.Destroyed);
                }
                
            });

            return (isValid);
        }

        public void DrawLine()
        {
            //if it's collectable (and not already making the line in the middle pulsate), make it pulsate
            //if it's not collectable, and it IS already making the lien in the middle pulsate, stop the pulsation
            if(this.IsCollectable && this._postCollectTweenID == -1) {
                this._postCollectTweenID = LeanTween.value(lineManager.gameObject, delegate(float w) {
                    this._lineCenterWidth = w;
                }, 1f, 1.2f, 0.4f).setLoopPingPong().id;
            } else if(!this.IsCollectable && this._postCollectTweenID != -1) {
                LeanTween.cancel(lineManager.gameObject, this._postCollectTweenID);
                this._lineCenterWidth = 1f;
                this._postCollectTweenID = -1;
            }

            // Rebuilt from scratch on each call: four points per connection, with one color and
            // one width per pair.
            this._line.points2.Clear();

            List<Color32> colors = new List<Color32>();
            List<float> widths = new List<float>();
            this._connections.ForEach(delegate (Connection c) {
                if (c.point1 == null || c.point2 == null)
                    return;

                //The length between the midle of the connection and the starting ing point of the line (depends on wheter or not the line is collectable)
                float length = (this.levelManager.grid.radius * 0.25f) / Vector3.Distance(c.point1.transform.position, c.point2.transform.position);

                // The drawn part is trimmed at each end. With grid radius 1 and points 2 apart,
                // the fraction is 0.25 / 2 = 0.125, so the drawing runs from 12.5% to 87.5% of the
                // way.
                Vector3 center = Vector2.Lerp(c.point1.transform.position, c.point2.transform.position, 0.5f);
                Vector3 newPoint1 = Vector2.Lerp(c.point1.transform.position, c.point2.transform.position, length);
                Vector3 newPoint2 = Vector2.Lerp(c.point1.transform.position, c.point2.transform.position, 1f - length);

                this._line.points2.Add(new Vector2(newPoint1.x, newPoint1.y));
                this._line.points2.Add(new Vector2(center.x, center.y));
                // The first half takes point1's fill color at width 0.
                colors.Add(c.point1.pointData.GetFillColor());
                widths.Add(0);

                this._line.points2.Add(new Vector2(center.x, center.y));
                this._line.points2.Add(new Vector2(newPoint2.x, newPoint2.y));

                // The second half uses point2's outline color when both ends share a category, and
                // its fill color otherwise, at the current center width.
                if(c.point1.pointData.Category == c.point2.pointData.Category) {
                    colors.Add(c.point2.pointData.GetOutlineColor());
                } else {
                    colors.Add(c.point2.pointData.GetFillColor());
                }
                widths.Add(this._lineCenterWidth);
            });

            //Endpoint of the line
            Vector3 endpoint = this._line.points2[this._line.points2.Count - 1];
            // A zero-length closing pair at the last drawn point gets width 0 and the last
            // connection's point2 fill color; this needs at least one drawn connection.
            this._line.points2.Add(new Vector2(endpoint.x, endpoint.y));
            this._line.points2.Add(new Vector2(endpoint.x, endpoint.y));
            widths.Add(0);
            colors.Add(this._connections[this._connections.Count - 1].point2.pointData.GetFillColor());

            this._line.SetWidths(widths);
            this._line.smoothWidth = true;
            this._line.SetColors(colors);
            this._line.Draw();
        }

        public bool HasConnection(Point p1, Point p2)
        {
            // Matches by Connection equality through IndexOf, so the outcome depends on how
            // Connection compares.
            Connection c = new Connection();
            c.point1 = p1;
            c.point2 = p2;
            return (this._connections.IndexOf(c) > -1);
        }

        public bool AddConnection(Point p1, Point p2, bool isNew = true)
        {
            if(this._isDestroyed)
                return false;

            // The VectorLine is created on the first connection and named after p1's category.
            if(this._line == null) {
                this._line = new VectorLine("VectorLine " + p1.pointData.Category, new List<Vector2>(), this._lineCenterWidth);
                this._line.layer = LayerMask.NameToLayer("Lines");
                this._line.continuousTexture = false;
            }

            Connection c = new Connection();
            c.point1 = p1;
            c.point2 = p2;
            // Both points are claimed by this line even when the connection already exists.
            c.point1.line = this;
            c.point2.line = this;

            // Points are stored once each, so the count reflects distinct points.
            if(this._points.IndexOf(p1) == -1)
                this._points.Add(p1);

            if(this._points.IndexOf(p2) == -1)
                this._points.Add(p2);

            if (this._connections.IndexOf(c) == -1)
            {
                this._connections.Add(c);

                // isNew false, as Merge passes, adds the connection silently without a Created
                // event.
                if(isNew)
                    eventManager.InvokeConnectionEvent(c, ConnectionEventType.Created);
                
                if (this.IsCollectable)
                {
                    this._points.ForEach(delegate (Point p)
                    {
                        p.willBeCollected = true;
                    });
                }

                // True only when the connection was new.
                return (true);
            }

            return (false);
        }

        public void Merge(Line line) {
            if(this._isDestroyed || line.isDestroyed)
                return;
            
            // The other line is left intact, but its points now belong to this line.
            line.connections.ForEach(delegate (Connection c) {
                this.AddConnection(c.point1, c.point2, false);
            });
        }

		/// <summary>
		/// Each manager is looked up from its singleton on first use and cached until Destroy.
		/// </summary>
		protected LevelManager levelManager {
			get {
				if(this._levelManager == null) {
					this._levelManager = MonoSingleton<LevelManager>.Instance;
				}
				return (this._levelManager);
			}
		}

		protected EventManager eventManager {
			get {
				if(this._eventManager == null) {
					this._eventManager = MonoSingleton<EventManager>.Instance;
				}
				return (this._eventManager);
			}
		}

		protected LineManager lineManager {
			get {
				if(this._lineManager == null) {
					this._lineManager = MonoSingleton<LineManager>.Instance;
				}
				return (this._lineManager);
			}
		}
    }
}
