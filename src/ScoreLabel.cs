/*
 * Shows the level score with a counting-up animation. Score events add to a pending amount, and a
 * single coroutine moves that amount into the displayed total frame by frame. Level creation
 * resets the total; level end or teardown stops counting and hides the label.
 */
namespace Hexagon
{
	using System.Collections;
	using UnityEngine;

	public class ScoreLabel : BaseMonoBehaviour
	{
		public TextMesh scoreText;
		public TextMesh movesLeft;

		/// <summary>
		/// Score already shown; _addScore holds points still waiting to be counted in.
		/// </summary>
		private int _totalScore;
		private int _addScore;
		private bool _isCounting;

		public override void Start()
		{
			base.Start();
			this.gameObject.SetActive(false);
			this.eventManager.OnLevel_Stop_Creating_Level += this.EventManager_OnLevel_Stop_Creating_Level;
			this.eventManager.OnLevel_Start_Destroying_Level += this.EventManager_OnLevel_Start_Destroying_Level;
			this.eventManager.OnScore_Added += this.EventManager_OnScore_Added;
			this.eventManager.OnLevel_Ended += this.EventManager_OnLevel_Ended;
		}

		private void EventManager_OnScore_Added(int score)
		{
			this._addScore += score;
			// Pending points build up even while the label is inactive, but counting starts only
			// when it is active and no count is already running.
			if (!this._isCounting && this.gameObject.activeInHierarchy && this.gameObject.activeSelf)
			{
				this.StartCoroutine(this.ShowNextScore());
			}
		}

		private IEnumerator ShowNextScore()
		{
			this._isCounting = true;
			while (this._addScore > 0)
			{
				// Moves one point per frame while 20 or fewer are pending, otherwise a twentieth
				// of the pending amount, so 100 pending moves 5 this frame and the count slows as
				// it nears the target.
				int amount = 1;

				if (this._addScore > 20)
				{
					amount = Mathf.FloorToInt(this._addScore / 20);
				}

				this._addScore -= amount;
				this._totalScore += amount;

				this.scoreText.text = this._totalScore.ToString();

				// From four digits on, a dot is inserted before the last three, so 1234 shows as
				// "1.234".
				if (this.scoreText.text.Length >= 4)
				{
					this.scoreText.text = this._totalScore.ToString().Insert(this.scoreText.text.Length - 3, ".");
				}

				if (this.levelManager.levelEndStatus.Completed)
				{
					Debug.Log("Level end");
				}

				yield return null;
			}
			this._isCounting = false;
		}

		private void EventManager_OnLevel_Start_Destroying_Level()
		{
			this.DisableSelf();
		}

		private void EventManager_OnLevel_Stop_Creating_Level()
		{
			this.gameObject.SetActive(true);
			this.scoreText.text = "0";
			this._totalScore = 0;
		}

		private void EventManager_OnLevel_Ended()
		{
			this.DisableSelf();
		}

		/// <summary>
		/// Clears the pending and shown scores and the counting flag, then deactivates the object,
		/// which also halts any coroutine running on it.
		/// </summary>
		private void DisableSelf()
		{
			this.StopCoroutine("ShowNextScore");
			this._isCounting = false;
			this._totalScore = 0;
			this._addScore = 0;
			this.gameObject.SetActive(false);
		}
	}
}
