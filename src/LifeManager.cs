/*
 * Keeps a saved count of up to five lives and refills it over time. PlayerPrefs holds the count
 * and the start of the current refill timer, and Update adds one life for each full 15-minute
 * interval since that start. A failed level takes a life, and when lives run out, a local
 * notification is scheduled for the time all lives should be back.
 */
using UnityEngine;
using System;
using UTNotifications;

namespace Hexagon
{
    public class LifeManager : BaseManager<LifeManager>
    {
        public const int MAX_LIVES = 5;

        private DateTime _timerStartTime;
        private int _currentLives = MAX_LIVES;
        private TimeSpan _newLifeInterval = new TimeSpan(0, 15, 0); // new life every 15 minutes;

        public int currentLives { get { return _currentLives; } }
        /// <summary>
        /// For example, with the timer started 7 minutes 55 seconds ago, 7 minutes 5 seconds remain
        /// and the text is 7:05; once the interval has passed, it shows 0:00.
        /// </summary>
        public string remainingTime
        {
            get
            {
                DateTime nextLifeDateTime = _timerStartTime + _newLifeInterval;
                TimeSpan dt = nextLifeDateTime.Subtract(DateTime.Now);
                if (dt.TotalSeconds > 0)
                {
                    return string.Format("{0}:{1:00}", (int)dt.TotalMinutes, dt.Seconds);
                }
                return "0:00";
            }
        }

        private void Awake()
        {
            Manager.Instance.Initialize(false, 0, false);
            eventManager.OnLevel_Ended += EventManager_OnLevel_Ended;
            _currentLives = PlayerPrefs.GetInt("lives", MAX_LIVES);
            PlayerPrefs.SetInt("lives", _currentLives);
            // The start time is stored as the string form of DateTime.ToBinary and defaults to now
            // when nothing is saved. A stored time in the future is pulled back to now.
            _timerStartTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("timerStartTime", DateTime.Now.ToBinary().ToString())));
            if (_timerStartTime > System.DateTime.Now)
            {
                _timerStartTime = System.DateTime.Now;
                PlayerPrefs.SetString("timerStartTime", _timerStartTime.ToBinary().ToString());
            }
        }

        private void Update()
        {
            if (_currentLives < MAX_LIVES)
            {
                double livesSpan = (DateTime.Now - _timerStartTime).TotalSeconds;
                // For example, with 3 lives and the timer started 40 minutes ago, 2400 seconds
                // hold two whole 900-second intervals. Lives rise to 5, and the start moves
                // forward by 1800 seconds, keeping the leftover 10 minutes toward the next life.
                int newLives = Convert.ToInt32(Math.Floor(livesSpan / _newLifeInterval.TotalSeconds));
                if (newLives > 0) // new life!
                {
                    _currentLives = Mathf.Min(_currentLives + newLives, MAX_LIVES);
                    PlayerPrefs.SetInt("lives", _currentLives);
                    _timerStartTime += new TimeSpan(0, 0, Mathf.RoundToInt(Convert.ToSingle(_newLifeInterval.TotalSeconds) * newLives));
                    PlayerPrefs.SetString("timerStartTime", _timerStartTime.ToBinary().ToString());
                    LivesButton livesButton = FindObjectOfType<LivesButton>();
                    if (livesButton)
                    {
                        livesButton.Refresh();
                    }
                }
            }
        }

        private void EventManager_OnLevel_Ended()
        {
            if (!levelManager.levelEndStatus.Completed)
            {
                if (_currentLives > 0)
                {
                    _currentLives--;
                }
                PlayerPrefs.SetInt("lives", _currentLives);
                // The refill timer restarts only when the count drops from full to four; at lower
                // counts, the running timer keeps going.
                if (_currentLives == (MAX_LIVES - 1))
                {
                    _timerStartTime = DateTime.Now;
                    PlayerPrefs.SetString("timerStartTime", _timerStartTime.ToBinary().ToString());
                }
                if (_currentLives == 0)
                {
                    // Time until all lives are back is four full intervals plus what remains of
                    // the current one, for example 3600 + 300 seconds when the next life is five
                    // minutes away.
                    int secondsToNewLife = (int)_newLifeInterval.TotalSeconds * (MAX_LIVES - 1);
                    DateTime nextLifeDateTime = _timerStartTime + _newLifeInterval;
                    TimeSpan dt = nextLifeDateTime.Subtract(DateTime.Now);
                    secondsToNewLife += Convert.ToInt32(dt.TotalSeconds);
                    Manager.Instance.ScheduleNotification(secondsToNewLife, "Turn Your Destiny", "You have enough lives again, starchild", 1, null, null);
                }
            }
        }

        /// <summary>
        /// Reloads the saved values without the future-time check that Awake applies.
        /// </summary>
        private void OnEnable()
        {
            _currentLives = PlayerPrefs.GetInt("lives", MAX_LIVES);
            _timerStartTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("timerStartTime", DateTime.Now.ToBinary().ToString())));
        }

        /// <summary>
        /// Capped at MAX_LIVES, and the refill timer is left unchanged.
        /// </summary>
        public void GiveExtraLife()
        {
            Debug.Log("Add extra life");
            _currentLives = Mathf.Min(_currentLives + 1, MAX_LIVES);
            PlayerPrefs.SetInt("lives", _currentLives);
            LivesButton livesButton = FindObjectOfType<LivesButton>();
            if (livesButton)
            {
                livesButton.Refresh();
            }
        }
    }
}
