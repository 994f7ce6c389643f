/*
 * Chapter entry whose tap opens its chapter and plays a voice chosen by the chapter's guide button
 * name. A lock overlay is shown at Start for chapters that are neither available nor free. The
 * overlay is hidden when the store reports that this chapter's good gained exactly one unit.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;
using Soomla.Store;

namespace Hexagon {
	public class ChapterButton : BaseMonoBehaviour {

		private ChapterConfig _chapterData;
		public GameObject lockButton;

		public override void Start ()
		{
			base.Start();
			EasyTouch.On_SimpleTap += EasyTouch_On_SimpleTap;

			// Reads _chapterData, so SetChapterConfig must have run before Start.
			if(!_chapterData.isAvailable && !_chapterData.isFree && lockButton != null)
			{
				lockButton.gameObject.SetActive(true);
			}

			StoreEvents.OnGoodBalanceChanged += OnChapter_Changed;
		}

		void OnChapter_Changed (Soomla.Store.VirtualGood item, int balance, int amountAdded)
		{
			// The store item id is matched against the chapter name. After unlocking, the handler
			// unsubscribes, so later balance changes are ignored.
			if(item.ItemId == _chapterData.Name && amountAdded == 1 && lockButton != null)
			{
				StoreEvents.OnGoodBalanceChanged -= OnChapter_Changed;
				lockButton.gameObject.SetActive(false);
			}
		}
		
		public void SetChapterConfig(ChapterConfig chapter)
		{
			_chapterData = chapter;
		}
		
		void EasyTouch_On_SimpleTap (Gesture gesture)
		{
			if(gesture.pickedObject == gameObject)
			{
				_chapterData.Open();

				// Names not listed play no sound.
				switch (_chapterData.ChapterButtonGuide.name) {
				case "ChapterButton_Wolf":
					audioManager.PlaySFX(audioManager.WolfHowl);
					break;
				case "ChapterButton_Demon":
					audioManager.PlaySFX(audioManager.DemonVoice);
					break;
				case "ChapterButton_Draak":
					audioManager.PlaySFX(audioManager.DragonVoice);
					break;
				case "ChapterButton_Lord":
					audioManager.PlaySFX(audioManager.LordVoice);
					break;
				default:
					break;
				}
			}
		}
		
		public override void Update ()
		{
			base.Update();
		}
		
		
	}	
}
