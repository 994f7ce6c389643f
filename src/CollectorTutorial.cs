/*
 * Runs the collector tutorial on top of the base point counting: a guide starts above the screen
 * and a hidden hand sits below the tile. Level start brings both into view. Starting a rotation on
 * this tile lifts the guide and swings the hand, and any real rotation hides the hand. Moves used
 * while lines are removed advance the spoken hints. Once the base objective is met, a collection
 * makes the guide speak and shrink away.
 */
using System;
using UnityEngine;

namespace Hexagon
{
	[Serializable]
	public class CollectorTutorial : PointCollectingTile, IObjective
	{
		private GameObject _guide;
		private GameObject _tutorialHand;

		private Vector3 _initHandPosition;

		/// <summary>
		/// Counts used moves on this tile made while lines are being removed; the start-rotate
		/// handler shows its first hint only while this is still zero.
		/// </summary>
		private int _amountRotates = 0;
		/// <summary>
		/// Id of the looping hand tween, or -1 when none is running, so cleanup cancels only a live
		/// loop.
		/// </summary>
		private int _pingpongTweenId = -1;

		public CollectorTutorial ()
		{
		}

		public override void Init(Tile tile)
		{
			base.Init (tile);

			if (Application.isPlaying) 
			{
				this._guide = GameObject.Instantiate<GameObject>(levelManager.currentLevelConfig.GetChapter().ChapterGuide);
				// Viewport (0, 1) is the top-left corner, so the guide starts 4 world units above
				// the screen's top edge, out of view, at z -5.
				Vector3 topOfScreen = Camera.main.ViewportToWorldPoint (new Vector3(0f, 1f));
				this._guide.transform.position = new Vector3 (tile.transform.position.x, topOfScreen.y + 4f, -5f);

				this._guide.GetComponent<Guide>().SpeakLeft("Place your finger in the center of the hexagon.", Vector3.one);

				this._tutorialHand = GameObject.Instantiate<GameObject> (Resources.Load<GameObject> ("Prefabs/UI/TutorialHand"));
				// The hand starts 2 units below the tile at zero scale and only grows when the
				// level starts playing.
				this._tutorialHand.transform.position = new Vector3 (tile.transform.position.x, tile.transform.position.y - 2f, -5f);
				this._tutorialHand.transform.localScale = Vector3.zero;

				this._initHandPosition = _tutorialHand.transform.position;

				eventManager.OnLevel_Start_Playing += EventManager_OnLevel_Start_Playing;

				eventManager.OnTile_StartRotate += EventManager_OnTile_StartRotate;
				eventManager.OnTile_UpdateRotate += EventManager_OnTile_UpdateRotate;

				eventManager.OnTile_MoveUsed += EventManager_OnTile_MoveUsed;

				// This listens to the start of collecting, while the base class counts points on
				// the end of collecting.
				eventManager.OnPoint_Begin_Collecting += EventManager_OnPoint_Collected;
			}
		}

		private void EventManager_OnLevel_Start_Playing ()
		{
			float y = tile.transform.position.y + 6f;
			// After 0.5 s the guide slides down over 1 s to 6 units above the tile; the hand grows
			// to full size from 0.8 s.
			LeanTween.moveY (this._guide, y, 1f).setDelay (0.5f).setEase(LeanTweenType.easeOutBack);

			LeanTween.scale (this._tutorialHand, Vector3.one, 1f).setDelay(0.8f).setEase(LeanTweenType.easeInOutBack);
		}

		private void EventManager_OnTile_UpdateRotate (Tile tile, float amount)
		{
			// Any nonzero rotation of this tile shrinks the hand away within 0.1 s and stops its
			// loop.
			if (tile == this.tile && amount != 0f)
			{
				LeanTween.scale (this._tutorialHand, Vector3.zero, 0.1f);
				LeanTween.cancel (this._tutorialHand, this._pingpongTweenId);
				this._pingpongTweenId = -1;
			}
		}

		public override void RemoveEvents (EventManager eManager)
		{
			if (this._pingpongTweenId > -1)
			{
				LeanTween.cancel(this._tutorialHand, this._pingpongTweenId);
				this._pingpongTweenId = -1;
			}

			if (Application.isPlaying) 
			{
				UnityEngine.Object.Destroy(this._guide);
				UnityEngine.Object.Destroy(this._tutorialHand);
			}

			eManager.OnLevel_Start_Playing -= EventManager_OnLevel_Start_Playing;

			eManager.OnTile_StartRotate -= EventManager_OnTile_StartRotate;
			eManager.OnTile_UpdateRotate -= EventManager_OnTile_UpdateRotate;

			eManager.OnTile_MoveUsed -= EventManager_OnTile_MoveUsed;

			eManager.OnPoint_Begin_Collecting -= EventManager_OnPoint_Collected;

			// Base cleanup runs last; it clears the collected points and drops the base handlers.
			base.RemoveEvents (eManager);
		}

		/// <summary>
		/// Handles the event when a point is collected
		/// </summary>
		/// <param name="point">Point.</param>
		void EventManager_OnPoint_Collected (Point point)
		{
			// isMet is the inherited check that the collected points reach NumPointsToCollect.
			if (isMet()) 
			{
				this._guide.GetComponent<Guide>().SpeakLeft("Yeah, you collect all the points for this tile!", Vector3.one);

				// The balloon waits 5 s and shrinks over 0.75 s, and only then does the guide
				// itself shrink over 1 s.
				LeanTween.scale (this._guide.GetComponent<Guide> ().SpeechBalloonLeft, Vector3.zero, 0.75f).setEase (LeanTweenType.easeInBack).setDelay(5f).setOnComplete (() => {
					LeanTween.scale(this._guide, Vector3.zero, 1f).setEase(LeanTweenType.easeInBack);
				});
			}
		}

		void EventManager_OnTile_StartRotate (Tile tile, float amount)
		{
			if (tile == this.tile) 
			{
				// Puts the guide 2.5 units higher than its level-start spot of tile y + 6.
				float y = this.tile.transform.position.y + 8.5f;
				LeanTween.moveY (this._guide, y, 0.5f).setDelay (0f).setEase(LeanTweenType.easeOutCubic);

				if (this._amountRotates == 0)
				{
					this._guide.GetComponent<Guide>().SpeakLeft("Great! Now collect 4 or more points for this tile!", Vector3.one);
				}

				// The hand first moves 2 units left of its start, then loops between there and 2.8
				// units right. Only the looping tween's id is stored. For example, a start x of 0
				// swings between -2 and 2.8.
				LeanTween.moveX(this._tutorialHand, this._initHandPosition.x - 2f, 0.5f).setOnComplete(() => {
					this._pingpongTweenId = LeanTween.moveX(this._tutorialHand, this._initHandPosition.x + 2.8f, 1f).setLoopPingPong().id;
				});
			}
		}

		void EventManager_OnTile_MoveUsed (Tile tile, float amount)
		{
			// Only moves used while the line manager is removing count, so the first such move
			// gives the second hint.
			if (tile == this.tile && lineManager.isRemoving) 
			{
				this._amountRotates++;

				switch (this._amountRotates)
				{
				case 1:
					this._guide.GetComponent<Guide>().SpeakLeft("Perfect, collect more points with this tile.", Vector3.one);
					break;
				}
			}
		}

		public override void UpdateSkin()
		{
			base.UpdateSkin ();
		}
	}
}
