/*
 * A plain rotatable tile: each used move on it swaps its card between the default and the chapter
 * card. Its arrows hide while it rotates, and a dropped power card clears the points around it.
 */
using System;
using UnityEngine;

namespace Hexagon
{
	[Serializable]
	public class DefaultTile : BaseTile
	{
		private SpriteRenderer _cardSprite;

		private SpriteRenderer _leftArrow;
		private SpriteRenderer _rightArrow;

		public DefaultTile ()
		{
		}

		public override void Init (Tile tile)
		{
			base.Init(tile);

			if (Application.isPlaying)
			{
				this.AddRotation ();

				// _cardSprite is assigned only in UpdateSkin, so that must have run before this
				// point; here the card is reset to full scale and the default sprite.
				this._cardSprite.transform.localScale = Vector3.one;
				this._cardSprite.sprite = levelManager.tileDefaultCard;

				eventManager.OnTile_MoveUsed += EventManager_OnTile_MoveUsed;

				eventManager.OnTile_StartRotate += EventManager_OnTile_StartRotate;
				eventManager.OnTile_StopRotate += EventManager_OnTile_StopRotate;

				this._leftArrow = tile.gameObject.transform.Find ("base/ArrowLeft/Inline").GetComponent<SpriteRenderer> ();
				this._rightArrow = tile.gameObject.transform.Find ("base/ArrowRight/Inline").GetComponent<SpriteRenderer> ();
			}
		}

		void EventManager_OnTile_MoveUsed (Tile tile, float amount)
		{
			if (tile == this.tile)
			{
				// Without a level config there is no chapter card to swap to, so the move leaves
				// the card as it is.
				if (levelManager.currentLevelConfig == null)
				{
					return;
				}

				// Any sprite other than the default counts as the chapter card, so two moves bring
				// back the default.
				if (this._cardSprite.sprite == levelManager.tileDefaultCard)
				{
					this._cardSprite.sprite = levelManager.currentLevelConfig.GetChapter ().tileChapterCard;
				} else
				{
					this._cardSprite.sprite = levelManager.tileDefaultCard;
				}
			}
		}

		private void EventManager_OnTile_StartRotate (Tile tile, float amount)
		{
			if (tile == this.tile)
			{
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
			}
		}

		public override void UpdateSkin ()
		{
			base.UpdateSkin ();

			this._cardSprite = tile.transform.Find ("base/Card").GetComponent<SpriteRenderer> ();
		}

		public void PowerCardDropped(BasePowerCard card)
		{
			// Gathers every collider on the Points layer within one grid radius of the tile's
			// center.
			Collider2D[] colliders = Physics2D.OverlapCircleAll(tile.transform.position, levelManager.grid.radius, LayerMask.GetMask("Points"));

			for (int i = 0; i < colliders.Length; i++)
			{
				Point point = colliders[i].gameObject.GetComponent<Point>();

				// A point in a line takes its whole line and every point on it along; a point with
				// no line is marked alone.
				if (point.line != null)
				{
					point.line.MarkForCollection();
					point.line.points.ForEach((Point lp) => {
						lp.MarkForCollection(1f, 0f);
					});
				}else
				{
					point.MarkForCollection(1f, 0f);
				}
			}

			// Removal runs once, after every point in range has been marked.
			lineManager.FindAndRemoveConnected();
		}

		public override void RemoveEvents (EventManager eManager)
		{
			eManager.OnTile_MoveUsed -= EventManager_OnTile_MoveUsed;

			eManager.OnTile_StartRotate -= EventManager_OnTile_StartRotate;
			eManager.OnTile_StopRotate -= EventManager_OnTile_StopRotate;

			base.RemoveEvents (eManager);
		}

		protected override void OnEnable ()
		{
			this.Type = Tile.Type.Default;
			this.SkinPath = "Prefabs/Tiles/Default";
		}
	}
}
