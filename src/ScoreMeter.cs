/*
 * Vertical score bar for the current level, with three star markers. Start caches the child
 * objects and hides the meter. The meter is shown and reset when a level finishes being created,
 * and hidden when a level starts being destroyed or ends. Each added score, while the meter is
 * active, animates the fill toward the score as a fraction of the third target. It then reveals
 * each star whose target is reached and that is not already shown. UpdatePosition places the first
 * two markers along the bar in proportion to their targets and hides all stars.
 */
using UnityEngine;
using System.Collections;

namespace Hexagon {
	public class ScoreMeter : BaseMonoBehaviour
	{
		private GameObject _fill;
		
		private GameObject _3stars;
		private GameObject _2stars;
		private GameObject _1stars;

		private GameObject _target1;
		private GameObject _target2;
		private GameObject _target3;

		private ParticleSystem _particle1;
		private ParticleSystem _particle2;
		private ParticleSystem _particle3;
		
		/// <summary>
		/// Scale of 1Star as authored; every star reveal animates up to this single value.
		/// </summary>
		private Vector3 _starScale;

		public override void Start () {
			base.Start();
			// Start keeps running after this, so the child lookups and event subscriptions below
			// still happen.
			gameObject.SetActive(false);
			
			_fill = transform.FindChild("Fill").gameObject;
			
			_3stars = transform.FindChild("3Stars").gameObject;
			_2stars = transform.FindChild("2Stars").gameObject;
			_1stars = transform.FindChild("1Star").gameObject;
			_starScale = _1stars.transform.localScale;
			
			_target1 = transform.FindChild("Target1").gameObject;
			_target2 = transform.FindChild("Target2").gameObject;
			_target3 = transform.FindChild("Target3").gameObject;

			_particle1 = transform.FindChild("1Star/Particle").GetComponent<ParticleSystem>();
			_particle2 = transform.FindChild("2Stars/Particle").GetComponent<ParticleSystem>();
			_particle3 = transform.FindChild("3Stars/Particle").GetComponent<ParticleSystem>();
			
			eventManager.OnLevel_Stop_Creating_Level += EventManager_OnLevel_Stop_Creating_Level;
			eventManager.OnLevel_Start_Destroying_Level += EventManager_OnLevel_Start_Destroying_Level;
			
			eventManager.OnScore_Added += EventManager_OnScore_Added;
			eventManager.OnLevel_Ended += EventManager_OnLevel_Ended;
		}

		void EventManager_OnScore_Added (int score)
		{
			// Coroutines cannot start on an inactive object, so scores added while hidden are
			// skipped. The score argument is unused; the coroutine reads the score from the level
			// manager.
			if(gameObject.activeSelf)
				StartCoroutine(ShowNextScore());
		}

		IEnumerator ShowNextScore()
		{
			yield return new WaitForSeconds(0.1f);
			float scorePercent = 0;
			// Fraction of the third target: for example, score 450 with targetScore3 600 gives
			// 0.75. The guard keeps it at 0 when the target or score is 0 or less, which avoids
			// dividing by zero.
			if(levelManager.currentLevel.targetScore3 > 0 && levelManager.currentLevel.currentScore > 0)
				scorePercent = (levelManager.currentLevel.currentScore*1.0f)/levelManager.currentLevel.targetScore3;


			// The fill's Y scale is capped at 1, so scores beyond the third target leave the bar
			// full.
			LeanTween.scaleY(_fill, Mathf.Min(1.0f,scorePercent), 0.2f)
			.setOnUpdate((float amount)=>
			             {
			}).setOnComplete(()=>
			                 {
				// These checks run after the fill animation. Several stars can appear from one
				// score. The activeSelf test gives one reveal, sound and particle burst per star
				// until UpdatePosition deactivates the stars again.
				if(levelManager.currentLevel.currentScore >= levelManager.currentLevel.targetScore1 && !_1stars.activeSelf)
				{
					audioManager.PlaySFX(audioManager.TargetScoreReached);
					_1stars.SetActive(true);
					_particle1.Play();
					LeanTween.scale(_1stars, _starScale, 0.5f).setEase(LeanTweenType.easeOutBounce);
				}
				if(levelManager.currentLevel.currentScore >= levelManager.currentLevel.targetScore2 && !_2stars.activeSelf)
				{
					audioManager.PlaySFX(audioManager.TargetScoreReached);				
					_2stars.SetActive(true);
					_particle2.Play();
					LeanTween.scale(_2stars, _starScale, 0.5f).setEase(LeanTweenType.easeOutBounce);
				}
				if(levelManager.currentLevel.currentScore >= levelManager.currentLevel.targetScore3 && !_3stars.activeSelf)
				{
					audioManager.PlaySFX(audioManager.TargetScoreReached);					
					_3stars.SetActive(true);
					_particle3.Play();
					LeanTween.scale(_3stars, _starScale, 0.5f).setEase(LeanTweenType.easeOutBounce);
				}
			});
		}

		void EventManager_OnLevel_Start_Destroying_Level ()
		{
			gameObject.SetActive(false);
			UpdatePosition();
		}
		
		void EventManager_OnLevel_Stop_Creating_Level ()
		{
			gameObject.SetActive(true);
			UpdatePosition();
			// Replays the score display for the new level, so the fill matches the current score.
			EventManager_OnScore_Added(0);
		}

		void EventManager_OnLevel_Ended ()
		{
			gameObject.SetActive(false);
		}
		
		public void UpdatePosition()
		{
			if(Application.isPlaying)
			{
				if(levelManager.currentLevel != null)
				{
					// Marker heights are fractions of Target3's height. With targets 100, 200 and
					// 400 and Target3 at y = 2, marker 1 goes to 0.5 and marker 2 to 1.0. Target3
					// and 3Stars are not moved.
					float percent1 = ((levelManager.currentLevel.targetScore1*1.0f)/levelManager.currentLevel.targetScore3)*_target3.transform.localPosition.y;
					float percent2 = ((levelManager.currentLevel.targetScore2*1.0f)/levelManager.currentLevel.targetScore3)*_target3.transform.localPosition.y;
					
					_target1.transform.localPosition = new Vector3(0,percent1, _1stars.transform.localPosition.z);
					_1stars.transform.localPosition = new Vector3(_1stars.transform.localPosition.x, percent1, _1stars.transform.localPosition.z);
					
					_target2.transform.localPosition = new Vector3(0,percent2, _2stars.transform.localPosition.z);
					_2stars.transform.localPosition = new Vector3(_2stars.transform.localPosition.x, percent2, _2stars.transform.localPosition.z);
				}
				
			
				// The star reset runs even without a current level, so the next reveal starts
				// hidden and from zero scale.
				_1stars.transform.localScale = Vector3.zero;
				_2stars.transform.localScale = Vector3.zero;
				_3stars.transform.localScale = Vector3.zero;
				_1stars.SetActive(false);
				_2stars.SetActive(false);
				_3stars.SetActive(false);
			}
		}
	}
}
