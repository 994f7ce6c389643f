/*
 * Registers this object's GFRectGrid as SlidingPuzzleExample's shared grid. It then draws an
 * explanation box and the string from SlidingPuzzleExample.MatrixToString each GUI pass.
 */
using UnityEngine;

public class SlidingPuzzleGrid : MonoBehaviour {

	string guiMessage = "Unit's built-in physics system is great for 3D games with realistic behaviour, but sometimes you need more basic predictable and 'video-gamey' behaviour. This example doesn't use physics at all, instead it keeps track of which squares are occupied and which are free, then is restricts movement accordingly by clamping the position vectors.";  
	
	// Use this for initialization
	void Awake () {
		// Awake runs before any Start, so the shared grid is set before other scripts read it in
		// their Start.
		SlidingPuzzleExample.mainGrid = gameObject.GetComponent<GFRectGrid>();
	}
	
	void OnGUI () {
		GUI.TextArea(new Rect(10, 10, 400, 100), guiMessage);
		// The box is anchored to the bottom-left corner: its top sits at Screen.height - 160,
		// which leaves a 10-pixel margin below its 150-pixel height.
		GUI.TextArea(new Rect(10, Screen.height-10-150, 250, 150), SlidingPuzzleExample.MatrixToString());
	}
}
