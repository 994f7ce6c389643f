/*
 * Builds the end-of-level panel each time it is enabled, in one of two layouts chosen by whether
 * the level was completed. OnEnable reads the level manager's config, current level and end
 * status, and first resets every optional element to hidden. It then either animates up to three
 * stars, the score, sharing and Continue/Retry, or shows a failure guide with its messages, a
 * lost-life effect, and Retry or the ask-for-lives button. Stars and buttons are left in endless
 * ping-pong tweens, which StopPingPongTween cancels whenever the player leaves through CloseScreen
 * or RetryLevel.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Hexagon
{
	/// <summary>
	/// Completed level screen.
	/// </summary>
	public class LevelEndScreen : BaseScreen
	{
		public ButtonBase ContinueButton;
		public ButtonBase RetryButton;
		public GameObject Rings;
		public GameObject Separator;
		public GameObject FBContainer;
		public ButtonBase FacebookButton;
		public ButtonBase CloseButton;
		public GameObject Guide;
		public GameObject Frame;
		public GameObject Line;
		public GameObject Shadow;
		public GameObject LeftIcon;
		public GameObject RightIcon;
		public GameObject LifeLost;
		public GameObject FreeGem;
		public ButtonBase AskForLivesButton;
		public TextMesh DomainText;
		public TextMesh LevelLabel;
		public TextMesh ScoreLabel;
		public TextMesh FailedLabel;
		public TextMesh FreeGemLabel;
		public GameObject star1;
		public GameObject star2;
		public GameObject star3;
		
		private List<GameObject> _objectives = new List<GameObject>();
		private GameObject _failedCharacter;
		/// <summary>
		/// Base scale that stars are reset to on every enable. Earned stars grow to 1.5 times it
		/// and then pulse by a further 10 percent.
		/// </summary>
		private Vector3 _starInitialScale = Vector3.one;
		private BaseLevel _baseLevel;
		
		public override void Awake()
		{
			base.Awake();
		}
		
		public override void Start()
		{
			base.Start();
			
            // Close, Continue and the ask-for-lives button all route to CloseScreen, so each
            // returns to level select and stops the looping tweens.
            CloseButton.OnClickHandler = CloseScreen;
			ContinueButton.OnClickHandler = CloseScreen;
			RetryButton.OnClickHandler = RetryLevel;
			FacebookButton.OnClickHandler = ShareFacebook;
			AskForLivesButton.OnClickHandler = CloseScreen;
		}
		
		/// <summary>
		/// Leaving has to cancel the ping-pong loops, because tweens started with setLoopPingPong
		/// never end on their own.
		/// </summary>
		public void CloseScreen(HedgehogTeam.EasyTouch.Gesture gesture)
		{
			Object.FindObjectOfType<Header>().BackToLevelSelect();
			
			ScoreLabel.transform.localScale = Vector3.zero;
			StopPingPongTween();
		}
		
		public void RetryLevel(HedgehogTeam.EasyTouch.Gesture gesture)
		{
			Object.FindObjectOfType<Header>().RetryLevel();
			StopPingPongTween();
		}
		
		/// <summary>
		/// Cancels every tween on the three stars, Retry and Continue, the only objects given
		/// endless loops. This also drops any of their entry tweens still pending.
		/// </summary>
		public void StopPingPongTween()
		{
			LeanTween.cancel(star1);
			LeanTween.cancel(star2);
			LeanTween.cancel(star3);
			LeanTween.cancel(RetryButton.gameObject);
			LeanTween.cancel(ContinueButton.gameObject);
		}
		
		public void ShareFacebook(HedgehogTeam.EasyTouch.Gesture gesture)
		{
			// Chapter and level names are cut to bare numbers by removing the word and then
			// leading zeros: Chapter02 becomes 2 and Level007 becomes 7.
			string currentChapter = levelManager.currentLevelConfig.GetChapter().Name.Replace("Chapter", string.Empty).TrimStart(new char[]{'0'});
			
			MonoSingleton<FacebookManager>.Instance.ShareCompletedLevel(levelManager.currentLevelConfig.Name.Replace("Level", string.Empty).TrimStart(new char[]{'0'}), levelManager.currentLevel.currentScore, currentChapter);
		}
		
		public override void OnEnable()
		{
			base.OnEnable();
			
			// Nothing is built outside play mode or before a level is loaded, since everything
			// below reads the loaded level's data.
			if (Application.isPlaying == true)
			{
				if (levelManager.loadedLevel == null)
				{
					return;
				}
			}
			else
			{
				return;
			}
			
			DomainText.text = levelManager.currentLevelConfig.GetChapter().DomainTitle;
			
			LeftIcon.gameObject.GetComponent<SpriteRenderer>().sprite = levelManager.currentLevelConfig.GetChapter().ChapterIcon;
			RightIcon.gameObject.GetComponent<SpriteRenderer>().sprite = levelManager.currentLevelConfig.GetChapter().ChapterIcon;
			
			_objectives.ForEach( (objective) =>
			{
				Destroy(objective);
			});
			
			_objectives.Clear();
			
			// Every optional element starts hidden, and stars and ring diamonds start in their
			// unearned colours. That way neither layout inherits pieces from the previous showing.
			ContinueButton.gameObject.SetActive(false);
			Rings.gameObject.SetActive(false);
			FBContainer.gameObject.SetActive(false);
			Guide.gameObject.SetActive(false);
			ScoreLabel.gameObject.SetActive(false);
			Separator.gameObject.SetActive(false);
			FailedLabel.gameObject.SetActive(false);
			LifeLost.gameObject.SetActive(false);
			FreeGem.gameObject.SetActive(false);
			AskForLivesButton.gameObject.SetActive(false);
			
			ScoreLabel.transform.localScale = Vector3.zero;
			
			star1.transform.FindChild("Background").GetComponent<SpriteRenderer>().color = ColorUtil.HexToColor("BDB8AA");
			star2.transform.FindChild("Background").GetComponent<SpriteRenderer>().color = ColorUtil.HexToColor("BDB8AA");
			star3.transform.FindChild("Background").GetComponent<SpriteRenderer>().color = ColorUtil.HexToColor("BDB8AA");
			
			Rings.transform.FindChild("Star1/Diamant").GetComponent<SpriteRenderer>().color = ColorUtil.HexToColor("2E3326");
			Rings.transform.FindChild("Star2/Diamant").GetComponent<SpriteRenderer>().color = ColorUtil.HexToColor("2E3326");
			Rings.transform.FindChild("Star3/Diamant").GetComponent<SpriteRenderer>().color = ColorUtil.HexToColor("2E3326");
			
			if (levelManager.levelEndStatus.Completed == true)
			{
				audioManager.PlaySFX(audioManager.EndScore, 0.0f);
				
				Rings.gameObject.SetActive(true);
				LevelLabel.text = levelManager.currentLevelConfig.Name.Replace("Level", string.Empty).TrimStart(new char[] { '0' });
				
				var spriteRendererStar1 = Rings.transform.FindChild("Star1/Diamant").GetComponent<SpriteRenderer>();
				var spriteRendererStar2 = Rings.transform.FindChild("Star2/Diamant").GetComponent<SpriteRenderer>();
				var spriteRendererStar3 = Rings.transform.FindChild("Star3/Diamant").GetComponent<SpriteRenderer>();
				
				var particleSystemStar1 = star1.transform.FindChild("DiamantParticle").GetComponent<ParticleSystem>();
				var particleSystemStar2 = star2.transform.FindChild("DiamantParticle").GetComponent<ParticleSystem>();
				var particleSystemStar3 = star3.transform.FindChild("DiamantParticle").GetComponent<ParticleSystem>();
				
				star1.transform.localScale = _starInitialScale;
				star2.transform.localScale = _starInitialScale;
				star3.transform.localScale = _starInitialScale;
				
				// Each star is tested on its own against its target, so a score of 1500 with
				// targets 1000, 2000 and 3000 lights only star 1. Earned stars grow to 1.5 times
				// base scale after staggered delays of 0.5, 0.6 and 0.7 s, then pulse endlessly.
				// Their colours switch at the same delays through zero-length colour tweens.
				if (levelManager.currentLevel.currentScore >= levelManager.currentLevel.targetScore1)
				{
					LeanTween.scale(star1, _starInitialScale * 1.5f, 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(0.5f).setOnComplete( () =>
					{
						// Pinning the end value first makes the ping-pong run between exactly 1.5
						// and 1.65 times base scale.
						star1.transform.localScale = _starInitialScale * 1.5f;
						
						LeanTween.scale(star1.gameObject, star1.transform.localScale * 1.1f, 0.5f).setEase(LeanTweenType.linear).setLoopPingPong();
					});
					
					LeanTween.color(star1.transform.FindChild("Background").gameObject, ColorUtil.HexToColor("F7901D"), 0.0f).setDelay(0.5f);
					LeanTween.color(spriteRendererStar1.gameObject, ColorUtil.HexToColor("F0E8D2"), 0.0f).setDelay(0.5f);
					
					particleSystemStar1.gameObject.SetActive(true);
				}
				else
				{
					// Unearned stars are set back directly, undoing any earned look left from an
					// earlier showing.
					star1.transform.localScale = _starInitialScale;
					
					star1.transform.FindChild("Background").GetComponent<SpriteRenderer>().color = ColorUtil.HexToColor("BDB8AA");
					spriteRendererStar1.color = ColorUtil.HexToColor("2E3326");
					
					particleSystemStar1.gameObject.SetActive(false);
				}
				
				if (levelManager.currentLevel.currentScore >= levelManager.currentLevel.targetScore2)
				{
					LeanTween.scale(star2, _starInitialScale * 1.5f, 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(0.6f).setOnComplete( () =>
					{
						star2.transform.localScale = _starInitialScale * 1.5f;
						
						LeanTween.scale(star2.gameObject, star2.transform.localScale * 1.1f, 0.6f).setEase(LeanTweenType.linear).setLoopPingPong();
					});
					
					LeanTween.color(star2.transform.FindChild("Background").gameObject, ColorUtil.HexToColor("F7901D"), 0.0f).setDelay(0.6f);
					LeanTween.color(spriteRendererStar2.gameObject, ColorUtil.HexToColor("F0E8D2"), 0.0f).setDelay(0.6f);
					
					particleSystemStar2.gameObject.SetActive(true);
				}
				else
				{
					star2.transform.localScale = _starInitialScale;
					
					star2.transform.FindChild("Background").GetComponent<SpriteRenderer>().color = ColorUtil.HexToColor("BDB8AA");
					spriteRendererStar2.color = ColorUtil.HexToColor("2E3326");
					
					particleSystemStar2.gameObject.SetActive(false);
				}
				
				if (levelManager.currentLevel.currentScore >= levelManager.currentLevel.targetScore3)
				{
					// The gem and its label are made opaque up front because an earlier award
					// faded them to zero.
					LeanTween.alpha(FreeGem, 1.0f, 0.0f);
					LeanTween.alpha(FreeGemLabel.gameObject, 1.0f, 0.0f);
					
					LeanTween.scale(star3, _starInitialScale * 1.5f, 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(0.7f).setOnComplete( () =>
					{
						star3.transform.localScale = _starInitialScale * 1.5f;
						
						LeanTween.scale(star3.gameObject, star3.transform.localScale * 1.1f, 0.7f).setEase(LeanTweenType.linear).setLoopPingPong();
						
						// The gem flies only if the level has not already given it. It is placed,
						// then rises 15 units while fading out over 1.2 s.
						if (levelManager.currentLevel.isFreeGemGiven == false)
						{
							FreeGem.gameObject.SetActive(true);
							FreeGem.transform.localPosition = new Vector3(1.7f, -1.6f, 0.0f);
							
							audioManager.PlaySFX(audioManager.FreeGem, 0.0f);
							
							LeanTween.move(FreeGem, new Vector3(FreeGem.transform.position.x, FreeGem.transform.localPosition.y + 15, 0), 1.2f);
							LeanTween.alpha(FreeGem, 0.0f, 1.2f);
							LeanTween.alpha(FreeGemLabel.gameObject, 0.0f, 1.2f);
						}
					});
					
					LeanTween.color(star3.transform.FindChild("Background").gameObject, ColorUtil.HexToColor("F7901D"), 0.0f).setDelay(0.7f);
					LeanTween.color(spriteRendererStar3.gameObject, ColorUtil.HexToColor("F0E8D2"), 0.0f).setDelay(0.7f);
					
					particleSystemStar3.gameObject.SetActive(true);
				}
				else
				{
					star3.transform.localScale = _starInitialScale;
					
					star3.transform.FindChild("Background").GetComponent<SpriteRenderer>().color = ColorUtil.HexToColor("BDB8AA");
					spriteRendererStar3.color = ColorUtil.HexToColor("2E3326");
					
					particleSystemStar3.gameObject.SetActive(false);
				}
				
				ScoreLabel.gameObject.SetActive(true);
				ScoreLabel.text = levelManager.currentLevel.currentScore.ToString();
				
				ScoreLabel.transform.localScale = Vector3.zero;
				
				LeanTween.scale(ScoreLabel.gameObject, Vector3.one * 0.07f, 0.2f).setEase(LeanTweenType.easeInBack).setDelay(0.5f);
				
				// The length check uses the plain digits, and one dot goes before the last three:
				// 12345 becomes 12.345 and 1500 becomes 1.500. Scores under four digits are left
				// as they are.
				if (ScoreLabel.text.Length >= 4)
				{
					ScoreLabel.text = levelManager.currentLevel.currentScore.ToString().Insert(ScoreLabel.text.Length - 3, ".");
				}
				
				Separator.gameObject.SetActive(true);
				
				FBContainer.gameObject.SetActive(true);
				
				// A zero-length scale tween collapses the button first, so the delayed grow-in
				// starts from nothing.
				LeanTween.scale(FacebookButton.gameObject, Vector3.zero, 0.0f);
				
				LeanTween.scale(FacebookButton.gameObject, Vector3.one * 1.5f, 0.2f).setEase(LeanTweenType.easeInBack).setDelay(0.4f).setOnComplete( () =>
				{
					FacebookButton.transform.localScale = Vector3.one * 1.5f;
				});
				
				ContinueButton.gameObject.SetActive(true);
				
				LeanTween.scale(ContinueButton.gameObject, Vector3.zero, 0.0f);
				
				// Continue and Retry both appear at 1.2 s, after the stars; in this layout only
				// Continue pulses afterwards.
				LeanTween.scale(ContinueButton.gameObject, Vector3.one, 0.2f).setEase(LeanTweenType.easeInBack).setDelay(1.2f).setOnComplete( () =>
				{
					ContinueButton.transform.localScale = Vector3.one;
					
					LeanTween.scale(ContinueButton.gameObject, Vector3.one * 1.1f, 0.5f).setEase(LeanTweenType.linear).setLoopPingPong();
				});
				
				Shadow.transform.GetComponent<SpriteRenderer>().color = ColorUtil.HexToColor("1BA084");
				Line.transform.GetComponent<SpriteRenderer>().color = ColorUtil.HexToColor("D91E48");
				Frame.transform.GetComponent<SpriteRenderer>().color = ColorUtil.HexToColor("E5DAB7");
				
				RetryButton.transform.FindChild("Shadow").GetComponent<SpriteRenderer>().color = ColorUtil.HexToColor("CEBB96");
				
				RetryButton.gameObject.SetActive(true);
				// Retry sits to the side in this layout, while the failure layout centres it lower
				// at (0, -4.6).
				RetryButton.gameObject.transform.localPosition = new Vector3(-2.72f, -1.73f, 0.0f);
				
				LeanTween.scale(RetryButton.gameObject, Vector3.zero, 0.0f);
				
				LeanTween.scale(RetryButton.gameObject, Vector3.one, 0.2f).setEase(LeanTweenType.easeInBack).setDelay(1.2f).setOnComplete( () =>
				{
					RetryButton.transform.localScale = Vector3.one;
				});
			}
			else
			{
				// A guide left from an earlier failure is destroyed before a new one is made from
				// the chapter's prefab, so repeated failures never stack characters.
				if (_failedCharacter != null)
				{
					Destroy(_failedCharacter);
					_failedCharacter = null;
				}
				
				_failedCharacter = Instantiate(levelManager.currentLevelConfig.GetChapter().ChapterSadGuide);

				_failedCharacter.transform.SetParent(Guide.transform, false);
				_failedCharacter.transform.localScale = Vector3.zero;

				string failedMessage = string.Empty;
				
				// Messages are joined with nothing between them, so any spacing has to be part of
				// the messages themselves.
				foreach (string message in levelManager.levelEndStatus.Messages)
				{
					failedMessage += message;
				}
				
				_failedCharacter.GetComponent<Guide>().Speak(failedMessage, new Vector3(0.4f, 0.4f, 0.4f), 1.9f);
				_failedCharacter.GetComponent<Guide>().SetSortingLayer("Screens");
					
				Guide.gameObject.SetActive(true);
				
				FailedLabel.gameObject.SetActive(true);
				// Uses the loaded level's name, not the config name used elsewhere; Level012 shows
				// as TRIAL 12 FAILED.
				FailedLabel.text = "TRIAL " + levelManager.loadedLevel.name.Replace("Level", string.Empty).TrimStart(new char[] { '0' }) + " FAILED";
				
				// With any lives left, Retry is centred and starts pulsing after 0.8 s. With none,
				// it is hidden and the ask-for-lives button, which also returns to level select,
				// is shown instead.
				if (LifeManager.Instance.currentLives > 0)
				{
					AskForLivesButton.gameObject.SetActive(false);
					
					RetryButton.gameObject.SetActive(true);
					RetryButton.gameObject.transform.localPosition = new Vector3(0.0f, -4.6f, 0.0f);
					
					LeanTween.scale(RetryButton.gameObject, Vector3.zero, 0.0f);
					
					LeanTween.scale(RetryButton.gameObject, Vector3.one, 0.2f).setEase(LeanTweenType.easeInBack).setDelay(0.8f).setOnComplete( () =>
					{
						RetryButton.transform.localScale = Vector3.one;
						
						LeanTween.scale(RetryButton.gameObject, Vector3.one * 1.1f, 0.5f).setEase(LeanTweenType.linear).setLoopPingPong();
					});
				}
				else
				{
					RetryButton.gameObject.SetActive(false);
					AskForLivesButton.gameObject.SetActive(true);
				}
				
				Shadow.transform.GetComponent<SpriteRenderer>().color = ColorUtil.HexToColor("332137");
				Line.transform.GetComponent<SpriteRenderer>().color = ColorUtil.HexToColor("332137");
				Frame.transform.GetComponent<SpriteRenderer>().color = ColorUtil.HexToColor("7F3C56");
				
				RetryButton.transform.FindChild("Shadow").GetComponent<SpriteRenderer>().color = ColorUtil.HexToColor("612E42");
				
				LifeLost.gameObject.SetActive(true);
				
				var lifeLostLabel = LifeLost.transform.Find("Label").GetComponent<TextMesh>();
				
				// LifeLost is reset to its start position and full opacity, because the previous
				// showing moved it up and faded it out. It pops to 1.5 scale, then from 0.9 s
				// rises 10 units and fades. The guide grows in from 1.2 s, after the effect has
				// started leaving.
				LifeLost.transform.localPosition = new Vector3(0.0f, 0.9f, 0.0f);
				LeanTween.alpha(LifeLost, 1.0f, 0.0f);
				LeanTween.alpha(lifeLostLabel.gameObject, 1.0f, 0.0f);
				
				LeanTween.scale(LifeLost, Vector3.one * 1.5f, 0.5f);
				
				LeanTween.move(LifeLost, new Vector3(0.0f, LifeLost.transform.localPosition.y + 10, 0), 0.85f).setDelay(0.9f);
				LeanTween.scale(_failedCharacter, Vector3.one, 0.5f).setEase(LeanTweenType.easeInBack).setDelay(1.2f);
				LeanTween.alpha(LifeLost, 0.0f, 0.5f).setDelay(0.9f);
				LeanTween.alpha(lifeLostLabel.gameObject, 0.0f, 0.5f).setDelay(0.9f);
			}
		}
	}
}
