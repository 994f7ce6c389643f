/*
 * Plays a five-page animated intro in which a guide character speaks two lines per page; a Next
 * button advances it and a Skip button ends it early. Start wires both buttons and plays page 1.
 * Each Next press goes through NextScreen, which calls the matching ShowStoryboard method and
 * advances the shared page counter; a press on page 5 closes the intro instead. Every page method
 * hides the previous page and collapses Next to zero scale, and Next only scales back in once that
 * page's tweens have finished.
 */
using UnityEngine;

namespace Hexagon
{
	public class IntroScreen : BaseScreen
	{
		public ButtonBase SkipButton;
		public ButtonBase NextButton;
		public GameObject Storyboard1;
		public GameObject Storyboard2;
		public GameObject Storyboard3;
		public GameObject Storyboard4;
		public GameObject Storyboard5;
		
		private GameObject _guide;
		private GameObject _fallingStar;
		private GameObject _point1;
		private GameObject _point2;
		private GameObject _point3;
		private GameObject _point4;
		private GameObject _stroke1;
		private GameObject _stroke2;
		private GameObject _stroke3;
		
		/// <summary>
		/// Tracks the page currently shown, 1 to 5. NextScreen advances it after showing the next
		/// page; OnEnable and leaving from page 5 reset it to 1.
		/// </summary>
		private int _storyboardNum = 1;
				
		public override void Awake()
		{
			base.Awake();
		}
		
		public override void Start()
		{
			base.Start();
			
			SkipButton.OnClickHandler = CloseScreen;
			NextButton.OnClickHandler = NextScreen;
			
			ShowStoryboard1();
		}
		
		/// <summary>
		/// Looks up the scene's Header when clicked and passes the close to it. Skip uses it on any
		/// page, and NextScreen uses it on page 5.
		/// </summary>
		public void CloseScreen(HedgehogTeam.EasyTouch.Gesture gesture)
		{
			FindObjectOfType<Header>().HideIntro();
		}
		
		/// <summary>
		/// The counter holds the page on screen, so each case shows the following page and then
		/// increments: on page 2 a press shows page 3 and leaves the counter at 3. Page 5 closes
		/// instead and rewinds to 1. Values outside 1 to 5 match no case and do nothing.
		/// </summary>
		public void NextScreen(HedgehogTeam.EasyTouch.Gesture gesture)
		{
			switch (_storyboardNum)
			{
				case 1:
					ShowStoryboard2();
					_storyboardNum++;
					break;
				case 2:
					ShowStoryboard3();
					_storyboardNum++;
					break;
				case 3:
					ShowStoryboard4();
					_storyboardNum++;
					break;
				case 4:
					ShowStoryboard5();
					_storyboardNum++;
					break;
				case 5:
					CloseScreen(gesture);
					_storyboardNum = 1;
					break;
			}
		}
		
		public override void OnEnable()
		{
			// Only page 1 visible on enable, and the page counter back at page 1.
			_storyboardNum = 1;
			// Resetting visibility here means a re-opened intro starts with only page 1 showing,
			// not the page it was left on.
			Storyboard1.SetActive(true);
			Storyboard2.SetActive(false);
			Storyboard3.SetActive(false);
			Storyboard4.SetActive(false);
			Storyboard5.SetActive(false);
			
			base.OnEnable();
		}
		
