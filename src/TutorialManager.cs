using System;
using System.Collections.Generic;
using Hexagon;
using UnityEngine;

namespace Hexagon {
/// <summary>
/// Starts tutorial components when a level or a special point appears, keyed by level asset name or
/// by point type name.
/// </summary>
public class TutorialManager : BaseManager<TutorialManager>
{
	//--- Private Fields ---

	private Dictionary<string, Type> _tutorials = new Dictionary<string, Type>();
	
	private List<BaseTutorial> _currentTutorials = new List<BaseTutorial>();
	
	//--- Unity Methods ---

	void Awake()
	{
		// Map tutorial scripts that match the name of the level or point with the script
		_tutorials.Add("Level0001", typeof(Level1_Tutorial));
		// Keys must match the level asset name exactly, including the four-digit zero padding.
		_tutorials.Add("Level0015", typeof(Level15_Tutorial));
		_tutorials.Add("Level0026", typeof(Level26_Tutorial));
		_tutorials.Add("Level0036", typeof(Level36_Tutorial));
		_tutorials.Add("Level0051", typeof(Level51_Tutorial));
		_tutorials.Add("Level0076", typeof(Level76_Tutorial));

		// These keys must equal Point type enum names as produced by ToString().
		_tutorials.Add("Special1", typeof(SpecialPoint1_Tutorial));
		_tutorials.Add("Special2", typeof(SpecialPoint2_Tutorial));
		_tutorials.Add("Special3", typeof(SpecialPoint3_Tutorial));
	}
	
	void Start()
	{
		eventManager.OnLevel_Stop_Creating_Level += EventManager_OnLevel_Stop_Creating_Level;
		eventManager.OnLevel_Start_Destroying_Level += EventManager_OnLevel_Start_Destroying_Level;
		eventManager.OnPoint_Begin_Creating += EventManager_OnPoint_Begin_Creating;
	}

	//--- Event Handlers ---
	
	private void EventManager_OnLevel_Stop_Creating_Level()
	{
		// Runs after the level has finished building, so the level objects the tutorial uses
		// already exist.
		StartTutorial (levelManager.currentLevel.name);
	}
	
	private void EventManager_OnPoint_Begin_Creating(Point point)
	{
		// Point tutorials are skipped on levels that allow only one move.
		if (levelManager.currentLevel.numMoves > 1){
			StartTutorial(point.pointData.Type.ToString());
		}
	}
	
	private void EventManager_OnLevel_Start_Destroying_Level()
	{
		// Destroys the components and empties the list.
		_currentTutorials.ForEach(tutorial => Destroy(tutorial));
		_currentTutorials.Clear();
	}

	//--- Tutorial Methods ---

	// Starts the corresponding tutorial by parsing the given name (level name or point type converted to string)
	public void StartTutorial(string name)
	{
		Type tutorialType;
		if(_tutorials.TryGetValue(name, out tutorialType))
		{

			// If the tutorial isn't already shown, start it by adding the corresponding script and add it to the list
			BaseTutorial newTutorial = FindObjectOfType(tutorialType) as BaseTutorial;
			// Checks across the whole scene, so a tutorial that is already running is never added
			// twice.
			if(newTutorial == null)
			{
				_currentTutorials.Add(gameObject.AddComponent(tutorialType) as BaseTutorial);
			}
		}
	}
}
}
