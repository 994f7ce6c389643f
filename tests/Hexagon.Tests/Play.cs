using System.Linq;
using Hexagon;
using Host;
using UnityEngine;

namespace Hexagon.Tests
{
    /// <summary>Starts the game as the host does and brings it to where a test begins.</summary>
    internal static class Play
    {
        public static void Start()
        {
            PlayerPrefs.DeleteAll();
            GameHost.Start();
        }

        /// <summary>Through the loading screen and the intro (skipped) to the title.</summary>
        public static void ToTitle()
        {
            Start();
            GameHost.Wait(4f);
            Tap("SkipButton");
            GameHost.Wait(1f);
        }

        public static void ToMap()
        {
            ToTitle();
            Tap("BtnStart");
            GameHost.Wait(2f);
        }

        public static void Tap(string name)
        {
            Xunit.Assert.True(GameHost.Tap(name), "nothing to tap named " + name);
        }

        public static T Find<T>() where T : Object
        {
            return Object.FindObjectOfType<T>();
        }

        public static ChapterConfig Chapter(int index)
        {
            return Resources.Load<Chapters>("Chapters").ChapterList[index];
        }

        public static GameObject ChapterButton(int index)
        {
            return Object.FindObjectsOfType<ChapterButton>().Select(b => b.gameObject)
                .First(g => g.name.StartsWith(Chapter(index).ChapterButtonGuide.name));
        }

        public static void CompleteChapter(int index)
        {
            foreach (LevelConfig level in Chapter(index).LevelList) PlayerPrefs.SetInt(level.Name + "_completed", 1);
        }

        public static int Gems => Soomla.Store.StoreInventory.GetItemBalance("coin_currency");
    }
}
