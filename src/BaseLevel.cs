/*
 * Stores one level's grid settings, its serialized tile and point layouts, score targets and spawn
 * rules, and tracks the score of the run in play. Init resets the score and starts the line
 * manager. When lines stop being removed, the level signals that creation is done and starts
 * listening for score and teardown events. SaveCurrentScore then writes the high score, completion
 * and stars to PlayerPrefs, under keys built from the asset name.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using static GFHexGrid;

namespace Hexagon{
	/// <summary>
	/// Concrete subclass of the generic SerializableDictionary so Unity can serialize the layout,
	/// keyed by grid position.
	/// </summary>
	[System.Serializable]
	public class TileLayoutData : SerializableDictionary<Vector3, BaseTile>{

		//------------
		// Constructor
		//------------

		public TileLayoutData() : base(){}
	}
	
	[System.Serializable]
	public class PointLayoutData : SerializableDictionary<Vector3, BasePoint>{

		//------------
		// Constructor
		//------------

		public PointLayoutData() : base(){}
	}
	
	[System.Serializable]
	public class BaseLevel : BaseScriptableObject {

		//------------
		// Enums
		//------------
		public enum NumMovesType{
			Moves,
			Time
		}

		#region Private variables/properties
		
		private int _currentScore = 0;

		private int _remainingMoves;

		[SerializeField]
		private TileLayoutData _tileData = new TileLayoutData();

		[SerializeField]
		private PointLayoutData _pointData = new PointLayoutData();

		private List<IObjective> _objectives = new List<IObjective>();

		private Point.Category _prevRandomCategory = Point.Category.Category5;
		
		#endregion
		
		#region Public variables/properties
		public Vector2 GridSize = new Vector2(8, 5);
		public Vector2 GridOffset = new Vector2(0, 0);
		public HexGridShape GridShape;
		public HexOrientation GridOrientation = HexOrientation.FlatSides;
		public float cameraZoom = 25f;
		public NumMovesType movesType;
		public int numSeconds = 60;
		public int numMoves = 30;

		[EnumFlagsAttribute("Allowed Categories")]
		public Point.Category allowedCategories = Point.Category.Category1 | Point.Category.Category2 | Point.Category.Category3 | Point.Category.Category4 | Point.Category.Category5;
		
		public List<AllowedPoint> allowedPoints = new List<AllowedPoint>();
		public int targetScore1;
		public int targetScore2;
		public int targetScore3;
		public bool isFreeGemGiven;
		#endregion
		
		#region Helpers
		
		public int currentScore{
			get{
				return _currentScore;
			}
		}

		public int HighScore{
			get{
				return PlayerPrefs.GetInt(name+"_highscore",0);
			}
		}

		public int numStars{
			get{
				return PlayerPrefs.GetInt(name+"_numstars",0);
			}
		}

		public TileLayoutData tiles{
			get{
				return _tileData;
			}
		}
		
		public PointLayoutData points {
			get{
				return _pointData;
			}
		}
		
		public int remainingMoves {
			get{
				return numMoves;
			}
		}

		public List<IObjective> objectives{
			get{
				return _objectives;
			}
		}
		
		public bool hasObjectives{
			get{ 
				return _objectives.Count > 0; 
			} 
		}
		
		/// <summary>
		/// Builds a fresh list on each read, holding the objectives whose isMet is false.
		/// </summary>
		public List<IObjective> remainingObjectives{
			get{
				return _objectives.Where(o=> { return !o.isMet(); }).ToList();
			}
		}

		#endregion
	
		#region Level Initialization
		
		/// <summary>
		/// Subscribes before lineManager.Init so that a Stop_Removing_Lines raised during that call
		/// is still caught.
		/// </summary>
		public void Init(){
			_currentScore = 0;
			eventManager.OnLevel_Stop_Removing_Lines += OnComplete_LineManagerInit;
			lineManager.Init ();
		}

		private void EventManager_OnLevel_Start_Destroying_Level ()
		{
			ClearEvents ();
		}
		
		/// <summary>
		/// Unsubscribes itself first so later line removals don't fire Stop_Creating_Level again,
		/// then attaches the score and teardown handlers.
		/// </summary>
		void OnComplete_LineManagerInit (){
			eventManager.OnLevel_Stop_Removing_Lines -= OnComplete_LineManagerInit;
			eventManager.InvokeLevelEvent(LevelEventType.Stop_Creating_Level);
			eventManager.OnLevel_Start_Destroying_Level += EventManager_OnLevel_Start_Destroying_Level;
			eventManager.OnScore_Added += EventManager_OnScore_Added;
		}
		
		void EventManager_OnScore_Added (int score)
		{
			_currentScore += score;
		}

		/// <summary>
		/// CheckForFreeGem runs before the moves bonus is added. In Moves mode each remaining move
		/// adds 10 points, e.g. 5 left adds 50, shown as a "+50" label that floats up while fading
		/// out.
		/// </summary>
		public void SaveCurrentScore(){
			CheckForFreeGem();
			if(levelManager.currentLevel.movesType == BaseLevel.NumMovesType.Moves)
			{
				_currentScore += remainingMoves * 10;
				if(remainingMoves > 0)
				{
					GameObject moveLeftLabel =  FindObjectOfType<ScoreLabel>().movesLeft.gameObject;
					GameObject scoreLabel = FindObjectOfType<ScoreLabel>().scoreText.gameObject;
					moveLeftLabel.GetComponent<TextMesh>().text = "+" + (remainingMoves * 10).ToString();
					moveLeftLabel.SetActive(true);
					moveLeftLabel.transform.localPosition = new Vector3(0, -8, 0);
					LeanTween.alpha(moveLeftLabel, 1, 0);
					LeanTween.move(moveLeftLabel, new Vector3(moveLeftLabel.transform.position.x, moveLeftLabel.transform.position.y + 2, 0), 0.7f).setOnComplete(
						()=>{
							moveLeftLabel.transform.localPosition = new Vector3(0, -8, 0);
							moveLeftLabel.SetActive(false);
							FindObjectOfType<ScoreLabel>().scoreText.text = _currentScore.ToString();
							// With four or more characters, a dot goes before the last three
							// digits, e.g. 12345 becomes "12.345".
							if(scoreLabel.GetComponent<TextMesh>().text.Length >= 4){
								scoreLabel.GetComponent<TextMesh>().text = _currentScore.ToString().Insert(scoreLabel.GetComponent<TextMesh>().text.Length - 3,".");
							}
						});
					LeanTween.alpha(moveLeftLabel, 0, 0.7f);
				}
			}
			if (_currentScore > HighScore){
				PlayerPrefs.SetInt(name+"_highscore",_currentScore);
			}
			PlayerPrefs.SetInt(name+"_completed",_currentScore >= targetScore1?1:0);

			// Stars come from the stored high score. The ifs run in order, so the highest target
			// reached wins, e.g. targets 100, 200, 300 and a high score of 250 give 2.
			if (PlayerPrefs.GetInt(name+"_completed") == 1){
				if (HighScore >= targetScore1){
					PlayerPrefs.SetInt(name+"_numstars", 1);
				}
				if (HighScore >= targetScore2){
					PlayerPrefs.SetInt(name+"_numstars", 2);
				}
				if (HighScore >= targetScore3){
					PlayerPrefs.SetInt(name+"_numstars", 3);
				}
			}
		}

		/// <summary>
		/// If 3 stars are already stored, this only sets isFreeGemGiven; otherwise reaching
		/// targetScore3 gives one "coin_currency" item through the Soomla store inventory.
		/// </summary>
		public void CheckForFreeGem(){
			if(PlayerPrefs.HasKey(name+"_numstars") && PlayerPrefs.GetInt(name+"_numstars") == 3){
				Debug.Log (name + " al keer gehaald met 3 sterren");
				isFreeGemGiven = true;
			}else if(_currentScore >= targetScore3 )
			{
				Soomla.Store.StoreInventory.GiveItem("coin_currency", 1);
				isFreeGemGiven = false;
			}
		}

		/// <summary>
		/// Removing an unattached handler is a no-op for C# events, so this works whether or not
		/// Init's handler ran.
		/// </summary>
		private void ClearEvents(){
			_objectives.Clear ();
			eventManager.OnLevel_Stop_Removing_Lines -= OnComplete_LineManagerInit;
			eventManager.OnLevel_Start_Destroying_Level -= EventManager_OnLevel_Start_Destroying_Level;
			eventManager.OnScore_Added -= EventManager_OnScore_Added;
		}
		
		#endregion

		#region Objectives
		public void RegisterObjective(IObjective objective){
			_objectives.Add (objective);
		}
		#endregion

		#region Create
		/// <summary>
		/// Keeps the enum values whose bits all lie in allowedCategories and redraws until the pick
		/// differs from the previous one, unless only one is allowed; with none allowed, indexing
		/// the empty array throws.
		/// </summary>
		public Point.Category GetRandomCategory(){
			Point.Category[] categories = Enum.GetValues(typeof(Point.Category))
				.Cast<Point.Category>()
				.Where (c => (allowedCategories & c) == c)
				.ToArray ();
			Point.Category category = categories[UnityEngine.Random.Range(0,categories.Length)];
			while (categories.Length > 1 && category == _prevRandomCategory) {
				category = categories [UnityEngine.Random.Range(0,categories.Length)];
			}
			_prevRandomCategory = category;
			return category;
		}
		
		/// <summary>
		/// Weights 1 and 3 sum to 4; a value of 0 picks the first entry, while 1 to 3 pass it
		/// (minus 1) and pick the second. An empty list leaves chosenItem null, and reading its
		/// Point throws.
		/// </summary>
		public BasePoint GetRandomPoint(){
			int sum = allowedPoints.Sum(x => x.Weight);
			int value = UnityEngine.Random.Range(0, sum);
			AllowedPoint chosenItem = null;
			foreach (AllowedPoint item in allowedPoints) {
				if (value < item.Weight) {
					chosenItem = item;
					break;
				}
				
				value -= item.Weight; 
			}
			return (BasePoint)ObjectPoolManager.Instance.GetPooledScriptableObject(chosenItem.Point);
		}
		#endregion
	}
	
	public class DefaultLevel : BaseLevel{
		
		public DefaultLevel(){
		}
	}
}
