/*
 * Resets progress when its own object is tapped: it takes one of each chapter's store item,
 * deletes all PlayerPrefs and refreshes the level-select guide.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;
using Soomla.Store;

namespace Hexagon {
	public class ResetScoresButton : BaseMonoBehaviour {

		public override void Start() {
			base.Start();
			EasyTouch.On_SimpleTap += EasyTouch_On_SimpleTap;
		}

		public override void OnDestroy() {
			base.OnDestroy();
			EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
		}

		private void EasyTouch_On_SimpleTap( Gesture gesture ) {
			// Every tap arrives here; only taps that pick this object act.
			if(gesture.pickedObject == gameObject) {
				ClearData();
			}
		}

		public void ClearData() {
			Chapters chapters = Resources.Load<Chapters>("Chapters");
			chapters.ChapterList.ForEach(delegate (ChapterConfig chapterConfig) {
				StoreInventory.TakeItem(chapterConfig.Name, 1);
			});

			PlayerPrefs.DeleteAll();

			// Uses the first LevelSelect found in the scene.
			FindObjectOfType<LevelSelect>().UpdateGuide();
		}
	}
}
