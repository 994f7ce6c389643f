/*
 * Wraps the Facebook SDK for the game: setting it up and logging in, fetching the player's first
 * name and picture URL, inviting friends, asking for and sending lives as app requests, and
 * posting level or chapter shares to the feed. Most public actions first check the connection and
 * then start an asynchronous SDK call. Its callback logs the outcome, updates shared state such as
 * isLoggedIn, DescriptionText and the loader object, and shows a success or failure message. Login
 * listeners get LoggedIn only after GetProfile's reply arrives. A share that lacks publish_actions
 * calls itself again once the permission is granted.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Facebook.MiniJSON;
using System;
using UnityEngine.UI;

namespace Hexagon
{
		public class FacebookManager : BaseManager<FacebookManager>
		{

				/// <summary>
				/// Panel that holds the friend list. While it is active, Update keeps requesting
				/// the global loader. CloseCanvas or a finished life request hides it again.
				/// </summary>
				public GameObject fbCanvas;
				public ScrollList FBFriendScrollList;
				public Toggle SelectAllFBFriends;

				/// <summary>
				/// Item ID sent with every ask-for-life and send-life request.
				/// </summary>
				private string LifeItemId = "YOUR_LIFE_ITEM_ID";

				/// <summary>
				/// Loading overlay created by the two share methods. The request callbacks destroy
				/// it on each outcome they handle.
				/// </summary>
				private GameObject _FBLoader;

				/// <summary>
				/// Request IDs from the last SendLife call. After a successful send, each one is
				/// deleted through the Graph API, and DeleteCallback empties both lists on the
				/// first successful delete reply.
				/// </summary>
				private List<string> requestIDSList = new List<string> ();
				private List<string> facebookIDSList = new List<string> ();

				/// <summary>
				/// Mirrors FB.IsLoggedIn after setup and login replies, and is set to false on
				/// logout.
				/// </summary>
				public bool isLoggedIn {
						get;
						set;
				}

				public bool isLoggedInWithPublishActions {
						get;
						set;
				}

				/// <summary>
				/// Filled by DisplayUserName. It is empty when the reply has no first_name key.
				/// </summary>
				public string ProfileName {
						get;
						set;
				}

				public string ProfilePicURL {
						get;
						set;
				}

				/// <summary>
				/// Text of the last message shown. The share methods clear it before posting.
				/// </summary>
				public string DescriptionText {
						get;
						set;
				}

				/// <summary>
				/// Hooks the scroll list to FBFriendListItem.OnUpdate for its items. The select-all
				/// toggle listener here only plays a click sound and does not change any Checked
				/// flag.
				/// </summary>
				void Start ()
				{
						FBFriendScrollList.OnItemChanged = FBFriendListItem.OnUpdate;
						SelectAllFBFriends.onValueChanged.AddListener ((bool value) => {
								audioManager.PlaySFX (audioManager.ButtonClick);
								return;
						});
				}

				void Update ()
				{
						// The loader is requested every frame while the canvas is open, so it
						// stays up until CloseCanvas or a life callback hides both the canvas and
						// the loader.
						if (fbCanvas.gameObject.activeSelf) {
								GROWManager.Instance.ShowLoader ();
						}
				}

				/// <summary>
				/// Sets up the SDK once. On later calls it only refreshes isLoggedIn and does not
				/// fetch the profile again.
				/// </summary>
				public void InitFB ()
				{

						if (!FB.IsInitialized) {
								FB.Init (SetInit, OnUnityHide);
						} else {
								isLoggedIn = FB.IsLoggedIn;
						}
				}

				/// <summary>
				/// Setup callback. If a session was kept from an earlier login, the profile is
				/// fetched at once, and that later raises the LoggedIn event.
				/// </summary>
				public void SetInit ()
				{

						if (FB.IsLoggedIn) {
								
								Debug.Log ("u r logged in!");
								GetProfile ();
						} else {
								Debug.Log ("u r not logged in!");
						}
						isLoggedIn = FB.IsLoggedIn;
				}

				/// <summary>
				/// The SDK calls this when the app is hidden or shown. The game clock stops at
				/// timeScale 0 while the app is hidden and resumes at 1 when it is shown.
				/// </summary>
				private void OnUnityHide (bool isShown)
				{
						if (!isShown) {
								Time.timeScale = 0;
						} else {
								Time.timeScale = 1;
						}
				}

				/// <summary>
				/// Logs the link the app was opened with and looks for request_ids in its query
				/// string, but takes no further action on it.
				/// </summary>
				public void AppLinkCallback (IAppLinkResult result)
				{
						Debug.Log ("APPLINK: " + result.RawResult);
						if (!String.IsNullOrEmpty (result.Url)) {
								Debug.Log (result.Url);
								int first = new Uri (result.Url).Query.IndexOf ("request_ids");
								if (first != -1) {
								}
						}
				}

				/// <summary>
				/// Asks for profile and friend read permissions. The app link lookup starts at the
				/// same time and does not wait for the login reply.
				/// </summary>
				public void FBLogin ()
				{
						if (ConnectionUtil.InternetAvailable ()) {
								FB.LogInWithReadPermissions (new List<string> () { "public_profile", "user_friends" }, AuthCallBack);
								FB.GetAppLink (AppLinkCallback);
						} else {
								ScreenManager.Instance.ShowMessage ("No internet", "You're not connected to the internet. Check your connection and try again.", string.Empty);
						}
				}

				/// <summary>
				/// The given callback runs only if the current token holds publish_actions after
				/// the dialog. Otherwise the permission message is shown, and that includes the
				/// case where no callback was given.
				/// </summary>
				public void FBLoginWithPublishPerms (Action callbackAction = null)
				{
						if (ConnectionUtil.InternetAvailable ()) {
								FB.LogInWithPublishPermissions (new List<string> () { "publish_actions" }, (ILoginResult result) => {
										AuthCallBackPublishPerms (result);
										if (callbackAction != null && AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.Permissions.Contains ("publish_actions")) {
												callbackAction.Invoke ();
										} else {
												ScreenManager.Instance.ShowMessage ("Facebook", "We need publish permissions to share on your timeline.", string.Empty);
										}										
								});
						} else {
								ScreenManager.Instance.ShowMessage ("No internet", "You're not connected to the internet. Check your connection and try again.", string.Empty);
						}	
				}

				/// <summary>
				/// Clears the flag and raises LoggedOut at once, without waiting for any SDK reply.
				/// </summary>
				public void FBLogout ()
				{
						FB.LogOut ();
						isLoggedIn = false;
						eventManager.InvokeFacebookEvent (FacebookEventType.LoggedOut);
				}

				/// <summary>
				/// A reply with no error but no session only writes a log line. On success,
				/// isLoggedIn is set and GetProfile carries on the login path.
				/// </summary>
				public void AuthCallBack (IResult result)
				{
						if (result.Error != null) {
								Debug.Log (result.Error.ToString ());
						} else if (FB.IsLoggedIn) {
								isLoggedIn = true;
								GetProfile ();
								Debug.Log ("you are logged in!");
						} else {
								Debug.Log ("you are not logged in!");
						}
				}

				/// <summary>
				/// Only logs a cancel or an error. FBLoginWithPublishPerms reads the outcome that
				/// matters from the token.
				/// </summary>
				public void AuthCallBackPublishPerms (IResult result)
				{
						if (result.Cancelled) {
								Debug.Log ("cancelled!");
						} else if (!String.IsNullOrEmpty (result.Error)) {
								Debug.Log ("error!");
								Debug.Log (result.RawResult);
						} else {
								
						}
				}

				/// <summary>
				/// The request names only first_name, but DisplayUserName also reads the id key
				/// from the same reply.
				/// </summary>
				public void GetProfile ()
				{
						if (ConnectionUtil.InternetAvailable ()) {
								FB.API ("/me?fields=first_name", HttpMethod.GET, DisplayUserName);
						} else {
								ScreenManager.Instance.ShowMessage ("No internet", "You're not connected to the internet. Check your connection and try again.", string.Empty);
						}
				}

				void DisplayUserName (IResult result)
				{
						if (result.Error == null) {
								ProfileName = getDataValueForKey (result.ResultDictionary, "first_name");

								string id = getDataValueForKey (result.ResultDictionary, "id");

								if (!String.IsNullOrEmpty (id)) {
										ProfilePicURL = "https://graph.facebook.com/" + id + "/picture?width=200&height=200";
								} else {
										ProfilePicURL = string.Empty;
								}

								eventManager.InvokeFacebookEvent (FacebookEventType.LoggedIn);
						} else {
								Debug.Log (result.Error);
						}
				}

				/// <summary>
				/// Sends a plain invite with only the message set. All recipient and data arguments
				/// are null.
				/// </summary>
				public void RecommendGame ()
				{
						
						if (ConnectionUtil.InternetAvailable ()) {
								FB.AppRequest ("Come play this great game!", null, null, null, null, null, null, RecommendGameCallBack);
						} else {
								ScreenManager.Instance.ShowMessage ("No internet", "You're not connected to the internet. Check your connection and try again.", string.Empty);
						}
				}

				/// <summary>
				/// A reply with neither an error nor raw text falls through every branch and shows
				/// nothing.
				/// </summary>
				public void RecommendGameCallBack (IAppRequestResult result)
				{
						if (result.Cancelled) {
								Debug.Log ("recommend game cancelled!");
						} else if (!String.IsNullOrEmpty (result.Error)) {
								Debug.Log ("error on recommend game!");
								Debug.Log (result.RawResult);
								DescriptionText = "Something went wrong. Keep turning your own destiny and try again later.";
								ScreenManager.Instance.ShowMessage ("Whooops...", DescriptionText, "Prefabs/UI/FBFailed");
						} else if (!String.IsNullOrEmpty (result.RawResult)) {
								Debug.Log ("success on recommending!");
								Debug.Log (result.RawResult);
								DescriptionText = "Friend invites succesfully send. Let's see who your real friends are now!";
								ScreenManager.Instance.ShowMessage ("Congratulations", DescriptionText, "Prefabs/UI/FBSuccess");
								FB.LogAppEvent ("Recommend game");
						}
				}

				/// <summary>
				/// Opens the canvas and resets select-all before the request, so the panel is
				/// visible while the list loads. GetFriends fills it in.
				/// </summary>
				public void GetFacebookFriendList ()
				{
						if (ConnectionUtil.InternetAvailable ()) {
								fbCanvas.SetActive (true);
								SelectAllFBFriends.isOn = true;
								FB.API ("/me/friends?fields=name,id,picture", HttpMethod.GET, FacebookManager.Instance.GetFriends);
						} else {
								ScreenManager.Instance.ShowMessage ("No internet", "You're not connected to the internet. Check your connection and try again.", string.Empty);
						}
				}

				public void GetFriends (IResult result)
				{
						// Parses the raw reply by hand. A reply that is not JSON or has no data key
						// leaves the list empty instead of keeping stale friends.
						var dict = Json.Deserialize (result.RawResult) as Dictionary<string, object>;
						List<object> data;
						if (dict != null && dict.TryGetValue ("data", out object raw) && (data = raw as List<object>) != null) {
								List<FBFriend> fbFriends = new List<FBFriend> ();
								data.ForEach (item => {
										// Each entry must be a JSON object. If one is not, the
										// cast throws before the assignment below, and the list
										// keeps its old items.
										var itemDict = (Dictionary<string, object>)item;

										// Checked defaults to true, so every friend is selected
										// until the player unticks one.
										FBFriend fbFriend = new FBFriend () {
												ID = getDataValueForKey (itemDict, "id"),
												Name = getDataValueForKey (itemDict, "name")
										};

										fbFriends.Add (fbFriend);
								});
								FBFriendScrollList.Items = fbFriends;
						} else {
								FBFriendScrollList.Items = new List<FBFriend> ();
						}
				}

				/// <summary>
				/// Returns an empty string for a missing key. A present value that is not a string
				/// makes the cast throw InvalidCastException.
				/// </summary>
				string getDataValueForKey (IDictionary<string, object> dict, string key)
				{
						object value;
						if (dict.TryGetValue (key, out value)) {
								return (string)value;
						}
						return string.Empty;
				}

				/// <summary>
				/// Collects the IDs of the checked friends and sends them one ask-for request for
				/// LifeItemId. With three friends and the second one unticked, two IDs are sent.
				/// </summary>
				public void AskForLife ()
				{
						if (ConnectionUtil.InternetAvailable ()) {

								List<string> ids = new List<string> ();

								for (int i = 0; i < FBFriendScrollList.Items.Count; i++) {
										FBFriend fb = (FBFriend)FBFriendScrollList.Items [i];
										if (fb.Checked) {
												ids.Add (fb.ID);
												Debug.Log ("Added: " + fb.ID);
										}
								}
								Debug.Log (ids.Count);
								FB.AppRequest ("Help me turning my destiny.", OGActionType.ASKFOR, LifeItemId, ids, null, "Ask for a life", AskForLifeCallback);

						} else {
								ScreenManager.Instance.ShowMessage ("No internet", "You're not connected to the internet. Check your connection and try again.", string.Empty);
						}
				}

				/// <summary>
				/// A cancel only removes the loader object and leaves the friend canvas open. An
				/// error or a success closes both the canvas and the global loader before showing
				/// the message.
				/// </summary>
				public void AskForLifeCallback (IAppRequestResult result)
				{
						if (result.Cancelled) {
								Debug.Log ("ask for life cancelled!");
								Destroy (_FBLoader);
						} else if (!String.IsNullOrEmpty (result.Error)) {
								Debug.Log ("error on ask for life!");
								Destroy (_FBLoader);
								Debug.Log (result.RawResult);
								FacebookManager.Instance.fbCanvas.SetActive (false);
								GROWManager.Instance.HideLoader ();
								DescriptionText = "Something went wrong. Keep turning your own destiny and try again later.";
								ScreenManager.Instance.ShowMessage ("Whooops...", DescriptionText, "Prefabs/UI/FBFailed");
						} else if (!String.IsNullOrEmpty (result.RawResult)) {
								Debug.Log ("success on asking!");
								Debug.Log (result.RawResult);
								Destroy (_FBLoader);
								FacebookManager.Instance.fbCanvas.SetActive (false);
								GROWManager.Instance.HideLoader ();
								DescriptionText = "Request for lives succesfully send. Let's see who your real friends are now!";
								ScreenManager.Instance.ShowMessage ("Congratulations", DescriptionText, "Prefabs/UI/FBSuccess");
								FB.LogAppEvent ("Ask for life");
						}
				}

				public void SendLife (List<string> FBids, List<string> requestIDS)
				{
						if (ConnectionUtil.InternetAvailable ()) {
								// Both lists are stored by reference, so DeleteCallback later
								// clears the caller's own lists.
								requestIDSList = requestIDS;
								facebookIDSList = FBids;
								FB.AppRequest ("I am offering my help by sending you an exta life!", OGActionType.SEND, LifeItemId, FBids, null, "Send a life", SendLifeCallback);
						} else {
								ScreenManager.Instance.ShowMessage ("No internet", "You're not connected to the internet. Check your connection and try again.", string.Empty);
						}
				}

				/// <summary>
				/// Only a successful send deletes the stored requests. On a cancel or an error they
				/// stay in requestIDSList.
				/// </summary>
				public void SendLifeCallback (IAppRequestResult result)
				{
						if (result.Cancelled) {
								Debug.Log ("send a life cancelled!");
								Destroy (_FBLoader);
						} else if (!String.IsNullOrEmpty (result.Error)) {
								Debug.Log ("error on sending a life!");
								Destroy (_FBLoader);
								Debug.Log (result.RawResult);
								FacebookManager.Instance.fbCanvas.SetActive (false);
								GROWManager.Instance.HideLoader ();
								DescriptionText = "Something went wrong. Keep turning your own destiny and try again later.";
								ScreenManager.Instance.ShowMessage ("Whooops...", DescriptionText, "Prefabs/UI/FBFailed");
						} else if (!String.IsNullOrEmpty (result.RawResult)) {
								Debug.Log ("success on sending!");
								Debug.Log (result.RawResult);
								Destroy (_FBLoader);
								FacebookManager.Instance.fbCanvas.SetActive (false);
								GROWManager.Instance.HideLoader ();
								DescriptionText = "Thanks for helping a friend, fortune will come to you!";
								ScreenManager.Instance.ShowMessage ("Congratulations", DescriptionText, "Prefabs/UI/FBSuccess");

								// Makes one DELETE call per request ID, and DeleteCallback answers
								// each of them.
								for (int i = 0; i < requestIDSList.Count; i++) {
										Debug.Log ("Delete: " + requestIDSList [i]);
										FB.API ("/" + requestIDSList [i], HttpMethod.DELETE, DeleteCallback);
								}

								FB.LogAppEvent ("Send a life");
						}
				}

				/// <summary>
				/// The first successful reply clears both lists, while the deletes already started
				/// still run. An error reply leaves the lists as they are.
				/// </summary>
				public void DeleteCallback (IResult result)
				{
						if (!string.IsNullOrEmpty (result.Error)) {
								Debug.Log ("Error: " + result.Error);
						} else if (!string.IsNullOrEmpty (result.RawResult)) {
								Debug.Log ("success on deleting request!");
								Debug.Log (result.RawResult);
								requestIDSList.Clear ();
								facebookIDSList.Clear ();
						}
				}

				/// <summary>
				/// If the player is logged out or lacks publish_actions, it logs in with that
				/// permission and calls itself again from the callback. That callback runs only
				/// once the permission is present, so the retry goes straight to posting. Because
				/// !FB.IsLoggedIn is tested first, the token is read only when the player is logged
				/// in.
				/// </summary>
				public void ShareCompletedLevel (string lvl, int score, string chptr)
				{
						if (ConnectionUtil.InternetAvailable ()) {
								if (!FB.IsLoggedIn || !AccessToken.CurrentAccessToken.Permissions.Contains ("publish_actions")) {
										FBLoginWithPublishPerms (delegate {
												ShareCompletedLevel (lvl, score, chptr);
										});
								} else {
										DescriptionText = string.Empty;
										// Posts a link that carries the level, score and chapter
										// as query values. The loader is created after the call
										// starts, and ShareFacebookLevelCallback removes it.
										FB.API ("/me/feed", HttpMethod.POST, ShareFacebookLevelCallback, new Dictionary<string, string>() { { "link", "http://www.puzzle-share.example/app?level=" + lvl + "&score=" + score + "&levelinchapter=" + chptr }
										});
										_FBLoader = Instantiate (Resources.Load ("Prefabs/UI/FBLoader")) as GameObject;
								}
						} else {
								ScreenManager.Instance.ShowMessage ("No internet", "You're not connected to the internet. Check your connection and try again.", string.Empty);
						}
				}

				private void ShareFacebookLevelCallback (IGraphResult result)
				{
						if (result.Cancelled) {
								Debug.Log ("share cancelled!");
								Destroy (_FBLoader);
						} else if (!String.IsNullOrEmpty (result.Error)) {
								Debug.Log ("error on share!");
								Destroy (_FBLoader);
								DescriptionText = "Something went wrong. Keep turning your own destiny and try again later.";
								ScreenManager.Instance.ShowMessage ("Wooops...", DescriptionText, "Prefabs/UI/FBFailed");
						} else if (!String.IsNullOrEmpty (result.RawResult)) {
								Debug.Log ("success on share!");
								Debug.Log (result.RawResult);
								Destroy (_FBLoader);
								DescriptionText = "Your fortune has been succesfully shared!";
								ScreenManager.Instance.ShowMessage ("Congratulations", DescriptionText, "Prefabs/UI/FBSuccess");
								FB.LogAppEvent ("Share completed level");
						}
				}

				/// <summary>
				/// Follows the same login-then-retry path as ShareCompletedLevel. It posts a
				/// message naming domaintitle along with a chapter link.
				/// </summary>
				public void ShareUnlockedChapter (string chapter, string domaintitle)
				{
						if (ConnectionUtil.InternetAvailable ()) {
								if (!FB.IsLoggedIn || !AccessToken.CurrentAccessToken.Permissions.Contains ("publish_actions")) {
										FBLoginWithPublishPerms (delegate {
												ShareUnlockedChapter (chapter, domaintitle);
										});
								} else {
										DescriptionText = string.Empty;
										FB.API ("/me/feed", HttpMethod.POST, ShareFacebookChapterCallback, new Dictionary<string, string>() { { "message", "I've unlocked " + domaintitle + " chapter!" }, { "link", "http://www.puzzle-share.example/app?chapter=" + chapter }
										});
										_FBLoader = Instantiate (Resources.Load ("Prefabs/UI/FBLoader")) as GameObject;
								}
						} else {
								ScreenManager.Instance.ShowMessage ("No internet", "You're not connected to the internet. Check your connection and try again.", string.Empty);
						}
				}

				private void ShareFacebookChapterCallback (IGraphResult result)
				{
						if (result.Cancelled) {
								Debug.Log ("share cancelled!");
								Destroy (_FBLoader);
						} else if (!String.IsNullOrEmpty (result.Error)) {
								Debug.Log ("error on share!");
								Destroy (_FBLoader);
								Debug.Log (result.Error);
								Debug.Log (result.RawResult);
								DescriptionText = "Something went wrong. Keep turning your own destiny and try again later.";
								ScreenManager.Instance.ShowMessage ("Wooops...", DescriptionText, "Prefabs/UI/FBFailed");
						} else if (!String.IsNullOrEmpty (result.RawResult)) {
								Debug.Log ("success on share!");
								Debug.Log (result.RawResult);
								Destroy (_FBLoader);
								DescriptionText = "This chapter has been succesfully shared!";
								ScreenManager.Instance.ShowMessage ("Congratulations", DescriptionText, "Prefabs/UI/FBSuccess");
								// The pack is given only while this PlayerPrefs key is missing.
								// The key is written on every successful share, so only the first
								// success grants 10_coin_pack.
								if (!PlayerPrefs.HasKey ("Give10FreeGemsForSharingDomain")) {
										Soomla.Store.StoreInventory.GiveItem ("10_coin_pack", 1);
										audioManager.PlaySFX (audioManager.ItemBought);
								}
								PlayerPrefs.SetInt ("Give10FreeGemsForSharingDomain", 1);
								FB.LogAppEvent ("Share unlocked chapter");
						}
				}

				/// <summary>
				/// Hides the friend panel and the loader. Once the canvas is inactive, Update stops
				/// showing the loader again.
				/// </summary>
				public void CloseCanvas ()
				{
						fbCanvas.SetActive (false);
						GROWManager.Instance.HideLoader ();
						audioManager.PlaySFX (audioManager.ButtonClick);
				}

		}
}
