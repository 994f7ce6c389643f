/*
 * Keeps a counter label in step with the current level. On level creation it activates and shows
 * the hand or clock icon, then either listens to move events for moves levels or starts a
 * once-per-second coroutine for time levels; teardown undoes both. Every refresh goes through
 * SetAmount, which reads the level's counter directly, and most calls are delayed by 0.1 s with
 * Invoke. A warning particle burst and sound play at a fixed threshold.
 */
namespace Hexagon
{
    using System;
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// Moves or time left, with a hand icon for moves levels and a clock for time levels.
    /// </summary>
    public class NumMovesLabel : BaseMonoBehaviour
    {
        public TextMesh Amount;
        public GameObject Hand;
        public GameObject Clock;

        public override void Start()
        {
            base.Start();
            this.Hand.SetActive(false);
            this.Clock.SetActive(false);
            this.gameObject.SetActive(false);
            this.eventManager.OnLevel_Stop_Creating_Level += this.EventManager_OnLevel_Stop_Creating_Level;
            this.eventManager.OnLevel_Start_Destroying_Level += this.EventManager_OnLevel_Start_Destroying_Level;
            this.eventManager.OnLevel_Ended += this.EventManager_OnLevel_Ended;
            this.eventManager.OnLevel_Moves_Added += this.EventManager_OnLevel_Moves_Added;
        }

        private void EventManager_OnLevel_Moves_Added()
        {
            // Refreshes 0.1 s after moves are added, reading the count as it stands at that
            // moment.
            this.Invoke("SetAmount", 0.1f);
        }

        /// <summary>
        /// Subscribed only while a moves level is active, from level creation until teardown
        /// begins.
        /// </summary>
        private void EventManager_OnTile_MoveUsed(Tile tile, float amount)
        {
            // The thresholds are 11 seconds for time levels and 4 moves for moves levels. The
            // warning plays only when the count equals the threshold at the time of the event.
            if ((BaseLevel.NumMovesType.Time == this.levelManager.currentLevel.movesType && this.levelManager.currentLevel.numSeconds == 11) || (BaseLevel.NumMovesType.Moves == this.levelManager.currentLevel.movesType && this.levelManager.currentLevel.numMoves == 4))
            {
                
                this.GetComponentInChildren<ParticleSystem>().Play();
                
                audioManager.PlaySFX(audioManager.WarningMoves, 0f);
            }

            this.Invoke("SetAmount", 0.1f);
        }

        /// <summary>
        /// Moves levels show the raw count. Time levels show minutes and zero-padded seconds, so 75
        /// becomes "1:15" and 9 becomes "0:09", and the text is left as it is while the level
        /// manager is paused.
        /// </summary>
        private void SetAmount()
        {
            if (this.levelManager.currentLevel.movesType == BaseLevel.NumMovesType.Moves)
            {
                this.Amount.text = this.levelManager.currentLevel.numMoves.ToString();
            }
            else if (BaseLevel.NumMovesType.Time == this.levelManager.currentLevel.movesType && !levelManager.isPaused)
            {
                TimeSpan time = new TimeSpan(0, 0, this.levelManager.currentLevel.numSeconds);
                this.Amount.text = string.Format("{0}:{01:00}", (int)time.TotalMinutes, time.Seconds);
            }
        }

        /// <summary>
        /// Stops and clears the particles, drops the move subscription and stops the timer
        /// coroutine by the same name used to start it.
        /// </summary>
        private void EventManager_OnLevel_Start_Destroying_Level()
        {
            this.gameObject.SetActive(false);
            this.GetComponentInChildren<ParticleSystem>(true).Stop();
            this.GetComponentInChildren<ParticleSystem>(true).Clear();
            this.UpdatePosition();
            this.StopCoroutine("UpdateTime");
            this.eventManager.OnTile_MoveUsed -= this.EventManager_OnTile_MoveUsed;
        }

        private void EventManager_OnLevel_Stop_Creating_Level()
        {
            this.gameObject.SetActive(true);
            this.UpdatePosition();

            if (this.levelManager.currentLevel.movesType == BaseLevel.NumMovesType.Moves)
            {
                // Subscribed here rather than in Start so the handler runs only for moves levels;
                // teardown removes it again.
                this.eventManager.OnTile_MoveUsed += this.EventManager_OnTile_MoveUsed;
            }
            else if (BaseLevel.NumMovesType.Time == this.levelManager.currentLevel.movesType)
            {
                this.StartCoroutine("UpdateTime");
            }

            this.Invoke("SetAmount", 0.1f);
        }

        private void EventManager_OnLevel_Ended()
        {
            this.gameObject.SetActive(false);
            this.GetComponentInChildren<ParticleSystem>(true).Stop();
            this.GetComponentInChildren<ParticleSystem>(true).Clear();
        }

        /// <summary>
        /// Refreshes once per second as long as the level's seconds stay at or above zero. It is
        /// started and stopped by name, so it must be started with the string overload.
        /// </summary>
        private IEnumerator UpdateTime()
        {
            while (this.levelManager.currentLevel.numSeconds >= 0)
            {
                this.SetAmount();

                yield return new WaitForSeconds(1);
            }
        }

        /// <summary>
        /// Moves nothing: it shows the hand or the clock icon to match the level's mode and stops
        /// and clears the warning particles. It does nothing when no level is current.
        /// </summary>
        public void UpdatePosition()
        {
            if (this.levelManager.currentLevel != null)
            {
                if (this.levelManager.currentLevel.movesType == BaseLevel.NumMovesType.Moves)
                {
                    this.Clock.SetActive(false);
                    this.Hand.SetActive(true);
                }
                else
                {
                    this.Hand.SetActive(false);
                    this.Clock.SetActive(true);
                }

                this.GetComponentInChildren<ParticleSystem>(true).Stop();
                this.GetComponentInChildren<ParticleSystem>(true).Clear();
            }
        }
    }
}
