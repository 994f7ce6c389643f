/*
 * Holds the scene's UI screens and shows or hides them on request. Each Toggle method hides a
 * screen by calling its Close(null) and shows it by activating its GameObject. The Show methods
 * fill a screen's text before showing it. Start subscribes to the no-more-moves and level-ended
 * events, which open the no-more-moves screen and close the buy-powercard and settings screens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Hexagon {
	public class ScreenManager : BaseManager<ScreenManager> {
	
		#region Private variables/properties

		private Canvas _canvas = null;

		#endregion

		#region Public variables/properties

		public GameObject mainContainer;
		public LevelEndScreen levelEndScreen;
		public LevelStartScreen levelStartScreen;
		public DomainStartScreen domainStartScreen;
		public LevelNoMoreMovesScreen noMoreMovesScreen;
		public RateReviewScreen rateScreen;
		public LevelStopScreen levelStopScreen;
		public BuyPowercardScreen buyPowercardScreen;
		public MessageScreen messageScreen;
		public SettingsScreen settingsScreen;
		public FacebookScreen facebookScreen;
		public LivesScreen livesScreen;
		public SendLivesScreen sendLivesScreen;
	
		#endregion

		#region Levelstart/end public methods

		/// <summary>
		/// Searches mainContainer's children on every read; this overload skips inactive objects,
		/// so it returns null while mainContainer is hidden.
		/// </summary>
		public LevelSelect levelSelect{
			get{
				return mainContainer.GetComponentInChildren<LevelSelect>();
			}
		}

		public void Start(){
			eventManager.OnLevel_NoMoreMoves += EventManager_OnLevel_NoMoreMoves;
			eventManager.OnLevel_Ended += EventManager_OnLevel_Ended;
		}

		void EventManager_OnLevel_Ended ()
		{
			screenManager.ToggleBuyPowercardScreen(false);
			screenManager.ToggleSettingsScreen(false);
		}

		/// <summary>
		/// Sets the title, description and extra content before activating the screen, so it never
		/// appears with the previous message; ShowLoader is called first, as with the other screens
		/// opened here.
		/// </summary>
		public void ShowMessage(string title, string description, string extra = "")
		{
			messageScreen.Title.text = title;
			messageScreen.Description.SetText(description);
			messageScreen.LoadExtra(extra);
			GROWManager.Instance.ShowLoader();
			messageScreen.gameObject.SetActive(true);
		}

		/// <summary>
		/// Hands the two ID lists to the screen by reference before showing it, so the screen works
		/// on the caller's lists.
		/// </summary>
		public void ShowSendLivesScreen(string description, List<string> fbids, List<string> rids)
		{
			sendLivesScreen.Description.SetText(description);
			sendLivesScreen.FBids = fbids;
			sendLivesScreen.RequestIDS = rids;
			GROWManager.Instance.ShowLoader();
			ToggleSendLivesScreen (true);
		}

		void EventManager_OnLevel_NoMoreMoves ()
		{
			GROWManager.Instance.ShowLoader();
			noMoreMovesScreen.gameObject.SetActive(true);
		}

		public void ToggleLevelPreloader(bool active){
		}
		
		public void ToggleLevelSelect(bool active){
			mainContainer.SetActive(active);
		}
		
		/// <summary>
		/// Closing goes through the screen's Close(null) instead of deactivating it directly, so
		/// Close runs on every hide; each Toggle method below repeats this pattern.
		/// </summary>
		public void ToggleLevelStartScreen(bool active){
			if(!active){
				levelStartScreen.Close(null);
			} else {
				levelStartScreen.gameObject.SetActive(active);
			}
		}

		public void ToggleLevelEndScreen(bool active){
			if(!active){
				levelEndScreen.Close(null);
			} else {
				levelEndScreen.gameObject.SetActive(active);
			}
		}

		public void ToggleNoMoreMovesScreen(bool active){
			if(!active){
				noMoreMovesScreen.Close (null);
			} else {
				noMoreMovesScreen.gameObject.SetActive(active);
			}
		}

		public void ToggleDomainScreen(bool active){
			if(!active){
				domainStartScreen.Close(null);
			} else {
				domainStartScreen.gameObject.SetActive(active);
			}
		}

		public void ToggleRateScreen(bool active){
			if(!active){
				rateScreen.Close (null);
			} else {
				rateScreen.gameObject.SetActive(active);
			}
		}

		public void ToggleBuyPowercardScreen(bool active){
			if(!active){
				buyPowercardScreen.Close (null);
			} else {
				buyPowercardScreen.gameObject.SetActive(active);
			}
		}

		public void ToggleSettingsScreen(bool active){
			if(!active){
				settingsScreen.Close (null);
			} else {
				settingsScreen.gameObject.SetActive(active);
			}
		}

		public void ToggleFacebookScreen(bool active){
			if(!active){
				facebookScreen.Close (null);
			} else {
				facebookScreen.gameObject.SetActive(active);
			}
		}
	
		public void ToggleLivesScreen(bool active){
			if(!active){
				livesScreen.Close (null);
			} else {
				livesScreen.gameObject.SetActive(active);
			}
		}

		public void ToggleSendLivesScreen(bool active){
			if(!active){
				sendLivesScreen.Close (null);
			} else {
				sendLivesScreen.gameObject.SetActive(active);
			}
		}

		public void ToggleLevelStopScreen(bool active){
			if(!active){
				levelStopScreen.Close (null);
			} else {
				levelStopScreen.gameObject.SetActive(active);
			}
		}
			
		#endregion

		/// <summary>
		/// Unity's object-to-bool conversion skips screens that are unassigned or destroyed; only
		/// these four screens are rescaled.
		/// </summary>
		public void SetScreenScale(){
			if(domainStartScreen){
				domainStartScreen.SetScale ();
			}
			if(levelStartScreen){
				levelStartScreen.SetScale ();
			}
			if(levelEndScreen){
				levelEndScreen.SetScale ();
			}
			if(livesScreen){
				livesScreen.SetScale ();
			}
		}
	}
}
