/*
 * Sends gameplay and rating moments to Unity Analytics as named custom events. Init attaches
 * private handlers to the event manager's level, line and point events and to UniRate's rating
 * prompt. Other code calls the public powercard and moves methods directly. Each report builds a
 * fresh parameter dictionary and passes it to Analytics.CustomEvent. Most reports include the
 * level ID, which is read when the event fires.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace Hexagon
{
    public class AnalyticsManager : BaseManager<AnalyticsManager>
    {
        /// <summary>
        /// Run this once, before the events it listens to are raised. Each call adds another set of
        /// subscriptions, so calling it twice sends every event twice.
        /// </summary>
        public void Init()
        {
            eventManager.OnLevel_Start_Creating_Level += EventManager_OnLevel_Start_Creating_Level;
            eventManager.OnLevel_Ended += EventManager_OnLevel_Ended;
            eventManager.OnLevel_Stop_Playing += EventManager_OnLevel_Stop_Playing;

            eventManager.OnLine_Collected += EventManager_OnLine_Collected;

            // Point reports hook the end of collecting and the start of creating. PointCollected
            // is sent when collection finishes, and PointCreated is sent as creation begins.
            eventManager.OnPoint_End_Collecting += EventManager_OnPoint_Collected;
            eventManager.OnPoint_Begin_Creating += EventManager_OnPoint_Created;

            UniRate.Instance.OnPromptedForRating += UniRate_OnPromptedForRating;
        }

        public void PowercardUsed(int powercard_id)
        {
            var eventName = "PowercardUsed";
            var dic = new Dictionary<string, object>();
            // The level ID comes from the level manager when this is called, so it reports
            // whichever level config is current at that moment.
            dic.Add("Level", levelManager.currentLevelConfig.ID);
            dic.Add("Powercard", powercard_id);
            Analytics.CustomEvent(eventName, dic);
        }

        public void PowercardBought(int powercard_id, int amount)
        {
            var eventName = "PowercardBought";
            var dic = new Dictionary<string, object>();
            // Unlike PowercardUsed, purchases carry no level ID.
            dic.Add("Powercard", powercard_id);
            dic.Add("Amount", amount);
            Analytics.CustomEvent(eventName, dic);
        }

        public void MovesBought(int amount)
        {
            var eventName = "MovesBought";
            var dic = new Dictionary<string, object>();
            dic.Add("Amount", amount);
            Analytics.CustomEvent(eventName, dic);
        }

        private void EventManager_OnLine_Collected(Line line)
        {
            var eventName = "LineCollected";
            var dic = new Dictionary<string, object>();
            // Both counts are taken when the line is reported. For example, a line holding 3
            // points and 2 connections sends NumPoints 3 and NumConnections 2.
            dic.Add("Level", levelManager.currentLevelConfig.ID);
            dic.Add("NumConnections", line.connections.Count);
            dic.Add("NumPoints", line.points.Count);
            Analytics.CustomEvent(eventName, dic);
        }

        private void EventManager_OnLevel_Start_Creating_Level()
        {
            var eventName = "LevelCreated";
            var dic = new Dictionary<string, object>();
            dic.Add("Level", levelManager.currentLevelConfig.ID);
            Analytics.CustomEvent(eventName, dic);
        }

        private void EventManager_OnLevel_Ended()
        {
            var eventName = "LevelEnded";
            var dic = new Dictionary<string, object>();
            dic.Add("Level", levelManager.currentLevelConfig.ID);
            dic.Add("Score", levelManager.currentLevel.currentScore);
            // The completion flag from the level end status is sent under the key Behaald. The
            // final score and the moves left are sent with it.
            dic.Add("Behaald", levelManager.levelEndStatus.Completed);
            dic.Add("RemainingMoves", levelManager.currentLevel.remainingMoves);
            Analytics.CustomEvent(eventName, dic);
        }

        private void EventManager_OnLevel_Stop_Playing()
        {
            var eventName = "LevelStopPlaying";
            var dic = new Dictionary<string, object>();
            // Stopping play reports only the level and the score, with no completion flag and no
            // remaining moves.
            dic.Add("Level", levelManager.currentLevelConfig.ID);
            dic.Add("Score", levelManager.currentLevel.currentScore);
            Analytics.CustomEvent(eventName, dic);
        }

        private void EventManager_OnPoint_Created(Point point)
        {
            var eventName = "PointCreated";
            var dic = new Dictionary<string, object>();
            dic.Add("Level", levelManager.currentLevelConfig.ID);
            dic.Add("Type", point.pointData.Type);
            dic.Add("Category", point.pointData.Category);
            Analytics.CustomEvent(eventName, dic);
        }

        private void EventManager_OnPoint_Collected(Point point)
        {
            var eventName = "PointCollected";
            var dic = new Dictionary<string, object>();
            dic.Add("Level", levelManager.currentLevelConfig.ID);
            dic.Add("Type", point.pointData.Type);
            dic.Add("Category", point.pointData.Category);
            Analytics.CustomEvent(eventName, dic);
        }

        private void UniRate_OnPromptedForRating()
        {
            var eventName = "Review";
            var dic = new Dictionary<string, object>();
            // Both flags are read from the rate screen when UniRate raises its prompt, so they
            // hold that screen's state at that moment.
            dic.Add("Rate", screenManager.rateScreen.rated);
            dic.Add("RemindLater", screenManager.rateScreen.remindLater);
            Analytics.CustomEvent(eventName, dic);
        }
    }
}
