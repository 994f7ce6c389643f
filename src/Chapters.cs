/*
 * Describes the chapter and level progression loaded from the "Chapters" Resources asset. Chapters
 * holds the ordered ChapterConfig list, and each chapter has its own ordered LevelConfig list.
 * Levels find their chapter by ChapterIndex, and chapters find their neighbours by position in the
 * list, so next and previous level lookups cross chapter boundaries. Unlocking combines the Soomla
 * item balance named after the chapter with the completed flags in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Hexagon {
	public class Chapters : BaseScriptableObject {
			
		public List<ChapterConfig> ChapterList = new List<ChapterConfig>();
	}
	
	[System.Serializable]
	public class ChapterConfig : ISerializationCallbackReceiver {
			
		#region Private variable/properties
		
		private bool _initialized = false;
		
		#endregion
		
		#region Public variable/properties
		
		public string Name = string.Empty;
		public string DomainTitle = "Chapter Title";
		public string IntroTitle = "Chapter Description Title";
		public string IntroDescription = "Chapter Description";
		public GameObject ChapterCard;
		public GameObject ChapterGuide;
		public GameObject ChapterSadGuide;
		public GameObject ChapterButtonGuide;
		public Sprite tileChapterCard;
		public Sprite ChapterIcon;
		public Sprite ChapterImage;
		public Sprite ChapterLandscapeLeft;
		public Sprite ChapterLandscapeRight;
		public Sprite PowerCard;
		public Color32 ChapterColor;
		public Color32 ChapterGradientColor;
		public Color32 glowColor;
		public Sprite EmblemLayer1;
		public Sprite EmblemLayer2;
		public GameObject EmblemGuide;
		public GameObject Guide;
		public bool isFree;
		public bool isOpened;
		public Vector3 levelSelectPosition = Vector3.zero;
		
		public List<LevelConfig> LevelList = new List<LevelConfig>();

		private Chapters _chapters;
		public AudioClip chapterAudio;
		#endregion
		
		#region Helpers
		
		public bool isInitialized{
			get{
				return _initialized;
			}
		}
		
		/// <summary>
		/// Loaded on first access from a Resources asset named "Chapters" and then cached; both
		/// config classes resolve their lists through it.
		/// </summary>
		public Chapters chapters{
			get{
				if(_chapters == null){
					_chapters = Resources.Load<Chapters> ("Chapters");
				}
				return _chapters;
			}
		}
		
		#endregion
		
		#region ChapterConfig
		/// <summary>
		/// Runs on Unity's serialization thread, so it touches no singleton or store; isAvailable reads
		/// the store's balance when asked.
		/// </summary>
		public void OnAfterDeserialize()
		{
			_initialized = true;
		}
		
		public void OnBeforeSerialize()
		{
			
		}
		
		/// <summary>
		/// Finds this chapter by reference with IndexOf, since ChapterConfig does not override
		/// Equals; returns null for the last chapter.
		/// </summary>
		public ChapterConfig NextChapter{
			get{
				int idx = chapters.ChapterList.IndexOf (this);
				if (idx < chapters.ChapterList.Count - 1){
					return chapters.ChapterList [idx + 1];
				}
				return null;
			}
		}
		
		public ChapterConfig PrevChapter{
			get{
				int idx = chapters.ChapterList.IndexOf (this);
				if (idx > 0){
					return chapters.ChapterList [idx - 1];
				}
				return null;
			}
		}
		
		public bool HasLevels {
			get{
				return LevelList.Count > 0;
			}
		}
		
		/// <summary>
		/// False until GROWManager reports the store initialized; after that, true only when the
		/// balance of the store item whose ID equals Name is above zero.
		/// </summary>
		public bool isAvailable{
			get{
				if (GROWManager.Instance.storeInitialized){ 
					return Soomla.Store.StoreInventory.GetItemBalance (Name) > 0;
				}
				return false;
			}
		}
		
		/// <summary>
		/// Opens only when the first level has no predecessor or its predecessor is completed, e.g.
		/// chapter two once chapter one's last level is done; the domain screen gets this chapter
		/// before it is shown.
		/// </summary>
		public void Open()
		{
			if (LevelList.Count > 0){
				if ((LevelList [0].previousLevel != null && LevelList[0].previousLevel.isCompleted) || LevelList[0].previousLevel == null){
					GROWManager.Instance.ShowLoader ();
					ScreenManager.Instance.domainStartScreen.SetDomain (this);
					ScreenManager.Instance.ToggleDomainScreen (true);
				}
			}
		}
		
		/// <summary>
		/// At the last level it moves on to NextChapter's first level. It returns null after the
		/// last chapter or when the next chapter has no levels, and logs when lvl is not in this
		/// chapter.
		/// </summary>
		public LevelConfig getNextLevel(LevelConfig lvl)
		{
			int idx = LevelList.IndexOf (lvl);
			if (idx > -1) {
				if (idx == LevelList.Count -1) {
					if (NextChapter != null && NextChapter.LevelList.Count > 0){
						return NextChapter.LevelList [0];
					}
				} else {
					return LevelList [idx + 1];
				}
			} else {
				Debug.Log("Level not found in chapter: " + lvl.Name  +" - "+ lvl.ID);
			}
			return null;
		}
		
		/// <summary>
		/// Mirror of getNextLevel: at index 0 it returns the last level of PrevChapter.
		/// </summary>
		public LevelConfig getPrevLevel(LevelConfig lvl)
		{
			int idx = LevelList.IndexOf (lvl);
			if (idx > -1) {
				if (idx == 0) {
					if (PrevChapter != null && PrevChapter.LevelList.Count > 0){
						return PrevChapter.LevelList [PrevChapter.LevelList.Count - 1];
					}
				} else {
					return LevelList [idx - 1];
				}
			} else {
				Debug.Log("Level not found in chapter: " + lvl.Name  +" - "+ lvl.ID);
			}
			return null;
		}
		
		#endregion	
	}
	
	[System.Serializable]
	public class LevelConfig : ISerializationCallbackReceiver {
		
		#region Private variable/properties
		
		private bool _initialized = false;
		
		#endregion
		
		#region Public variable/properties
		
		public int ID;
		public int ChapterIndex;
		public string Name = string.Empty;
		public Vector3 levelSelectPosition = Vector3.zero;
		
		private Chapters _chapters;
		
		#endregion
		#region Helpers
		
		public bool isInitialized{
			get{
				return _initialized;
			}
		}
		
		private Chapters chapters{
			get{
				if(_chapters == null){
					_chapters = Resources.Load<Chapters> ("Chapters");
				}
				return _chapters;
			}
		}
		
		#endregion
		
		#region LevelConfig
		public void OnAfterDeserialize()
		{
			if (GROWManager.Instance.storeInitialized){
			}
			_initialized = true;
		}
		
		public void OnBeforeSerialize()
		{
			
		}
		
		/// <summary>
		/// Reads the key that BaseLevel.SaveCurrentScore writes, so a level counts as completed
		/// only when Name matches the level asset's name.
		/// </summary>
		public bool isCompleted{
			get{
				return PlayerPrefs.GetInt(Name+"_completed",0) == 1;
			}
		}
		
		public LevelConfig previousLevel{
			get{
				return GetChapter().getPrevLevel(this);
			}
		}
		
		public LevelConfig nextLevel{
			get{
				return GetChapter().getNextLevel(this);
			}
		}
		
		public bool isLastLevelInChapter{
			get{
				return GetChapter ().LevelList.Count - 1 == GetChapter ().LevelList.IndexOf (this);
			}
		}
		
		/// <summary>
		/// Needs deserialization done, the chapter owned per ChapterConfig.isAvailable, and the
		/// previous level (possibly in the prior chapter) completed or absent.
		/// </summary>
		public bool isAvailable{
			get{
				if (isInitialized && GetChapter().isAvailable){
					if (previousLevel == null || previousLevel.isCompleted){
						return true;
					}
				}
				return false;
			}
		}
		
		/// <summary>
		/// ChapterIndex must be a valid index into the Chapters asset's list, otherwise this
		/// throws.
		/// </summary>
		public ChapterConfig GetChapter ()
		{
			return chapters.ChapterList[ChapterIndex];
		}

		#endregion
	}
}
