using System;
using System.Collections.Generic;
using UnityEngine;

namespace Hexagon
{
  /// <summary>
  /// A point collecting tile is in fact an objective required for a chapter
  /// </summary>
  [Serializable]
  public class PointCollectingTile : BaseTile, IObjective
  {
    /// <summary>
    /// The amount of points needed for the tile to complete
    /// </summary>
    public int                    NumPointsToCollect = 10;

    /// <summary>
    /// The points already collected by the tile
    /// </summary>
    private List<Point.Category>  _collectedPoints = new List<Point.Category>();
    public List<Point.Category> collectedPoints { get { return _collectedPoints; } }

    /// <summary>
    /// The init scale of the amount of points to collect label
    /// </summary>
    private Vector3               _initCollectScale;
    /// <summary>
    /// The init scale of the ghost circle animated on the tile
    /// </summary>
    private Vector3               _initGhostScale;

    /// <summary>
    /// The sprite currently active of the card
    /// </summary>
    private SpriteRenderer        _cardSprite;

    private SpriteRenderer        _leftArrow;
    private SpriteRenderer        _rightArrow;

    /// <summary>
    /// The animator to play a complete animation
    /// </summary>
    private Animator              _animator;

    /// <summary>
    /// Visual reference to the fill below the circle
    /// </summary>
    private GameObject            _fill;
    /// <summary>
    /// Visual reference to the center circle
    /// </summary>
    private GameObject            _center;
    /// <summary>
    /// Visual reference to the ghost circle
    /// </summary>
    private GameObject            _ghost;
    /// <summary>
    /// Visual reference to the hex background
    /// </summary>
    private GameObject            _hex;
    /// <summary>
    /// Visual reference to the amount of points collect label
    /// </summary>
    private TextMesh              _amountLabel;
    
    private IObjective            _objective;

    /// <summary>
    /// Constructor
    /// </summary>
    public PointCollectingTile ()
    {
    }

    /// <summary>
    /// The initialization of the tile object
    /// </summary>
    /// <param name="tile">The tile to initiate</param>
    public override void Init(Tile tile)
    {
      // Call the base Init from the BaseTile class (which make the fade out effect when the tile initate)
      base.Init(tile);
      
      // Only when the game is running, the event and the effects should be "bound" to the tile
      if (Application.isPlaying)
      {
        // Add the rotation to the tile
        this.AddRotation ();

        // Clear all the collected points of the tile
        this._collectedPoints.Clear ();

        // Register the tile as an objective to the level
        levelManager.currentLevel.RegisterObjective (this);

        // Initialize the amount label and set the card sprite to default
        this._amountLabel.text = this.NumPointsToCollect.ToString ();

        this._cardSprite.transform.localScale = Vector3.one;
        this._cardSprite.sprite = levelManager.tileDefaultCard;

        this._leftArrow = tile.gameObject.transform.Find ("base/ArrowLeft/Inline").GetComponent<SpriteRenderer> ();
        this._rightArrow = tile.gameObject.transform.Find ("base/ArrowRight/Inline").GetComponent<SpriteRenderer> ();

        // Counting happens when a point ends collecting, not when it begins.
        eventManager.OnPoint_End_Collecting += EventManager_OnPoint_Collected;

        eventManager.OnTile_StartRotate += EventManager_OnTile_StartRotate;
        eventManager.OnTile_StopRotate += EventManager_OnTile_StopRotate;
        eventManager.OnTile_MoveUsed += EventManager_OnTile_MoveUsed;
      }
    }

    /// <summary>
    /// This function remove all event listeners
    /// </summary>
    public override void RemoveEvents (EventManager eManager)
    {
      // Clearing here lets isMet report false after the tile is torn down.
      this._collectedPoints.Clear ();

      eManager.OnPoint_End_Collecting -= EventManager_OnPoint_Collected;

      eManager.OnTile_StartRotate -= EventManager_OnTile_StartRotate;
      eManager.OnTile_StopRotate -= EventManager_OnTile_StopRotate;
      eManager.OnTile_MoveUsed -= EventManager_OnTile_MoveUsed;

      base.RemoveEvents (eManager);
    }