		public void ShowStoryboard1()
		{
			Storyboard1.SetActive(true);
			// Next starts collapsed and returns only at the end of the falling-star sequence. The
			// star scales in after 0.5 s over 0.5 s, waits 0.75 s, and moves for 1 s. Next then
			// grows in after a further 1 s, so it is fully shown about 4.25 s in.
			NextButton.gameObject.transform.localScale = Vector3.zero;
			
			// Transform.Find with a plain name searches only direct children, so the page needs a
			// child named FallingStar or the .gameObject access throws.
			_fallingStar = Storyboard1.transform.Find("FallingStar").gameObject;
			
			LeanTween.scale(_fallingStar, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(0.5f).setOnComplete( () =>
			{
				_fallingStar.SetActive(true);
				LeanTween.move(_fallingStar, new Vector3(-0.7f, -1.0f, 0), 1.0f).setDelay(0.75f).setOnComplete( () =>
				{
					LeanTween.scale(_fallingStar, Vector3.zero, 0.5f);
					LeanTween.scale(NextButton.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(1.0f);
				});
			});
		}
		
		public void ShowStoryboard2()
		{
			Storyboard1.SetActive(false);
			Storyboard2.SetActive(true);
			NextButton.gameObject.transform.localScale = Vector3.zero;
			
			_guide = Storyboard2.transform.Find("Wolf").gameObject;
			// The first line plays at once. Its balloon shrinks from 3 s over 0.5 s, and only then
			// does the second line play and Next grow back in after 1 s, so Next is fully visible
			// about 5 s after the page opens.
			_guide.GetComponent<Guide>().Speak("You have fallen from the sky, starchild.", new Vector3(0.4f, 0.4f, 0.4f), 0.6f);
			
			var guideBalloon = _guide.GetComponent<Guide>().SpeechBalloon;
			
			LeanTween.scale(guideBalloon, Vector3.zero, 0.5f).setDelay(3).setEase(LeanTweenType.easeInBack).setOnComplete( () =>
			{
				_guide.GetComponent<Guide>().SpeakLeft("I can help you find your way home.", new Vector3(-0.35f, -0.35f, -0.35f));
				LeanTween.scale(NextButton.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(1.0f);
			});
		}
		
		public void ShowStoryboard3()
		{
			Storyboard2.SetActive(false);
			Storyboard3.SetActive(true);
			NextButton.gameObject.transform.localScale = Vector3.zero;
			
			_guide = Storyboard3.transform.Find("Wolf").gameObject;
			_guide.GetComponent<Guide>().Speak("Secret paths are hidden on this spiritual plane.", new Vector3(0.4f, 0.4f, 0.4f), 0.6f);
			
			_point1 = Storyboard3.transform.Find("Point1").gameObject;
			_point2 = Storyboard3.transform.Find("Point2").gameObject;
			_point3 = Storyboard3.transform.Find("Point3").gameObject;
			_point4 = Storyboard3.transform.Find("Point4").gameObject;
			
			// The four points pop in one after another at 0, 0.5, 0.8 and 1.2 s, each taking 0.5 s
			// to reach 0.4 scale.
			LeanTween.scale(_point1, new Vector3(0.4f, 0.4f, 0.4f), 0.5f).setEase(LeanTweenType.easeOutBack);
			LeanTween.scale(_point2, new Vector3(0.4f, 0.4f, 0.4f), 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(0.5f);
			LeanTween.scale(_point3, new Vector3(0.4f, 0.4f, 0.4f), 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(0.8f);
			LeanTween.scale(_point4, new Vector3(0.4f, 0.4f, 0.4f), 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(1.2f);
			
			var guideBalloon = _guide.GetComponent<Guide>().SpeechBalloon;
			
			// This balloon waits 4 s rather than 3, so Next returns about 6 s after the page
			// opens.
			LeanTween.scale(guideBalloon, Vector3.zero, 0.5f).setDelay(4).setEase(LeanTweenType.easeInBack).setOnComplete( () =>
			{
				_guide.GetComponent<Guide>().SpeakLeft("Those paths can lead you home.", new Vector3(-0.4f, -0.4f, -0.4f));
				LeanTween.scale(NextButton.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(1.0f);
			});
		}
		
		public void ShowStoryboard4()
		{
			Storyboard3.SetActive(false);
			Storyboard4.SetActive(true);
			NextButton.gameObject.transform.localScale = Vector3.zero;
			
			_guide = Storyboard4.transform.Find("Wolf").gameObject;
			_guide.GetComponent<Guide>().Speak("Match 4 or more starpoints to reveal a path.", new Vector3(0.4f, 0.4f, 0.4f), 0.6f);
			
			_stroke1 = Storyboard4.transform.Find("PointStroke1").gameObject;
			_stroke2 = Storyboard4.transform.Find("PointStroke2").gameObject;
			_stroke3 = Storyboard4.transform.Find("PointStroke3").gameObject;
			
			// All three strokes share the same 1 s delay, so they appear together while the first
			// line is still showing.
			LeanTween.scale(_stroke1, new Vector3(0.75f, 0.75f, 0.75f), 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(1.0f);
			LeanTween.scale(_stroke2, new Vector3(0.75f, 0.75f, 0.75f), 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(1.0f);
			LeanTween.scale(_stroke3, new Vector3(0.75f, 0.75f, 0.75f), 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(1.0f);
			
			var guideBalloon = _guide.GetComponent<Guide>().SpeechBalloon;
			
			LeanTween.scale(guideBalloon, Vector3.zero, 0.5f).setDelay(4).setEase(LeanTweenType.easeInBack).setOnComplete( () =>
			{
				_guide.GetComponent<Guide>().SpeakLeft("But be careful, starchild. Your moves are limited.", new Vector3(-0.4f, -0.4f, -0.4f));
				LeanTween.scale(NextButton.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(1.0f);
			});
		}
		
		public void ShowStoryboard5()
		{
			Storyboard4.SetActive(false);
			Storyboard5.SetActive(true);
			NextButton.gameObject.transform.localScale = Vector3.zero;
			
			_guide = Storyboard5.transform.Find("Wolf").gameObject;
			_guide.GetComponent<Guide>().Speak("These lands are full of hidden paths. Reveal them all...", new Vector3(0.4f, 0.4f, 0.4f), 0.6f);
			
			var guideBalloon = _guide.GetComponent<Guide>().SpeechBalloon;
			
			// Same two-line pattern as page 2; the Next press that follows is the one NextScreen
			// turns into a close.
			LeanTween.scale(guideBalloon, Vector3.zero, 0.5f).setDelay(3).setEase(LeanTweenType.easeInBack).setOnComplete( () =>
			{
				_guide.GetComponent<Guide>().SpeakLeft("...to find your way home.", new Vector3(-0.35f, -0.35f, -0.35f));
				LeanTween.scale(NextButton.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack).setDelay(1.0f);
			});
		}
	}
}
