/*
 * Moves a header panel between the top of the screen (open) and the bottom edge (closed) and
 * drives the screen flow around levels. LoadLevel lowers it, then chains one-shot handlers: level
 * loaded triggers CreateLevel, level created shows the start screen, and level started raises the
 * header again, each handler unsubscribing itself when it runs. Level end lowers it and shows the
 * end screen, RetryLevel rebuilds the loaded level, and BackToLevelSelect drops pending handlers,
 * destroys the level and raises it. The shop and intro screens use the same lower and raise
 * tweens, tracked in _isAnimating and _isClosed.
 */
namespace Hexagon
{
	using System.Collections;
	using UnityEngine;

	public class Header : BaseMonoBehaviour
	{
		/// <summary>
		/// True from the start of a lower or raise tween until that tween's completion callback
		/// runs.
		/// </summary>
		private bool _isAnimating;
		/// <summary>
		/// True once the header has finished lowering to the bottom edge; SetSizeAndPosition uses
		/// it to pick which edge to snap to.
		/// </summary>
		private bool _isClosed;
		private GameObject _introScreen;
		public GameObject HourGlass;
		public TextMesh HintLabel;
		public GameObject LeftEnd;
		public GameObject RightEnd;
		public LeanTweenType OpenEasing = LeanTweenType.linear;
		public LeanTweenType CloseEasing = LeanTweenType.linear;
		public float OpenSpeed = 0.4f;
		public float CloseSpeed = 0.4f;
		public Material LoadingMaterial;
		public Material FailedMaterial;
		public Material ShopMaterial;
		public GameObject Shop;
		public MeshRenderer Background;
		/// <summary>
		/// Result of the most recent rating check made after returning to level select.
		/// </summary>
		private bool _canRating;

		public bool isAnimating
		{
			get
			{
				return this._isAnimating;
			}
		}

		public bool isClosed
		{
			get
			{
				return this._isClosed;
			}
		}

		public override void Start()
		{
			base.Start();
			this.eventManager.OnLevel_Ended += this.EventManager_OnLevel_Ended;
			this.SetSizeAndPosition();
		}

		public void ShowLoader()
		{
			this.HourGlass.SetActive(true);
		}

		public void HideLoader()
		{
			this.HourGlass.SetActive(false);
		}

		public void ShowHint()
		{
			this.HintLabel.gameObject.SetActive(true);
			// The tip is set through the WordWrap component found on the label or its children,
			// not on the TextMesh directly.
			this.HintLabel.GetComponentInChildren<WordWrap>().SetText("Tip: " + TextManager.Instance.GetRandomHintText());
		}

		public void HideHint()
		{
			this.HintLabel.gameObject.SetActive(false);
		}

