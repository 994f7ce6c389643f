/*
 * Shows the life count and, while it is below the maximum, a countdown to the next life that
 * Update refreshes each frame. Tapping opens the lives screen and shows the loader.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

namespace Hexagon {
	public class LivesButton : ButtonBase {

		public TextMesh livesAmount;
		public TextMesh nextLifeTimer;
		
		public override void Start() {
			base.Start();

			if(Application.isPlaying) {
				this.nextLifeTimer.gameObject.SetActive(false);
				Refresh();

				// Click handling is set up only in play mode.
				OnClickHandler = OnClick_OpenLivesScreen;
			}
		}

		void OnClick_OpenLivesScreen(Gesture gesture) {
			screenManager.ToggleLivesScreen(true);
			GROWManager.Instance.ShowLoader();
		}

		public override void Update() {
			if(this.nextLifeTimer.gameObject.activeSelf) {
				this.nextLifeTimer.text = LifeManager.Instance.remainingTime;
			}
		}

		public void Refresh() {
			this.livesAmount.text = LifeManager.Instance.currentLives.ToString();
			// Below the full count the timer shows.
			if(LifeManager.Instance.currentLives < LifeManager.MAX_LIVES) {
				this.nextLifeTimer.gameObject.SetActive(true);
			} else {
				this.nextLifeTimer.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Refreshed on each enable so the count is current when the button reappears.
		/// </summary>
		void OnEnable() {
			Refresh();
		}
	}
}
