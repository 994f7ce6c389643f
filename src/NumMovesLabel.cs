namespace Hexagon
{
    using System;
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// Moves or time left, with a hand icon for moves levels (type 0) and a clock for time levels.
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
            base.gameObject.SetActive(false);
            this.eventManager.OnLevel_Stop_Creating_Level += new EventManager.LevelEvent(this.EventManager_OnLevel_Stop_Creating_Level);
            this.eventManager.OnLevel_Start_Destroying_Level += new EventManager.LevelEvent(this.EventManager_OnLevel_Start_Destroying_Level);
            this.eventManager.OnLevel_Ended += new EventManager.LevelEvent(this.EventManager_OnLevel_Ended);
            this.eventManager.OnLevel_Moves_Added += new EventManager.LevelEvent(this.EventManager_OnLevel_Moves_Added);
        }

        private void EventManager_OnLevel_Moves_Added()
        {
            // Text updates are delayed 0.1 s, presumably so the level's count is already changed
            // when it is read.
            base.Invoke("SetAmount", 0.1f);
        }

        private void EventManager_OnTile_MoveUsed(Tile tile, float amount)
        {
            // Warning plays exactly at 11 seconds or 4 moves left, so it sounds once as the value
            // passes that mark.
            if ((BaseLevel.NumMovesType.Time == this.levelManager.currentLevel.movesType && this.levelManager.currentLevel.numSeconds == 11) || (0 == (int)this.levelManager.currentLevel.movesType && this.levelManager.currentLevel.numMoves == 4))
            {
                
                base.GetComponentInChildren<ParticleSystem>().Play();
                
                audioManager.PlaySFX(audioManager.WarningMoves, 0f);
            }

            base.Invoke("SetAmount", 0.1f);
        }

        private void SetAmount()
        {
            if ((int)this.levelManager.currentLevel.movesType == 0)
            {
                this.Amount.text = this.levelManager.currentLevel.numMoves.ToString();
            }
            else if (BaseLevel.NumMovesType.Time == this.levelManager.currentLevel.movesType && !levelManager.isPaused)
            {
                TimeSpan time = new TimeSpan(0, 0, this.levelManager.currentLevel.numSeconds);
                // Shows minutes and zero-padded seconds, e.g. 75 seconds gives "1:15".
                string amount = string.Format("{0}:{01:00}", (int)time.TotalMinutes, time.Seconds);
                this.Amount.text = amount;
            }
        }

        private void EventManager_OnLevel_Start_Destroying_Level()
        {
            base.gameObject.SetActive(false);
            this.GetComponentInChildren<ParticleSystem>(true).Stop();
            this.GetComponentInChildren<ParticleSystem>(true).Clear();
            this.UpdatePosition();
            this.StopCoroutine("UpdateTime");
            // The move handler is attached per moves level, so it is removed here to avoid double
            // counting in the next level.
            this.eventManager.OnTile_MoveUsed -= new EventManager.TileEvent(this.EventManager_OnTile_MoveUsed);
        }

        private void EventManager_OnLevel_Stop_Creating_Level()
        {
            base.gameObject.SetActive(true);
            this.UpdatePosition();

            if ((int)this.levelManager.currentLevel.movesType == 0)
            {
                this.eventManager.OnTile_MoveUsed += new EventManager.TileEvent(this.EventManager_OnTile_MoveUsed);
            }
            else if (BaseLevel.NumMovesType.Time == this.levelManager.currentLevel.movesType)
            {
                this.StartCoroutine("UpdateTime");
            }

            base.Invoke("SetAmount", 0.1f);
        }

        private void EventManager_OnLevel_Ended()
        {
            base.gameObject.SetActive(false);
            this.GetComponentInChildren<ParticleSystem>(true).Stop();
            this.GetComponentInChildren<ParticleSystem>(true).Clear();
        }

        private IEnumerator UpdateTime()
        {
            // Refreshes once a second while seconds are non-negative.
            while (this.levelManager.currentLevel.numSeconds >= 0)
            {
                this.SetAmount();

                yield return new WaitForSeconds(1);
            }
        }

        public void UpdatePosition()
        {
            if (this.levelManager.currentLevel != null)
            {
                if ((int)this.levelManager.currentLevel.movesType == 0)
                {
                    this.Clock.SetActive(false);
                    this.Hand.SetActive(true);
                }
                else
                {
                    this.Hand.SetActive(false);
                    this.Clock.SetActive(true);
                }

                base.GetComponentInChildren<ParticleSystem>(true).Stop();
                base.GetComponentInChildren<ParticleSystem>(true).Clear();
            }
        }
    }
}
