using System;
using UnityEngine;

namespace Hexagon
{
	/// <summary>
	/// The tutorial to connect the points
	/// </summary>
	[Serializable]
	public class ConnectTutorial : BaseTile, IObjective
	{
		/// <summary>
		/// The sprite currently active of the card
		/// </summary>
		private SpriteRenderer _cardSprite;

		private GameObject _guide;
		private GameObject _tutorialHand;

		private Vector3 _initHandPosition;

		/// <summary>
		/// The init scale of the card sprite of the tile
		/// </summary>
		private Vector3 _initCardScale;

		private SpriteRenderer _leftArrow;
		private SpriteRenderer _rightArrow;

		private int _amountRotates = 0;
		private int _pingpongTweenId = -1;

		/// <summary>
		/// Constructor
		/// </summary>
		public ConnectTutorial ()
		{
		}

		/// <summary>
		/// The initialization of the tile object
		/// </summary>
		/// <param name="tile">The tile to initiate</param>
		public override void Init (Tile tile)
		{			
			// Call the base Init from the BaseTile class (which make the fade out effect when the tile initate)
			base.Init (tile);

			// Only when the game is running, the event and the effects should be "bound" to the tile
			if (Application.isPlaying)
			{
				// Add the rotation to the tile
				this.AddRotation ();

				// The guide starts above the visible top edge and slides to 6 above the tile when
				// the level starts playing.
				this._guide = GameObject.Instantiate<GameObject>(levelManager.currentLevelConfig.GetChapter().ChapterGuide);
				Vector3 topOfScreen = Camera.main.ViewportToWorldPoint (new Vector3(0f, 1f));
				this._guide.transform.position = new Vector3 (tile.transform.position.x, topOfScreen.y + 4f, -5f);

				this._guide.GetComponent<Guide>().SpeakLeft("Place your finger on the card in the center of the hexagon.", Vector3.one);

				// Register the tile as an objective to the level
				levelManager.currentLevel.RegisterObjective (this);

				// Create the tutorial hand and scale it to zero
				this._tutorialHand = GameObject.Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/UI/TutorialHand"));
				this._tutorialHand.transform.position = new Vector3 (tile.transform.position.x, tile.transform.position.y - 2f, -5f);
				this._tutorialHand.transform.localScale = Vector3.zero;

				// set the referenced position to the position where it is created initial,
				// this is the position where it needs to move
				this._initHandPosition = _tutorialHand.transform.position;

				_leftArrow = tile.transform.Find ("base/ArrowLeft/Inline").GetComponent<SpriteRenderer> ();
				_rightArrow = tile.transform.Find ("base/ArrowRight/Inline").GetComponent<SpriteRenderer> ();

				eventManager.OnLevel_Start_Playing += EventManager_OnLevel_Start_Playing;
				eventManager.OnTile_StartRotate += EventManager_OnTile_StartRotate;
				eventManager.OnTile_UpdateRotate += EventManager_OnTile_UpdateRotate;
				eventManager.OnTile_StopRotate += EventManager_OnTile_StopRotate;

				eventManager.OnTile_MoveUsed += EventManager_OnTile_MoveUsed;

				// Let the card bounce so the player sees when he/she needs to press it
				LeanTween.scale (this._cardSprite.gameObject, this._cardSprite.transform.localScale * 1.15f, 0.5f).setLoopPingPong();
			}
		}

		private void EventManager_OnLevel_Start_Playing ()
		{
			float y = tile.transform.position.y + 6f;
			LeanTween.moveY (this._guide, y, 1f).setDelay (0.5f).setEase(LeanTweenType.easeOutBack);

			LeanTween.scale (this._tutorialHand, Vector3.one, 1f).setDelay(0.8f).setEase(LeanTweenType.easeInOutBack);
		}

		private void EventManager_OnTile_UpdateRotate (Tile tile, float amount)
		{
			if (tile == this.tile && amount != 0f)
			{
				LeanTween.scale (this._tutorialHand, Vector3.zero, 0.1f);
				LeanTween.cancel (this._tutorialHand, this._pingpongTweenId);
				this._pingpongTweenId = -1;
			}
		}

