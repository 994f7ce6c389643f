/*
 * Lets gameplay code raise typed notifications that other managers subscribe to. Events are
 * grouped by area: device, Facebook, score, shop, level, tile, point, static point, line and
 * connection. Each group has its own delegate signature and one Invoke method, which takes an enum
 * value and raises the matching event. Raising is synchronous, so subscribers run inside the
 * Invoke call in the order they subscribed, before it returns. An enum value with no case, or an
 * event with no subscribers, is ignored without error.
 */
using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// Subscribers only hear events raised after they attach, because past events are not stored or
    /// replayed. The analytics manager, for example, reaches this hub through its eventManager
    /// reference and subscribes in its Init.
    /// </summary>
    public class EventManager : BaseManager<EventManager>
    {
        #region DELEGATES

        public delegate void DeviceEvent();

        public delegate void FacebookEvent();

        /// <summary>
        /// Parameterless delegates carry no payload. Subscribers read any state they need, such as
        /// the current level or score, from other managers when they run.
        /// </summary>
        public delegate void LevelEvent();

        /// <summary>
        /// Line, point, static point and connection events pass the object concerned, so one
        /// handler can serve every instance.
        /// </summary>
        public delegate void LineEvent(Line line);

        public delegate void PointEvent(Point point);

        /// <summary>
        /// The score is whatever integer the caller hands to InvokeScoreEvent.
        /// </summary>
        public delegate void ScoreEvent(int score);

        public delegate void ShopEvent();

        public delegate void StaticPointEvent(StaticPoint point);

        /// <summary>
        /// Tile events carry the tile plus a float. Callers that leave out the float in
        /// InvokeTileEvent send 0.
        /// </summary>
        public delegate void TileEvent(Tile tile, float amount);

        public delegate void ConnectionEvent(Connection connection);

        #endregion

        #region EVENTS

        #region DEVICE

        public event DeviceEvent OnDevice_Orientation_Changed;

        /// <summary>
        /// Only Orientation_Change has a case. Any other value leaves the switch without raising
        /// anything.
        /// </summary>
        public void InvokeDeviceEvent(DeviceEventType type)
        {
            switch (type)
            {
                case DeviceEventType.Orientation_Change:
                    // A field-like event is null while it has no subscribers, so this check
                    // prevents a NullReferenceException. The same guard comes before every raise
                    // below.
                    if (OnDevice_Orientation_Changed != null)
                        OnDevice_Orientation_Changed();
                    break;
            }
        }

        #endregion

        #region FACEBOOK

        public event FacebookEvent OnFacebook_LoggedIn;
        public event FacebookEvent OnFacebook_LoggedOut;

        /// <summary>
        /// Each enum value maps to exactly one event, so login and logout subscribers never receive
        /// each other's notifications.
        /// </summary>
        public void InvokeFacebookEvent(FacebookEventType type)
        {
            switch (type)
            {
                case FacebookEventType.LoggedIn:
                    if (OnFacebook_LoggedIn != null)
                        OnFacebook_LoggedIn();
                    break;
                case FacebookEventType.LoggedOut:
                    if (OnFacebook_LoggedOut != null)
                        OnFacebook_LoggedOut();
                    break;
            }
        }

        #endregion

        #region SCORE

        public event ScoreEvent OnScore_Added;

        /// <summary>
        /// The score is forwarded unchanged to every subscriber, and no running total is kept here.
        /// </summary>
        public void InvokeScoreEvent(ScoreEventType type, int score)
        {
            switch (type)
            {
                case ScoreEventType.Score_Added:
                    if (OnScore_Added != null)
                        OnScore_Added(score);
                    break;
            }
        }

        #endregion

        #region SHOP

        public event ShopEvent OnShop_Opened;
        public event ShopEvent OnShop_Closed;

        /// <summary>
        /// Opening and closing are raised only when callers pass the matching value; nothing here
        /// tracks whether the shop is open.
        /// </summary>
        public void InvokeShopEvent(ShopEventType type)
        {
            switch (type)
            {
                case ShopEventType.Shop_Opened:
                    if (OnShop_Opened != null)
                        OnShop_Opened();
                    break;
                case ShopEventType.Shop_Closed:
                    if (OnShop_Closed != null)
                        OnShop_Closed();
                    break;
            }
        }

        #endregion

        #region LEVEL

        /// <summary>
        /// Most level events come in Start/Stop pairs for loading, destroying, creating, playing
        /// and removing lines. Each half of a pair is raised separately by whoever calls
        /// InvokeLevelEvent, and nothing here checks that a Stop follows its Start.
        /// </summary>
        public event LevelEvent OnLevel_Start_Loading;
        public event LevelEvent OnLevel_Stop_Loading;

        public event LevelEvent OnLevel_Start_Destroying_Level;
        public event LevelEvent OnLevel_Stop_Destroying_Level;

        public event LevelEvent OnLevel_Start_Creating_Level;
        public event LevelEvent OnLevel_Stop_Creating_Level;

        public event LevelEvent OnLevel_Start_Playing;
        public event LevelEvent OnLevel_Stop_Playing;

        public event LevelEvent OnLevel_NoMoreMoves;
        public event LevelEvent OnLevel_Ended;

        public event LevelEvent OnLevel_Start_removing_Lines;
        public event LevelEvent OnLevel_Stop_Removing_Lines;

        public event LevelEvent OnLevel_Stop_Collecting_Points;

        public event LevelEvent OnLevel_Moves_Added;

        public event LevelEvent OnLevel_Retry;

        /// <summary>
        /// A new level event needs both an event field and a case in this switch, or raising its
        /// enum value does nothing. Most names match, but Start_Removing_Lines raises
        /// OnLevel_Start_removing_Lines, and Level_Ended raises OnLevel_Ended.
        /// </summary>
        public void InvokeLevelEvent(LevelEventType type)
        {
            switch (type)
            {
                case LevelEventType.Start_Loading_Level:
                    if (OnLevel_Start_Loading != null)
                        OnLevel_Start_Loading();
                    break;
                case LevelEventType.Stop_Loading_Level:
                    if (OnLevel_Stop_Loading != null)
                        OnLevel_Stop_Loading();
                    break;
                case LevelEventType.Start_Destroying_Level:
                    if (OnLevel_Start_Destroying_Level != null)
                        OnLevel_Start_Destroying_Level();
                    break;
                case LevelEventType.Stop_Destroying_Level:
                    if (OnLevel_Stop_Destroying_Level != null)
                        OnLevel_Stop_Destroying_Level();
                    break;
                case LevelEventType.Start_Creating_Level:
                    // The analytics manager listens here and sends LevelCreated with the level ID
                    // it reads at this moment.
                    if (OnLevel_Start_Creating_Level != null)
                        OnLevel_Start_Creating_Level();
                    break;
                case LevelEventType.Stop_Creating_Level:
                    if (OnLevel_Stop_Creating_Level != null)
                        OnLevel_Stop_Creating_Level();
                    break;
                case LevelEventType.Start_Playing_Level:
                    if (OnLevel_Start_Playing != null)
                        OnLevel_Start_Playing();
                    break;
                case LevelEventType.Stop_Playing_Level:
                    // The analytics handler for this event reads the current score from the level
                    // manager, so the score must be up to date before this value is raised.
                    if (OnLevel_Stop_Playing != null)
                        OnLevel_Stop_Playing();
                    break;
                case LevelEventType.No_More_Moves:
                    if (OnLevel_NoMoreMoves != null)
                        OnLevel_NoMoreMoves();
                    break;
                case LevelEventType.Start_Removing_Lines:
                    if (OnLevel_Start_removing_Lines != null)
                        OnLevel_Start_removing_Lines();
                    break;
                case LevelEventType.Stop_Removing_Lines:
                    if (OnLevel_Stop_Removing_Lines != null)
                        OnLevel_Stop_Removing_Lines();
                    break;
                case LevelEventType.Level_Ended:
                    // The analytics subscriber reads the level end status, current score and
                    // remaining moves as this fires, so that state should be final before
                    // Level_Ended is raised.
                    if (OnLevel_Ended != null)
                        OnLevel_Ended();
                    break;
                case LevelEventType.Stop_Collecting_Points:
                    if (OnLevel_Stop_Collecting_Points != null)
                        OnLevel_Stop_Collecting_Points();
                    break;
                case LevelEventType.Moves_Added:
                    if (OnLevel_Moves_Added != null)
                        OnLevel_Moves_Added();
                    break;
                case LevelEventType.OnLevel_Retry:
                    if (OnLevel_Retry != null)
                        OnLevel_Retry();
                    break;
                // None is accepted and raises nothing.
                case LevelEventType.None:
                    break;
            }
        }

        #endregion

        #region TILE

        public event TileEvent OnTile_StartRotate;
        public event TileEvent OnTile_UpdateRotate;
        public event TileEvent OnTile_StopRotate;

        public event TileEvent OnTile_MoveUsed;

        /// <summary>
        /// When amount is left out it defaults to 0, and subscribers receive that 0 whatever the
        /// tile event type.
        /// </summary>
        public void InvokeTileEvent(Tile tile, TileEventType type, float amount = 0)
        {
            switch (type)
            {
                case TileEventType.Start_Rotate:
                    if (OnTile_StartRotate != null)
                        OnTile_StartRotate(tile, amount);
                    break;
                case TileEventType.Update_Rotate:
                    if (OnTile_UpdateRotate != null)
                        OnTile_UpdateRotate(tile, amount);
                    break;
                case TileEventType.Stop_Rotate:
                    if (OnTile_StopRotate != null)
                        OnTile_StopRotate(tile, amount);
                    break;
                case TileEventType.Move_Used:
                    if (OnTile_MoveUsed != null)
                        OnTile_MoveUsed(tile, amount);
                    break;
                // Values without a case are ignored.
                default:
                    break;
            }
        }

        #endregion

        #region POINT

        /// <summary>
        /// The analytics manager subscribes to Begin_Creating and End_Collecting, which become
        /// PointCreated and PointCollected reports.
        /// </summary>
        public event PointEvent OnPoint_Begin_Creating;
        public event PointEvent OnPoint_End_Creating;
        public event PointEvent OnPoint_Begin_Collecting;
        public event PointEvent OnPoint_End_Collecting;

        public event PointEvent OnPoint_Bomb_Exploded;

        /// <summary>
        /// If a subscriber throws, the exception leaves this method and later subscribers to the
        /// same event are not called. A multicast delegate stops at the first exception, and this
        /// holds for every Invoke method here.
        /// </summary>
        public void InvokePointEvent(Point point, PointEventType type)
        {
            switch (type)
            {
                case PointEventType.Point_Begin_Creating:
                    if (OnPoint_Begin_Creating != null)
                        OnPoint_Begin_Creating(point);
                    break;
                case PointEventType.Point_End_Creating:
                    if (OnPoint_End_Creating != null)
                        OnPoint_End_Creating(point);
                    break;
                case PointEventType.Point_Begin_Collecting:
                    if (OnPoint_Begin_Collecting != null)
                        OnPoint_Begin_Collecting(point);
                    break;
                case PointEventType.Point_End_Collecting:
                    if (OnPoint_End_Collecting != null)
                        OnPoint_End_Collecting(point);
                    break;
                case PointEventType.Point_Bomb_Exploded:
                    if (OnPoint_Bomb_Exploded != null)
                        OnPoint_Bomb_Exploded(point);
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region STATICPOINT

        /// <summary>
        /// Static points use their own delegate and enum, so PointEvent subscribers never receive
        /// them.
        /// </summary>
        public event StaticPointEvent OnStaticPoint_Begin_Collecting;
        public event StaticPointEvent OnStaticPoint_End_Collecting;

        public void InvokeStaticPointEvent(StaticPoint point, StaticPointEventType type)
        {
            switch (type)
            {
                case StaticPointEventType.Point_Begin_Collecting:
                    if (OnStaticPoint_Begin_Collecting != null)
                        OnStaticPoint_Begin_Collecting(point);
                    break;
                case StaticPointEventType.Point_End_Collecting:
                    if (OnStaticPoint_End_Collecting != null)
                        OnStaticPoint_End_Collecting(point);
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region LINE

        public event LineEvent OnLine_Created;
        public event LineEvent OnLine_Destroyed;
        public event LineEvent OnLine_Collected;

        /// <summary>
        /// Line_Collected reaches the analytics handler, which counts the line's connections and
        /// points as the event fires.
        /// </summary>
        public void InvokeLineEvent(Line line, LineEventType type)
        {
            switch (type)
            {
                case LineEventType.Line_Created:
                    if (OnLine_Created != null)
                        OnLine_Created(line);
                    break;
                case LineEventType.Line_Destroyed:
                    if (OnLine_Destroyed != null)
                        OnLine_Destroyed(line);
                    break;
                case LineEventType.Line_Collected:
                    if (OnLine_Collected != null)
                        OnLine_Collected(line);
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region CONNECTION

        public event ConnectionEvent OnConnection_Created;
        public event ConnectionEvent OnConnection_Destroyed;

        /// <summary>
        /// This switch has no default branch. Values other than Created and Destroyed drop through
        /// with no effect.
        /// </summary>
        public void InvokeConnectionEvent(Connection connection, ConnectionEventType type)
        {
            switch (type)
            {
                case ConnectionEventType.Created:
                    if (OnConnection_Created != null)
                        OnConnection_Created(connection);
                    break;
                case ConnectionEventType.Destroyed:
                    if (OnConnection_Destroyed != null)
                        OnConnection_Destroyed(connection);
                    break;
            }
        }

        #endregion

        #endregion
    }
}
