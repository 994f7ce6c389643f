/*
 * Supplies a random success line, failure line or hint text. Each getter appends its fixed set of
 * lines to its list field, picks one with UnityEngine.Random.Range, stores it in the matching
 * field and returns it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Hexagon {
public class TextManager : Hexagon.BaseManager<TextManager> {

	/// <summary>
	/// Lists filled by the getters below; each getter reads only its own list.
	/// </summary>
	private List<string> succesTextList = new List<string>();
	private List<string> failedTextList = new List<string>();
	private List<string> hintTextList = new List<string>();
	/// <summary>
	/// Hold the last line each getter returned.
	/// </summary>
	private string successDescription = string.Empty;
	private string failedDescription = string.Empty;
	private string hintText = string.Empty; 

	public string GetRandomSuccessDescription(){
		succesTextList.Add ("You seem to have all the potential of the One. Could it be?");
		succesTextList.Add ("You are a gifted person. Fortune awaits you.");
		succesTextList.Add ("Incredible. Your aura shines with the brightness of a young star.");
		succesTextList.Add ("It seems your path is clear to you. Carry on.");
		succesTextList.Add ("Your path is lit by your wisdom and courage.");
		succesTextList.Add ("Truly you are both wise and cunning.");
		succesTextList.Add ("Only the smartest can walk this path. Keep going.");
		succesTextList.Add ("It seems to come natural to you. Magical!");
		succesTextList.Add ("You bear the mark of deep understanding.");
		succesTextList.Add ("I'm at a loss for words.");
		// The int overload of Random.Range excludes its upper bound, so the index runs from 0 to
		// Count - 1 and every entry can be chosen.
		successDescription = succesTextList [Random.Range (0, succesTextList.Count)];
		return successDescription;
	}

	/// <summary>
	/// Each call adds all ten lines once, so every line appears equally often in the list and keeps
	/// equal odds.
	/// </summary>
	public string GetRandomFailedDescription(){
		failedTextList.Add ("Your path seems to be unclear to you. Don't stray.");
		failedTextList.Add ("Taking control of your destiny start with understanding it.");
		failedTextList.Add ("Your aura seems dim. Like a dying star.");
		failedTextList.Add ("I was mistaken. Maybe you're not the One.");
		failedTextList.Add ("Lesser beings have done greater things. You have failed miserably.");
		failedTextList.Add ("Are you trying to find new ways to fail?");
		failedTextList.Add ("Come on. This is not your path and you know it!");
		failedTextList.Add ("Almost. Try again!");
		failedTextList.Add ("Surly you know what you've done wrong. Return, and this time succeed!");
		failedTextList.Add ("What happened?");
		// Same pick as the success line, over the failure list.
		failedDescription = failedTextList [Random.Range (0, failedTextList.Count)];
		return failedDescription;
	}

	/// <summary>
	/// Hints include scoring rules such as the 3-star free gem, which BaseLevel.CheckForFreeGem
	/// grants as one coin_currency item.
	/// </summary>
	public string GetRandomHintText(){
		hintTextList.Add("Think positive as in will influence your path.");
		hintTextList.Add ("Visualize your move before you make it. It can save your life.");
		hintTextList.Add ("Increase your karma. Help someone out.");
		hintTextList.Add ("Do you feel lucky?");
		hintTextList.Add ("Try and get a connection of 6 to unlock specials that can increase your score.");
		hintTextList.Add ("Turning in a different direction can often lead to unexpected results.");
		hintTextList.Add ("The fortuneteller with four arms in the shop can make your path easier.");
		hintTextList.Add ("Red is considered a color of love as well as rage. Are the two the same?");
		hintTextList.Add ("Blue is cold but thrust worthy. Trust your instincts.");
		hintTextList.Add ("Purple is the color of stability and energy. Be sure about your next move.");
		hintTextList.Add ("Green is the color of nature and growth. Grow and everything will become clear.");
		hintTextList.Add ("Orange is the color of creativity. The solution is simpler then you think.");
		hintTextList.Add ("The star with the spikes can only be destroyed with it's own color.");
		hintTextList.Add ("Watch out for candles. Don't let them burn up.");
		hintTextList.Add ("A combination of 4 is mandatory.");
		hintTextList.Add ("A combination of 5 is always better.");
		hintTextList.Add ("A combination of 6 is magical.");
		hintTextList.Add ("A combination of 7 means fortune.");
		hintTextList.Add ("A combination of 8 can only be reached by the true one.");
		hintTextList.Add ("The power of the Spirit wolf is unlimited.");
		hintTextList.Add ("Be friends with the Friendly Demon. His power can turn your luck.");
		hintTextList.Add ("The belly of the Dragon rages with fire. Set eveything ablaze!");
		hintTextList.Add ("The Lord of the Nothern Star can show you what true sovereignty means.");
		hintTextList.Add ("Think about when you play your Power Card. Timing is crucial.");
		hintTextList.Add ("Don't just swipe randomly. Think about the perfect move.");	
		hintTextList.Add ("If you reached 3 stars, you get 1 gem free.");	
		// Same exclusive-bound pick, over the hint list.
		hintText = hintTextList [Random.Range (0, hintTextList.Count)];
		return hintText;
	}
}
}
