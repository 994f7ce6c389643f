/*
 * Level-select button that shows its level number and reflects the level's state.
 * CheckPrevLevelUnlocked is the central refresh. For an available level it enables the collider
 * and reveals the background and stars, animated if the level is not yet completed and instant if
 * it is. For a locked level it hides them. It also colours the stars from the saved star count. It
 * retries every half second until its config is set and initialized, and it runs on enable and on
 * Reset. A tap loads the level through the Header only when the level is available.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

namespace Hexagon {
	public class LevelButton : ButtonBase {
		
		private LevelConfig _levelData;
		private LevelSelect _levelSelect; 
		private TextMesh _text;
		private GameObject _levelPoint, _levelText;

		public GameObject stars;
		public GameObject Star1;
		public GameObject Star2;
		public GameObject Star3;
		public GameObject BlueBackground;

		/// <summary>
		/// Rest scale that the unlock animation pops from and returns to.
		/// </summary>
		private Vector3 _buttonInitialScale = Vector3.one;
		/// <summary>
		/// Suppresses the new-level sound on the first unlock animation this button plays; later
		/// ones play it.
		/// </summary>
		private bool _firstTime = true;

		public override void Start ()
		{
			base.Start();
			_text = gameObject.GetComponentInChildren<TextMesh>();
			if(_levelData != null && _levelData.isInitialized)
			{
				// Builds the label from the level name: for example, "Level007" becomes "007",
				// then "7".
				_text.text = _levelData.Name.Replace("Level", string.Empty).TrimStart('0');
			}


			// Starts untappable; CheckPrevLevelUnlocked enables the collider once the level is
			// available.
			GetComponent<CircleCollider2D>().enabled = false;
			OnClickHandler = OnClick_Start;
		}

		void OnClick_Start (HedgehogTeam.EasyTouch.Gesture gesture)
		{
			// The chapter audio plays on every tap, even when the level is locked.
			audioManager.PlayAudio(_levelData.GetChapter().chapterAudio);
			if(_levelData.isAvailable)
			{
				FindObjectOfType<Header>().LoadLevel(_levelData);
			}
			else
			{
				Debug.Log("Complete previous level first");
			}
		}
		
		public void SetLevelConfig(LevelConfig lvl)
		{
			_levelData = lvl;
		}
		
		public void CheckPrevLevelUnlocked()
		{
			if(Application.isPlaying)
			{
				if(_levelData != null && _levelData.isInitialized)
				{
					if(_text)
						_text.text = _levelData.Name.Replace("Level", string.Empty).TrimStart('0');

					if(_levelData.isAvailable)
					{
						GetComponent<CircleCollider2D>().enabled = true;
						if(!_levelData.isCompleted)
						{
							// Available but not completed: after a 2 s delay the background grows
							// to 0.3. The button then pops to 110% of its rest scale and settles
							// back with an elastic ease. The three stars scale in 0.1 s apart.
							LeanTween.scale(BlueBackground, new Vector3(0.3f,0.3f,0.3f), 0.2f)
							.setEase(LeanTweenType.easeInCubic)
							.setDelay(2)
							.setOnComplete(()=>
							{	
								if(!_firstTime){
									audioManager.PlaySFX(audioManager.NewLevel);
								}else{
									_firstTime = false;
								}

								LeanTween.scale(this.gameObject, _buttonInitialScale*1.1f,0.1f)
				                .setOnComplete(() =>  
				           	 	{
									LeanTween.scale(this.gameObject, _buttonInitialScale,0.5f)
									.setEase(LeanTweenType.easeOutElastic);
									stars.SetActive(true);
									LeanTween.scale(Star1, Vector3.one, 1).setEase(LeanTweenType.easeOutElastic).setDelay(0.1f);
									LeanTween.scale(Star2, Vector3.one, 1).setEase(LeanTweenType.easeOutElastic).setDelay(0.2f);
									LeanTween.scale(Star3, Vector3.one, 1).setEase(LeanTweenType.easeOutElastic).setDelay(0.3f);
								});
							});
						}
						else
						{
							// Completed levels get the same end state at once, without animation
							// or sound.
							BlueBackground.transform.localScale = new Vector3(0.3f,0.3f,0.3f);
							stars.SetActive(true);
							Star1.transform.localScale = Vector3.one;
							Star2.transform.localScale = Vector3.one;
							Star3.transform.localScale = Vector3.one;
						}
					}
					else
					{
						// Locked level: taps are off and everything is collapsed to zero scale, so
						// a later unlock animates from nothing.
						GetComponent<CircleCollider2D>().enabled = false;
						BlueBackground.transform.localScale = Vector3.zero;
						stars.SetActive(false);
						Star1.transform.localScale = Vector3.zero;
						Star2.transform.localScale = Vector3.zero;
						Star3.transform.localScale = Vector3.zero;
					}

					if(_levelData.isCompleted){
						var Star1Bg = Star1.transform.FindChild("Background").GetComponent<SpriteRenderer>();
						var Star2Bg = Star2.transform.FindChild("Background").GetComponent<SpriteRenderer>();
						var Star3Bg = Star3.transform.FindChild("Background").GetComponent<SpriteRenderer>();

						var Star1Diamond = Star1.transform.FindChild("Diamond").GetComponent<SpriteRenderer>();
						var Star2Diamond = Star2.transform.FindChild("Diamond").GetComponent<SpriteRenderer>();
						var Star3Diamond = Star3.transform.FindChild("Diamond").GetComponent<SpriteRenderer>();

						// Stars light in order by the saved count under the key name +
						// "_numstars". With a count of 2, stars 1 and 2 use the lit colours and
						// star 3 the dim ones. A missing key reads as 0 and leaves all stars dim.
						Star3Bg.color = ColorUtil.HexToColor (PlayerPrefs.GetInt(_levelData.Name+"_numstars") > 2 ? "F7901D" : "A99E7F");
						Star2Bg.color = ColorUtil.HexToColor (PlayerPrefs.GetInt(_levelData.Name+"_numstars") > 1 ? "F7901D" : "A99E7F");
						Star1Bg.color = ColorUtil.HexToColor (PlayerPrefs.GetInt(_levelData.Name+"_numstars") > 0 ? "F7901D" : "A99E7F");

						Star3Diamond.color = ColorUtil.HexToColor (PlayerPrefs.GetInt(_levelData.Name+"_numstars") > 2 ? "F0E8D2" : "2E3326");
						Star2Diamond.color = ColorUtil.HexToColor (PlayerPrefs.GetInt(_levelData.Name+"_numstars") > 1 ? "F0E8D2" : "2E3326");
						Star1Diamond.color = ColorUtil.HexToColor (PlayerPrefs.GetInt(_levelData.Name+"_numstars") > 0 ? "F0E8D2" : "2E3326");
					}
				}
				else
				{
					// Config not ready yet: Invoke calls this method again by name in 0.5 s,
					// repeating until it is ready.
					Invoke("CheckPrevLevelUnlocked", 0.5f);
				}
			}
		}
		
		public void Reset()
		{
			CheckPrevLevelUnlocked();
		}
		
		void OnEnable()
		{
			CheckPrevLevelUnlocked();
			// On the first enable _text is still null because Start has not run, so the label is
			// rewritten only on later enables.
			if(_text)
				_text.text = _levelData.Name.Replace("Level", string.Empty).TrimStart('0');
		}	

		public override void OnDestroy ()
		{
			base.OnDestroy();
		}

	}
}
