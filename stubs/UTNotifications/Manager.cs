// UTNotifications stand-in (plain stand-in for the phone's notifications): records what is
// scheduled, for a test to read.
using System.Collections.Generic;

namespace UTNotifications
{
    public abstract class Manager
    {
        private static Manager _instance;

        public static Manager Instance => _instance ?? (_instance = new LocalManager());

        public abstract bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false);

        public abstract void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null);

        /// <summary>What was scheduled: seconds from now, title, text and id.</summary>
        public readonly List<(int seconds, string title, string text, int id)> Scheduled = new List<(int, string, string, int)>();

        private class LocalManager : Manager
        {
            /// <summary>
            /// Ignores its arguments and always reports success here, where UTNotifications sets up
            /// the platform's notification service.
            /// </summary>
            public override bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
            {
                return true;
            }

            public override void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null)
            {
                Scheduled.RemoveAll(s => s.id == id);
                Scheduled.Add((triggerInSeconds, title, text, id));
            }
        }

        static Manager()
        {
            UnityEngine.EngineLoop.OnReset += () => _instance = null;
        }
    }
}