		/// <summary>
		/// Scales the header by the camera's orthographic size relative to 6, so a size of 9 gives
		/// a scale of 1.5. It then snaps the panel and its two end pieces to the bottom edge when
		/// closed or to the top edge when open.
		/// </summary>
		private void SetSizeAndPosition()
		{
			float factor = Camera.main.orthographicSize / 6f;
			this.transform.localScale = new Vector3(factor, factor, factor);
			if (Application.isPlaying)
			{
				this.screenManager.SetScreenScale();
			}
			if (this._isClosed)
			{
				// Viewport y 0 is the bottom of the view. The end pieces use a depth one unit
				// smaller than the centre, which places them one unit nearer the camera.
				Vector3 topCenter = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0f, Camera.main.transform.position.z * -1f - 25f));
				Vector3 topLeft = Camera.main.ViewportToWorldPoint(new Vector3(0f, 0f, Camera.main.transform.position.z * -1f - 26f));
				Vector3 topRight = Camera.main.ViewportToWorldPoint(new Vector3(1f, 0f, Camera.main.transform.position.z * -1f - 26f));
				this.transform.position = topCenter;
				this.LeftEnd.transform.position = topLeft;
				this.RightEnd.transform.position = topRight;
			}
			else
			{
				// Open state: the same layout placed along viewport y 1, the top edge.
				Vector3 topCenter = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1f, Camera.main.transform.position.z * -1f - 25f));
				Vector3 topLeft = Camera.main.ViewportToWorldPoint(new Vector3(0f, 1f, Camera.main.transform.position.z * -1f - 26f));
				Vector3 topRight = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f, Camera.main.transform.position.z * -1f - 26f));
				this.transform.position = topCenter;
				this.LeftEnd.transform.position = topLeft;
				this.RightEnd.transform.position = topRight;
			}
		}

		/// <summary>
		/// Lowers the header when a level ends. Only after the tween finishes does it mark itself
		/// closed, open the level end screen and set both gradient colours to the same value.
		/// </summary>
		private void EventManager_OnLevel_Ended()
		{
			this.ShowLoader();
			GROWManager.Instance.HideLoader();
			this._isAnimating = true;
			// Only the y of this point is used, because moveY leaves x and z unchanged.
			Vector3 topCenter = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0f, 5f));
			LeanTween.moveY(this.gameObject, topCenter.y, this.CloseSpeed).setEase(this.CloseEasing).setOnComplete(() =>
			{
				this._isAnimating = false;
				this._isClosed = true;
				this.screenManager.ToggleLevelEndScreen(true);
				Main.Instance.SetGradient(ColorUtil.HexToColor("F0EAD7"), ColorUtil.HexToColor("F0EAD7"));
			});
		}

		public void SetFailedBackground()
		{
			this.Background.material = this.FailedMaterial;
		}

		public void SetNormalBackground()
		{
			this.Background.material = this.LoadingMaterial;
		}

		/// <summary>
		/// Hides the end screen and rebuilds the already loaded level after a one second pause; the
		/// header stays lowered throughout.
		/// </summary>
		public void RetryLevel()
		{
			this.ShowLoader();
			this.screenManager.ToggleLevelEndScreen(false);
			this.StartCoroutine("BuildRetryLevel");
		}

		private IEnumerator BuildRetryLevel()
		{
			yield return new WaitForSeconds(1f);
			this.levelManager.CreateLevel(this.levelManager.loadedLevel);
			// Re-arms the one-shot level-created handler so the start screen and raise sequence
			// run again for the rebuilt level.
			this.eventManager.OnLevel_Stop_Creating_Level += this.EventManager_OnLevel_Stop_Creating_Level;
		}

		public void BackToLevelSelect()
		{
			this.StartCoroutine("AnimateBackToLevelSelect");
		}

		void OnPromptedForRating()
		{
			GROWManager.Instance.ShowLoader();
			ScreenManager.Instance.ToggleRateScreen(true);
		}

		/// <summary>
		/// The three one-shot handlers are removed first. A level that was still loading or
		/// starting then does not carry the chain on into the start screen or a header raise after
		/// the return to level select.
		/// </summary>
		private IEnumerator AnimateBackToLevelSelect()
		{
			// Restores the orthographic size that SetSizeAndPosition treats as scale 1 before
			// repositioning.
			Camera.main.orthographicSize = 6f;
			this.eventManager.OnLevel_Start_Playing -= this.EventManager_OnLevel_Start_Playing;
			this.eventManager.OnLevel_Stop_Creating_Level -= this.EventManager_OnLevel_Stop_Creating_Level;
			this.eventManager.OnLevel_Stop_Loading -= this.EventManager_OnLevel_Stop_Loading;
			this.screenManager.ToggleLevelSelect(true);
			this.screenManager.ToggleLevelEndScreen(false);
			this.screenManager.ToggleLevelStartScreen(false);
			this.SetSizeAndPosition();
			this._isAnimating = true;
			// The two 0.1 s waits put showing level select, destroying the level and starting the
			// raise tween on separate frames.
			yield return new WaitForSeconds(0.1f);
			this.levelManager.DestroyCurrentLevel();
			yield return new WaitForSeconds(0.1f);
			Vector3 topCenter = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1f, 5f));
			LeanTween.moveY(this.gameObject, topCenter.y, this.OpenSpeed).setEase(this.OpenEasing).setOnComplete(() =>
			{
				this.screenManager.levelSelect.UpdateGuide();
				this._isAnimating = false;
				this._isClosed = false;
				this.HideLoader();
				this.HideHint();

				// The rating prompt is considered only after the header is fully raised and level
				// select is showing.
				this._canRating = UniRate.Instance.ShouldPromptForRating();

				if (this._canRating)
				{
					this.OnPromptedForRating();
				}
			});
		}

		/// <summary>
		/// Lowers the header over the screen and instantiates the intro screen prefab hidden,
		/// revealing it only when the tween completes. HideIntro depends on the _introScreen set
		/// here.
		/// </summary>
		public void ShowIntro()
		{
			this.ShowLoader();
			this.HideHint();
			this.Background.material = this.LoadingMaterial;
			this.Shop.SetActive(false);
			this._isAnimating = true;
			this._introScreen = Instantiate(Resources.Load<GameObject>("Prefabs/Screens/IntroScreen"));
			this._introScreen.transform.localPosition = new Vector3(0, 0, -50);
			this._introScreen.SetActive(false);
			Vector3 topCenter = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0f, 5f));
			LeanTween.moveY(this.gameObject, topCenter.y, this.CloseSpeed).setEase(this.CloseEasing).setOnComplete(() =>
			{
				// Cancels every running LeanTween tween once the header has closed.
				LeanTween.cancelAll(true);
				this._isAnimating = false;
				this._isClosed = true;
				this._introScreen.SetActive(true);
			});
		}

		/// <summary>
		/// Raises the header and closes the intro screen straight away, without waiting for the
		/// tween; ShowIntro must have run first.
		/// </summary>
		public void HideIntro()
		{
			this.SetSizeAndPosition();
			this._isAnimating = true;
			Vector3 topCenter = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1f, 5f));
			LeanTween.moveY(this.gameObject, topCenter.y, this.OpenSpeed).setEase(this.OpenEasing).setOnComplete(() =>
			{
				this.screenManager.levelSelect.UpdateGuide();
				this._isAnimating = false;
				this._isClosed = false;
				this.HideLoader();
			});
			this._introScreen.GetComponent<IntroScreen>().Close(null);
		}

		/// <summary>
		/// With no lives left this only opens the lives screen. Otherwise it lowers the header with
		/// a random tip showing, and only when the tween completes does it subscribe the load and
		/// create handlers and ask the level manager to load the config.
		/// </summary>
		public void LoadLevel(LevelConfig lvlConfig)
		{
			if (LifeManager.Instance.currentLives > 0)
			{
				this.ShowLoader();
				this.ShowHint();
				this.Background.material = this.LoadingMaterial;
				this.Shop.SetActive(false);
				this._isAnimating = true;
				Vector3 topCenter = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0f, 5f));
				LeanTween.moveY(this.gameObject, topCenter.y, this.CloseSpeed).setEase(this.CloseEasing).setOnComplete(() =>
				{
					LeanTween.cancelAll(true);
					this._isAnimating = false;
					this._isClosed = true;
					// Subscribing here, once the header is closed, starts the chain: Stop_Loading,
					// then Stop_Creating, then Start_Playing.
					this.eventManager.OnLevel_Stop_Creating_Level += this.EventManager_OnLevel_Stop_Creating_Level;
					this.eventManager.OnLevel_Stop_Loading += this.EventManager_OnLevel_Stop_Loading;
					this.screenManager.ToggleLevelSelect(false);
					this.levelManager.LoadLevel(lvlConfig);
				});
			}
			else
			{
				this.screenManager.ToggleLivesScreen(true);
			}
		}

		/// <summary>
		/// Runs once per load: it unsubscribes itself, builds the loaded level and refits the
		/// header to the camera.
		/// </summary>
		private void EventManager_OnLevel_Stop_Loading()
		{
			this.eventManager.OnLevel_Stop_Loading -= this.EventManager_OnLevel_Stop_Loading;
			this.levelManager.CreateLevel(this.levelManager.loadedLevel);
			this.SetSizeAndPosition();
		}

		/// <summary>
		/// Swaps itself for the Start_Playing handler, so the header stays lowered under the level
		/// start screen until play begins.
		/// </summary>
		private void EventManager_OnLevel_Stop_Creating_Level()
		{
			this.eventManager.OnLevel_Stop_Creating_Level -= this.EventManager_OnLevel_Stop_Creating_Level;
			this.eventManager.OnLevel_Start_Playing += this.EventManager_OnLevel_Start_Playing;
			this.ShowLoader();
			this.screenManager.ToggleLevelStartScreen(true);
		}

		/// <summary>
		/// Last step of the chain: it unsubscribes itself and raises the header to the top once the
		/// player starts the level.
		/// </summary>
		private void EventManager_OnLevel_Start_Playing()
		{
			this.eventManager.OnLevel_Start_Playing -= this.EventManager_OnLevel_Start_Playing;
			this._isAnimating = true;
			Vector3 topCenter = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1f, 5f));
			LeanTween.moveY(this.gameObject, topCenter.y, this.OpenSpeed).setEase(this.OpenEasing).setOnComplete(() =>
			{
				this._isAnimating = false;
				this._isClosed = false;
			});
		}

		/// <summary>
		/// Pauses the level and lowers the header with the shop content showing. Shop_Opened fires
		/// only after the tween completes.
		/// </summary>
		public void GotoShop()
		{
			this.HideLoader();
			this.HideHint();
			this.Background.material = this.ShopMaterial;
			this.Shop.SetActive(true);
			this.levelManager.setPause(true);
			this._isAnimating = true;
			Vector3 topCenter = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0f, 5f));
			LeanTween.moveY(this.gameObject, topCenter.y, this.CloseSpeed).setEase(this.CloseEasing).setOnComplete(() =>
			{
				this._isAnimating = false;
				this._isClosed = true;
				this.eventManager.InvokeShopEvent(ShopEventType.Shop_Opened);
			});
		}

		/// <summary>
		/// Unpauses at once, but hiding the shop content, resetting the background and firing
		/// Shop_Closed all wait for the raise tween to finish.
		/// </summary>
		public void CloseShop()
		{
			this.levelManager.setPause(false);
			this._isAnimating = true;
			Vector3 topCenter = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1f, 5f));
			LeanTween.moveY(this.gameObject, topCenter.y, this.OpenSpeed).setEase(this.OpenEasing).setOnComplete(() =>
			{
				this._isAnimating = false;
				this._isClosed = false;
				this.Shop.SetActive(false);
				this.Background.material = this.LoadingMaterial;
				this.eventManager.InvokeShopEvent(ShopEventType.Shop_Closed);
			});
		}
	}
}
