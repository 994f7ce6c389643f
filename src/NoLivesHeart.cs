/*
 * Displays the life count on a pulsing heart and, while there are no lives left, the refill
 * countdown.
 */
namespace Hexagon
{
	using UnityEngine;

	public class NoLivesHeart : MonoBehaviour
	{
		public TextMesh timeAmount;
		public GameObject hearth;

		private TextMesh _amount;
		private Vector3 _initScale = Vector3.one;

		private void Start()
		{
			this.timeAmount.gameObject.SetActive(false);
			// Pulses between the initial scale and 10% larger, one second each way, repeating.
			LeanTween.scale(this.hearth, this._initScale * 1.1f, 1f).setEase(LeanTweenType.linear).setLoopPingPong();
			this._amount = this.hearth.transform.Find("Amount").GetComponent<TextMesh>();
		}

		private void Update()
		{
			// The timer shows only at zero lives with time remaining. Otherwise every frame
			// cancels the pulse and fixes the heart at 1.5 times its initial scale, and this
			// component starts the pulse only in Start.
			if (LifeManager.Instance.currentLives == 0 && LifeManager.Instance.remainingTime != "0:00")
			{
				this.timeAmount.gameObject.SetActive(true);
				this.timeAmount.text = LifeManager.Instance.remainingTime;
				this._amount.text = LifeManager.Instance.currentLives.ToString();
			}
			else
			{
				this.timeAmount.gameObject.SetActive(false);
				LeanTween.cancel(this.hearth);
				this.hearth.transform.localScale = this._initScale * 1.5f;
				this._amount.text = LifeManager.Instance.currentLives.ToString();
			}
		}
	}
}
