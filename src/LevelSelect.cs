/*
 * Builds the scrollable level map. In play mode it spawns a button for each chapter and level at
 * their configured positions, draws one Vectrosity line through them in list order, and scrolls
 * the map horizontally from EasyTouch swipes with a decaying fling. UpdateGuide picks the next
 * chapter or level to open, places a guide prefab there with a speech balloon and slides the map
 * to it. On enabling, it rebuilds the line, handles the zero-lives case and fetches Facebook app
 * requests, whose reply grants lives or opens the send-lives screen. Update applies the fling,
 * redraws the line each frame and switches scrolling on or off from the overlay state.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;
using HedgehogTeam.EasyTouch;

namespace Hexagon {
	public class LevelSelect : BaseMonoBehaviour {

		private Chapters _chapters;
		private VectorLine _line;
		private GameObject _guide;
		private GameObject _targetGuide;
		
		private bool _isAnimating;
		private bool _isLevel;
		private bool _scrollEnabled;
		private bool _isScrolling;
		/// <summary>
		/// Horizontal fling speed in local units per frame. Swipes set it, each Update decays it by
		/// Easing, and it is zeroed once it falls within ±0.001 or the map reaches a bound.
		/// </summary>
		private float _easingSpeedX;
		private Vector3 _previousPosition = Vector3.zero;
		/// <summary>
		/// Despite the names, MinX is the upper bound of the map's local x and MaxX the lower
		/// bound; Update clamps the fling to this range.
		/// </summary>
		private float MinX = 2.679493f;
		private float MaxX = -115f;
		/// <summary>
		/// Per-frame fling decay factor: a speed of 0.5 becomes 0.475 on the next frame.
		/// </summary>
		private float Easing = 0.95f;
		/// <summary>
		/// Orthographic camera size applied on each enable.
		/// </summary>
		private float MinZoom = 6;
		private GameObject _overlay;

		Dictionary<string, object> requestItem;
		Dictionary<string, object> fromItem;
		string requestID;
		string user_id;
		string user_name;
		string action_type;
		
		public Dictionary<GameObject, List<GameObject>> ChaptersNew = new Dictionary<GameObject, List<GameObject>>();
		/// <summary>
		/// Finger that owns the current swipe, or -1 when none; only that finger's swipe events
		/// move or release the map.
		/// </summary>
		private int _fingerIndex = -1;
		/// <summary>
		/// Sender ids and request ids gathered by ReadAllRequestsCallback; both are cleared at the
		/// start of each non-empty reply.
		/// </summary>
		public List<string> Fids = new List<string>();
		public List<string> Rids = new List<string>();
		
		public Chapters Chapters {
			get { return (this._chapters); }
		}

		public bool isAnimating {
			get { return (this._isAnimating); }
		}

		public override void Awake() {
			base.Awake();

			// Loaded on every Awake, including in edit mode; everything after this runs only in
			// play mode.
			this._chapters = Resources.Load<Chapters>("Chapters");

			if(Application.isPlaying) {
				// The line is drawn relative to this transform so it follows the map as it
				// scrolls; its points are filled in CreateLevelLine.
				this._line = new VectorLine("LevelSelectLine", new List<Vector2>(), 0.1f, LineType.Continuous, Joins.Weld);
				this._line.drawTransform = transform;
				CreateLevelLine();

				_chapters.ChapterList.ForEach(delegate (ChapterConfig chapter) {
					// Buttons become children of the map so they scroll with it; the configured
					// positions are in the map's local space and are converted to world space
					// here.
					GameObject chapterButton = Instantiate(chapter.ChapterButtonGuide);
					chapterButton.transform.parent = this.transform;
					chapterButton.transform.position = this.transform.TransformPoint(chapter.levelSelectPosition);
					chapterButton.GetComponent<ChapterButton>().SetChapterConfig(chapter);

					chapter.LevelList.ForEach(delegate (LevelConfig lvl) {
						GameObject levelButton = Instantiate(Resources.Load<GameObject>("Prefabs/LevelSelect/LevelSelect_LevelButton"));
						levelButton.transform.parent = this.transform;
						levelButton.transform.position = this.transform.TransformPoint(lvl.levelSelectPosition);
						levelButton.GetComponent<LevelButton>().SetLevelConfig(lvl);
					});
				});

				// These handlers act only while _scrollEnabled is set; Start clears it and Update
				// switches it each frame.
				EasyTouch.On_TouchStart += EasyTouch_On_TouchStart;
				EasyTouch.On_SwipeStart	+= EasyTouch_On_SwipeStart;
				EasyTouch.On_Swipe += EasyTouch_On_Swipe;
				EasyTouch.On_SwipeEnd += EasyTouch_On_SwipeEnd;
			}
		}

		private void EasyTouch_On_TouchStart(Gesture gesture) {
			// A new touch stops the fling at once, unless another finger is swiping.
			if (!this._scrollEnabled || (this._fingerIndex != -1 && this._fingerIndex != gesture.fingerIndex)) return;
			this._easingSpeedX = 0;
		}
		
		private void EasyTouch_On_SwipeStart(Gesture gesture) {
			// Only the first swiping finger takes control; a second finger's swipe is ignored
			// until the first one ends.
			if(!this._scrollEnabled || this._fingerIndex != -1) return;
			this._fingerIndex = gesture.fingerIndex;
			this._isScrolling = true;
		}
		
		private void EasyTouch_On_Swipe(Gesture gesture) {
			if(!this._scrollEnabled || this._fingerIndex != gesture.fingerIndex) return;
			
			// Speed follows the latest swipe vector: a swipe x of 50 gives 0.5 units per frame,
			// which Update then decays.
			this._easingSpeedX = gesture.swipeVector.x / 100;
		}
		
		private void EasyTouch_On_SwipeEnd(Gesture gesture) {
			if(!this._scrollEnabled || this._fingerIndex != gesture.fingerIndex) return;
			// Releasing ownership does not zero the speed, so the map keeps coasting after the
			// finger lifts.
			this._fingerIndex = -1;
			this._isScrolling = false;
		}
		
		public override void Start() {
			base.Start();

			// Scrolling starts off; Update turns it on once the overlay and position conditions
			// allow.
			DisableScroll();
		}

		public void EnableScroll() {
			this._scrollEnabled = true;
		}

		public void DisableScroll() {
			this._scrollEnabled = false;
		}

		private void CreateLevelLine() {
			if(Application.isPlaying) {
				// The map is moved to the origin while the points are computed, so
				// InverseTransformPoint ignores the current scroll offset, and it is moved back
				// afterwards.
				Vector3 beforeBackup = transform.position;
				transform.position = Vector3.zero;

				this._line.points2.Clear();
				// Points run chapter position first, then each of that chapter's levels, chapter
				// after chapter, forming one continuous path.
				this._chapters.ChapterList.ForEach(delegate (ChapterConfig chapter) {
					this._line.points2.Add(transform.InverseTransformPoint(chapter.levelSelectPosition));
					chapter.LevelList.ForEach(delegate (LevelConfig lvl) {
						this._line.points2.Add(transform.InverseTransformPoint(lvl.levelSelectPosition));
					});
				});

				this._line.SetColor(ColorUtil.HexToColor("2D3325"));
				this._line.Draw();

				transform.position = beforeBackup;
			}
		}

		/// <summary>
		/// Chooses the guide's target, then moves the guide and the map there. Each chapter becomes
		/// the default target while none is set. Inside it, an available, uncompleted level whose
		/// previous level is missing or completed overrides that default, and a completed last
		/// level clears the target so the next chapter takes over. Later matches replace earlier
		/// ones. For example, if chapter one is fully completed and chapter two's first level
		/// qualifies while nothing later does, the guide lands on that level. If no target remains
		/// at the end, it falls back to the first chapter.
		/// </summary>
		public void UpdateGuide() {
			if(Application.isPlaying) {
				GameObject targetGuide = null;
				Vector3 guidePosition = Vector3.zero;
				ChapterConfig chapterToOpen = null;
				LevelConfig levelToOpen = null;

				this._chapters.ChapterList.ForEach(delegate(ChapterConfig chapter) {
					if(targetGuide == null) {
						chapterToOpen = chapter;
						targetGuide = chapter.ChapterGuide;
						guidePosition = chapter.levelSelectPosition;
						_isLevel = false;
					}

					chapter.LevelList.ForEach(delegate (LevelConfig lvl) {
						if(lvl.isAvailable && !lvl.isCompleted) {
							if((lvl.previousLevel != null && lvl.previousLevel.isCompleted) || lvl.previousLevel == null) {
								levelToOpen = lvl;
								targetGuide = chapter.ChapterGuide;
								guidePosition = lvl.levelSelectPosition;
								_isLevel = true;
							}
						}

						if(lvl.isLastLevelInChapter && lvl.isCompleted) {
							if(targetGuide != null) {
								targetGuide = null;
							}
						}
					});
				});

				if(targetGuide == null) {
					ChapterConfig chapter = this._chapters.ChapterList[0];
					chapterToOpen = this._chapters.ChapterList[0];
					targetGuide = chapter.ChapterGuide;
					guidePosition = chapter.levelSelectPosition;
					_isLevel = false;
				}

				bool guideHasChanged = true;
				// A new guide is instantiated only when the target prefab changes; otherwise the
				// existing instance is reused and moved.
				if(targetGuide != _targetGuide) {
					if(_guide != null) {
						Destroy(_guide);
						_guide = null;
					}
					
					_targetGuide = targetGuide;
					_guide = Instantiate(targetGuide);
					_guide.transform.SetParent(transform);
					_guide.transform.localScale = Vector3.one / 3;
					_guide.AddComponent<GuideOpenLevelButton>();

					// Despite its name, guideHasChanged ends false when a fresh guide was just
					// created. That guide is placed at once, while a reused guide is tweened to
					// the new spot.
					guideHasChanged = false;
				}

				// The guide sits 1.4 units above its target at a fixed z of -5.
				Vector3 moveToPos = guidePosition + new Vector3(0, 1.4f, 0);
				moveToPos.z = -5;

				// Nothing moves, speaks or is reassigned when the guide is already at the spot.
				if(_guide != null && _guide.transform.localPosition != moveToPos) {
					_isAnimating = true;

					if(guideHasChanged) {
						// The balloon is hidden during the 1-second move, which starts after 0.5
						// seconds; the guide speaks and _isAnimating clears only when the tween
						// completes.
						_guide.GetComponent<Guide>().SpeechBalloonLeft.SetActive(false);
						LeanTween.moveLocal(_guide, moveToPos, 1f).setDelay(0.5f).setEase(LeanTweenType.easeInOutBack).setOnComplete(delegate() {
							_isAnimating = false;
							if(_isLevel) {
								GuideSpeechBalloon("Can you play this level, starchild?");
							} else {
								GuideSpeechBalloon("Open this chapter first, starchild");
							}
						});
                    }
                    else {
						_guide.transform.localPosition = moveToPos;
						if(_isLevel) {
							GuideSpeechBalloon("Can you play this level, starchild?");
						} else {
							GuideSpeechBalloon("Open this chapter first, starchild");
						}
					}

					// The guide's button gets exactly one of a level or a chapter to open,
					// matching the chosen target.
					if(_isLevel) {
						_guide.GetComponent<GuideOpenLevelButton>().LevelToOpen = levelToOpen;
						_guide.GetComponent<GuideOpenLevelButton>().ChapterToOpen = null;
					} else {
						_guide.GetComponent<GuideOpenLevelButton>().LevelToOpen = null;
						_guide.GetComponent<GuideOpenLevelButton>().ChapterToOpen = chapterToOpen;
					}
				}

				// Slides the map so the target sits at a fixed spot: a target x of 30 moves the
				// map to local x -10 over 0.25 seconds. The line is redrawn on every tween step
				// and on completion so it follows the map.
				LeanTween.moveLocalX(gameObject, -(moveToPos.x-20), 0.25f).setOnUpdate(delegate(float amount) {
					this._line.Draw();
				}).setEase(LeanTweenType.easeOutCubic).setOnComplete(delegate() {
					this._line.Draw();
				});
				this._line.Draw();
			}
		}

		public void GuideSpeechBalloon(string text) {
			// The balloon's scale is reset to zero before SpeakLeft receives Vector3.one as its
			// scale.
			_guide.GetComponent<Guide>().SpeechBalloonLeft.transform.localScale = Vector3.zero;
			_guide.GetComponent<Guide>().SpeakLeft(text, Vector3.one);
		}

		private void OnEnable() {
			if(Application.isPlaying) {
				// Rebuilds the path that OnDisable cleared.
				CreateLevelLine();
				Camera.main.orthographicSize = MinZoom;

				// With no lives left, the lives screen is closed. A logged-in player's friend list
				// is fetched; otherwise the Facebook screen is shown instead.
				if (LifeManager.Instance.currentLives == 0)
				{
					if (Facebook.Unity.FB.IsLoggedIn)
					{
						FacebookManager.Instance.GetFacebookFriendList();
						screenManager.ToggleLivesScreen(false);
					}
					else
					{
						Debug.Log("Not connected with Facebook");
						screenManager.ToggleLivesScreen(false);
						screenManager.ToggleFacebookScreen(true);
					}
				}
				
				// Runs on every enable, whatever the lives count.
				CheckForFacebookRequests();
			}
		}

		void CheckForFacebookRequests()
		{
			// Skipped only when both the lives screen and the Facebook screen are active and
			// enabled. Requests are fetched only for a logged-in player, and the reply arrives in
			// ReadAllRequestsCallback.
			if (!screenManager.livesScreen.isActiveAndEnabled || !screenManager.facebookScreen.isActiveAndEnabled)
			{
				if (Facebook.Unity.FB.IsLoggedIn)
				{
					Facebook.Unity.FB.API("/me/apprequests?fields=id,from,object,action_type", Facebook.Unity.HttpMethod.GET, ReadAllRequestsCallback);
				}
			}
		}

		private void OnDisable() {
			if(Application.isPlaying) {
				try {
					// Emptying the points and redrawing removes the path from the screen while the
					// map is disabled; any exception is logged by its message and swallowed.
					this._line.points2.Clear();
					this._line.Draw();
				} catch (System.Exception e) {
					Debug.Log(e.Message);
				}
			}
		}

        public override void Update() {
			if(Application.isPlaying) {
				base.Update();

				// Fling step: move by the speed, then decay it. For example, 0.5 moves the map 0.5
				// units and leaves 0.475 for the next frame.
				if(_easingSpeedX > 0.001f || _easingSpeedX < -0.001f) {
					transform.localPosition = new Vector3(transform.localPosition.x + _easingSpeedX, transform.localPosition.y, transform.localPosition.z);
					_easingSpeedX = _easingSpeedX * Easing;

					// Hitting either bound snaps the map to it and stops the fling at once.
					if(transform.localPosition.x > MinX) {
						transform.localPosition = new Vector3(MinX, transform.localPosition.y, transform.localPosition.z);
						_easingSpeedX = 0;
					}

					if(transform.localPosition.x < MaxX) {
						transform.localPosition = new Vector3(MaxX, transform.localPosition.y, transform.localPosition.z);
						_easingSpeedX = 0;
					}
				} else {
					_easingSpeedX = 0;
				}

				// Redrawn every frame so the line tracks the map's transform.
				_line.Draw();

				// Looks the overlay up by name every frame and expects it to exist. Unity's
				// implicit bool makes the check true when the overlay has a BoxCollider2D;
				// scrolling is then off, as it also is when the map sits exactly at x 0.
				_overlay = GameObject.Find("BlackOverlay");
				BoxCollider2D OverlayCollider = _overlay.GetComponent<BoxCollider2D>();
				if(OverlayCollider == true || transform.localPosition.x == 0) {
					DisableScroll();
				} else {
					EnableScroll();
				}
			}
        }

		/// <summary>
		/// Each request id and sender id of this reply is collected in Rids and Fids, cleared first.
		/// An "askfor" request opens the send-lives screen. Any other action type shows the gift
		/// message, deletes every collected request and grants one life. This happens once per such
		/// request in the batch.
		/// </summary>
		private void ReadAllRequestsCallback(Facebook.Unity.IResult result)
		{
			if (result.Error == null)
			{
				Debug.Log(result.RawResult);

				Dictionary<string, object> response = new Dictionary<string, object>();

				List<object> requests = new List<object>();
				
				// An empty reply leaves Rids and Fids as they were.
				if (!string.IsNullOrEmpty(result.RawResult))
				{
					Rids.Clear();
					Fids.Clear();
					response = Facebook.MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;

					// The reply's data array holds one dictionary per pending request.
					requests = response["data"] as List<object>;

					if (requests != null && requests.Count > 0)
					{
						foreach (object data in requests)
						{
							requestItem = data as Dictionary<string, object>;

							string id = getDataValueForKey(requestItem, "id");
							if (!string.IsNullOrEmpty(id))
							{
								Rids.Add(id);
								Debug.Log("RequestID: " + id);
							}
							else
							{
								id = string.Empty;
							}

							// A missing or non-dictionary from entry becomes an empty dictionary,
							// so the sender id and name come out empty.
							fromItem = (requestItem.TryGetValue("from", out object from) ? from as Dictionary<string, object> : null) ?? new Dictionary<string, object>();

							string from_id = getDataValueForKey(fromItem, "id");
							if (!string.IsNullOrEmpty(from_id))
							{
								Fids.Add(from_id);
								Debug.Log("UserID: " + from_id);
							}
							else
							{
								from_id = string.Empty;
							}

							string from_name = getDataValueForKey(fromItem, "name");
							if (!string.IsNullOrEmpty(from_name))
							{
								Debug.Log("Username: " + from_name);
							}
							else
							{
								from_name = string.Empty;
							}

							string action_type = getDataValueForKey(requestItem, "action_type");
							if (!string.IsNullOrEmpty(action_type))
							{
								Debug.Log("ActionType: " + action_type);

								if(action_type == "askfor")
								{
									// The count covers every request in the batch, whatever its
									// type: with 3 requests, the text names this sender and 2
									// others.
									if(requests.Count > 1) {
										MonoSingleton<ScreenManager>.Instance.ShowSendLivesScreen(from_name + " and " + (requests.Count - 1).ToString() + " other friend(s) are lost! Help these wanderers by sending a life.", Fids, Rids);
									} else {
										MonoSingleton<ScreenManager>.Instance.ShowSendLivesScreen(from_name + " is lost! Help this wanderer by sending a life.", Fids, Rids);
									}
								}
								else
								{
									if(requests.Count > 1) {
										MonoSingleton<ScreenManager>.Instance.ShowMessage("A little help from friends!", from_name + " and " + (requests.Count - 1).ToString() + " other friend(s) are offering help by sending an exta life!"	 , "Prefabs/UI/GetExtraLife");
									} else {
										MonoSingleton<ScreenManager>.Instance.ShowMessage("A little help from a friend!", from_name + " is offering help by sending an exta life!", "Prefabs/UI/GetExtraLife");
									}

									audioManager.PlaySFX(audioManager.FreeGem);

									// Deletion uses the ids collected so far, up to and including
									// this request; each reply goes to FacebookManager's
									// DeleteCallback.
									for (int i = 0; i < Rids.Count; i++)
									{
										Facebook.Unity.FB.API("/" + Rids[i], Facebook.Unity.HttpMethod.DELETE, FacebookManager.Instance.DeleteCallback);
									}
									
									LifeManager.Instance.GiveExtraLife();
								}
							}
							else
							{
								action_type = string.Empty;
							}
						}
					}
				}
			}
			else if(string.IsNullOrEmpty(result.RawResult))
			{
				// Reached only when the call reported an error and RawResult is null or empty.
				Debug.Log("Geen requests");
			}
		}

		/// <summary>
		/// Returns the value cast to string. A missing key gives an empty string, a null value
		/// gives null, and a non-string value throws InvalidCastException; callers test the result
		/// with IsNullOrEmpty.
		/// </summary>
		string getDataValueForKey(IDictionary<string, object> dict, string key)
		{
			object objectOfInterest;
			if (dict.TryGetValue(key, out objectOfInterest))
			{
				return (string)objectOfInterest;
			}
			return string.Empty;
		}
	}
}