    /// <summary>
    /// Handles the event when a point is collected
    /// </summary>
    /// <param name="point">Point.</param>
    void EventManager_OnPoint_Collected (Point point)
    {
      // Only points collected while this tile is the active tile count toward its goal.
      if (lineManager.activeTile == this.tile)
      {
        this._collectedPoints.Add (point.pointData.Category);

        // UpdateSkin reloads the child references; the base scales for the tweens below stay those
        // read before the first point.
        UpdateSkin ();

        // Once met, the handler detaches itself, so later points are no longer counted and the
        // score of 500 is given once.
        if (this.isMet ())
        {
          ScoreManager.Instance.AddScore (500, this.tile.transform.position, ColorUtil.HexToColor("FFFFFF"));

          _amountLabel.text = string.Empty;

          StartCompleteAnimation();

          eventManager.OnPoint_End_Collecting -= EventManager_OnPoint_Collected;
        }else
        {
          // Stand the logic for the visual scales of the fill and ghost circle for the collected amount of points
          float fillScaleAmount = 1f - Mathf.Min((float)_collectedPoints.Count / NumPointsToCollect, 1f) * 0.5f;
          LeanTween.scale (_fill, _initCollectScale * fillScaleAmount, 0.5f);

          // Ghost grows from 1.0 to 1.5 of its base scale; with 10 needed and 4 collected it is 1
          // + 0.4*0.5 = 1.2.
          float ghostScaleAmount = 1f + ((float)Mathf.Min(_collectedPoints.Count, NumPointsToCollect) / NumPointsToCollect) * 0.5f;
          LeanTween.scale (_ghost, _initGhostScale * ghostScaleAmount, 0.5f);

          // Shows how many points are still needed; this branch only runs while fewer than
          // NumPointsToCollect are collected, so the value stays above zero.
          this._amountLabel.text = (NumPointsToCollect - _collectedPoints.Count).ToString ();
        }
      }
    }

    void EventManager_OnTile_MoveUsed (Tile tile, float amount)
    {
      if (tile == this.tile)
      {
        if (levelManager.currentLevelConfig == null)
        {
          return;
        }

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

    /// <summary>
    /// This function start the complete animation
    /// </summary>
    public void StartCompleteAnimation()
    {
      // Hex and fill are hidden here; DisableSkin turns them back on and returns the animator to
      // Idle.
      AudioManager.Instance.PlaySFX (AudioManager.Instance.CollectorTile);

      this._animator.Play("Complete");

      this._hex.SetActive(false);
      this._fill.SetActive(false);
    }

    /// <summary>
    /// Disables the skin.
    /// </summary>
    public override void DisableSkin ()
    {
      // Each reference is checked because DisableSkin can run before UpdateSkin has set any of
      // them.
      if (this._fill)
      {
        if (!this._fill.activeSelf)
        {
          this._fill.SetActive (true);
				}

				this._fill.transform.localScale = Vector3.one;
      } 

      if (this._hex && !this._hex.activeSelf)
      {
        this._hex.SetActive (true);
      }

      if (this._ghost)
      {
        this._ghost.transform.localScale = this._initGhostScale;
      }

      if (this._animator)
      {
        this._animator.Play ("Idle");
      }

      base.DisableSkin ();
    }

    /// <summary>
    /// Function called when the state of the tile is updated (rotated or centered)
    /// </summary>
    public override void UpdateSkin ()
    {
      // Card sits under base/Center in this skin, unlike base/Card in the default tile.
      this._cardSprite = this.tile.transform.Find ("base/Center/Card").GetComponent<SpriteRenderer> ();

      this._center = tile.transform.Find ("base/Center").gameObject;
      this._ghost = tile.transform.Find ("base/Center/Ghost").gameObject;
      this._fill = tile.transform.Find ("base/Fill").gameObject;
      this._hex = tile.transform.Find ("base/Hex").gameObject;
      this._amountLabel = tile.transform.Find ("base/AmountLabel").GetComponent<TextMesh>();
      this._animator = _center.GetComponent<Animator>();

      // The scales before any point is collected are the base for the collect tweens, so a call
      // mid-tween does not take a partly scaled value as the base.
      if (this._collectedPoints.Count == 0)
      {
        this._initCollectScale = this._fill.transform.localScale;
        this._initGhostScale = this._ghost.transform.localScale;
      }

      base.UpdateSkin ();
    }

    /// Returns true or false depending on if the objective has been met
    public bool isMet()
    {
      // Counts only; the category of each collected point is not checked.
      if (this._collectedPoints.Count >= NumPointsToCollect)
      {
        return true;
      }

      return false;
    }

    /// Returns a small description about the objective
    public string getDescription()
    {
      return "Collect enough spirits in the Pond of Spirits cards";
    }

    /// Returns a message which should be shown when the objective has not been met
    public string getFailedMessage()
    {
      return "Not enough spirits in the Pond of Spirits card.";
    }

    /// Returns a message which should be shown when the objective has been met
    public string getSuccessMessage()
    {
      return "Well done! You collected enough spirits.";
    }

    protected override void OnEnable ()
    {
      this.Type = Tile.Type.PointCollecting;
      this.SkinPath = "Prefabs/Tiles/PointCollecting";
    }
  }
}