		void EventManager_OnTile_StartRotate (Tile tile, float amount)
		{
			if (tile == this.tile) 
			{
				float y = this.tile.transform.position.y + 8.5f;
				LeanTween.moveY (this._guide, y, 0.5f).setDelay (0f).setEase(LeanTweenType.easeOutCubic);

				if (this._amountRotates == 0)
				{
					this._guide.GetComponent<Guide>().SpeakLeft("Great! Now drag left or right until you connect the four blue points!", Vector3.one);
				}

				this._pingpongTweenId = LeanTween.moveX(this._tutorialHand, this._initHandPosition.x - 2f, 0.5f).setOnComplete(() => {
					this._pingpongTweenId = LeanTween.moveX(this._tutorialHand, this._initHandPosition.x + 2.8f, 1f).setLoopPingPong().id;
				}).id;

				// Cancels the pulse and resets the scale so the card does not stay enlarged
				// mid-pulse.
				if (this._cardSprite && this._cardSprite.gameObject)
				{
					LeanTween.cancel (this._cardSprite.gameObject);
					this._cardSprite.gameObject.transform.localScale = Vector3.one;
				}

				this._leftArrow.gameObject.SetActive (false);
				this._rightArrow.gameObject.SetActive (false);
			}
		}

		private void EventManager_OnTile_StopRotate (Tile tile, float amount)
		{
			if (tile == this.tile) 
			{
				this._leftArrow.gameObject.SetActive (true);
				this._rightArrow.gameObject.SetActive (true);

				// The hand returns to its start within 0.1 seconds and its ping-pong stops once
				// the player lets go.
				LeanTween.moveX (this._tutorialHand, this._initHandPosition.x, 0.1f);
				LeanTween.cancel(this._tutorialHand, this._pingpongTweenId);
				this._pingpongTweenId = -1;
			}
		}

		void EventManager_OnTile_MoveUsed (Tile tile, float amount)
		{
			if (tile == this.tile)
			{
				// Adjust the sprite from the card when he/she draw on it
				if (this._cardSprite.sprite == levelManager.tileDefaultCard)
				{
					this._cardSprite.sprite = levelManager.currentLevelConfig.GetChapter().tileChapterCard;
				}else
				{
					this._cardSprite.sprite = levelManager.tileDefaultCard;
				}

				// Each used move on this tile counts, and isMet is true from the third one on.
				this._amountRotates++;

				switch (this._amountRotates)
				{
				case 1:
					this._guide.GetComponent<Guide>().SpeakLeft("You did it! Practice a bit more...", Vector3.one);
					break;
				case 2:
					this._guide.GetComponent<Guide>().SpeakLeft("Fantastic! One more time", Vector3.one);
					break;
				case 3:
					this._guide.GetComponent<Guide>().SpeakLeft("Awesome, you got the basics of turning your destiny!", Vector3.one);
					break;
				}
			}
		}

		/// <summary>
		/// This function remove all event listeners
		/// </summary>
		public override void RemoveEvents (EventManager eManager)
		{
			if (this._pingpongTweenId > -1)
			{
				LeanTween.cancel(this._tutorialHand, this._pingpongTweenId);
				this._pingpongTweenId = -1;
			}

			// Stops the card pulse so no tween keeps acting on the removed card.
			if (this._cardSprite && this._cardSprite.gameObject)
			{
				LeanTween.cancel (this._cardSprite.gameObject);
			}

			if (Application.isPlaying) 
			{
				UnityEngine.Object.Destroy(this._guide);
				UnityEngine.Object.Destroy(this._tutorialHand);
			}

			eManager.OnLevel_Start_Playing -= EventManager_OnLevel_Start_Playing;
			
			eManager.OnTile_StartRotate -= EventManager_OnTile_StartRotate;
			eManager.OnTile_UpdateRotate -= EventManager_OnTile_UpdateRotate;
			eManager.OnTile_StopRotate -= EventManager_OnTile_StopRotate;
			
			eManager.OnTile_MoveUsed -= EventManager_OnTile_MoveUsed;

			base.RemoveEvents (eManager);
		}

		/// <summary>
		/// Function called when the state of the tile is updated (rotated or centered)
		/// </summary>
		public override void UpdateSkin ()
		{
			base.UpdateSkin ();

			this._cardSprite = this.tile.transform.Find ("base/Card").GetComponent<SpriteRenderer> ();
		}

		protected override void OnEnable ()
		{
			this.SkinPath = "Prefabs/Tiles/Default";
		}

		public string getDescription()
		{
			return "Connect four points...";
		}
		
		public string getFailedMessage()
		{
			return "Oops, can you count to four?!";
		}
		
		public string getSuccessMessage()
		{
			return "Well done! You turned your destiny!";
		}

		public bool isMet()
		{
			Debug.Log (this._amountRotates.ToString ());
			if (this._amountRotates >= 3)
			{
				return true;
			}

			return false;
		}
	}
}
