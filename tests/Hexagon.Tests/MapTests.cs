/*
 * Walks the start of the game through the host: the intro storyboard, the title's start button,
 * and the map with its chapter and level buttons, locks, scrolling and guide. It also covers how
 * chapters become available, free on first open or bought for 25 gems, and how a level's
 * availability follows the level before it, even across chapter borders. The store's first-run
 * gift and its prices are checked too. Play.ToMap is the usual entry point, and gems and items are
 * granted through Soomla's StoreInventory.
 */
using System.Linq;
using Hexagon;
using Host;
using Soomla.Store;
using UnityEngine;
using Xunit;

namespace Hexagon.Tests
{
    public class MapTests
    {
        [Fact]
        public void Intro_pages_go_on_with_next_and_skip_opens_the_map()
        {
            Play.Start();
            GameHost.Wait(8f);
            IntroScreen intro = Play.Find<IntroScreen>();
            Assert.True(intro.Storyboard1.activeSelf);
            Play.Tap("BtnStart");
            // Tapping start during the intro leaves its collider enabled; the next test expects it
            // to be disabled when tapped on the title.
            Assert.True(Play.Find<BtnStart>().GetComponent<CircleCollider2D>().enabled);

            Play.Tap("NextButton");
            GameHost.Wait(5f);
            Assert.True(intro.Storyboard2.activeSelf);
            Assert.Contains("I can help you find your way home.", GameHost.DescribeScreen());

            Play.Tap("SkipButton");
            GameHost.Wait(1f);
            Assert.False(intro.gameObject.activeSelf);
            Assert.False(Play.Find<Header>().isClosed);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Start_slides_the_title_away_and_places_the_guide()
        {
            Play.ToTitle();
            Play.Tap("BtnStart");
            GameHost.Wait(2f);

            // Start slides the main container 20 units left and turns off the button's collider so
            // it can't be tapped again.
            Assert.Equal(-20f, ScreenManager.Instance.mainContainer.transform.position.x, 2);
            Assert.False(Play.Find<BtnStart>().GetComponent<CircleCollider2D>().enabled);
            Assert.Contains("Open this chapter first, starchild", GameHost.DescribeScreen());
        }

        [Fact]
        public void Map_shows_chapters_levels_and_locks_and_scrolls_within_bounds()
        {
            Play.ToMap();
            // Two chapter buttons and 13 level buttons are built, and the second chapter starts
            // behind its lock.
            Assert.Equal(2, Object.FindObjectsOfType<ChapterButton>().Length);
            Assert.Equal(13, Object.FindObjectsOfType<LevelButton>().Length);
            Assert.True(Play.ChapterButton(1).GetComponent<ChapterButton>().lockButton.activeSelf);

            Transform map = Play.Find<LevelSelect>().transform;
            float before = map.localPosition.x;
            // A leftward drag must move the map left, and a long rightward drag may not push its x
            // past 2.679493.
            GameHost.Drag(new Vector2(500, 640), new Vector2(-400, 0));
            GameHost.Wait(3f);
            Assert.True(map.localPosition.x < before);
            GameHost.Drag(new Vector2(100, 640), new Vector2(600, 0));
            GameHost.Wait(3f);
            Assert.True(map.localPosition.x <= 2.679493f);
        }

        [Fact]
        public void A_locked_level_does_not_open()
        {
            Play.ToMap();
            Play.Tap("ChapterButton_Wolf(Clone)");
            Play.Tap("StartButton");
            GameHost.Wait(3f);
            LevelButton second = Object.FindObjectsOfType<LevelButton>().First(b => b.GetComponentInChildren<TextMesh>().text == "2");

            // Tapping level 2 before level 1 is done does nothing: the header stays open and the
            // button's collider is off.
            GameHost.TapAt(GameHost.ScreenPoint(second.gameObject));
            GameHost.Wait(1f);

            Assert.False(Play.Find<Header>().isClosed);
            Assert.False(second.GetComponent<CircleCollider2D>().enabled);
        }

        [Fact]
        public void Tapping_the_guide_opens_what_it_points_at()
        {
            Play.ToMap();
            Play.Tap("WolfGuide(Clone)");
            GameHost.Wait(1f);
            Assert.True(ScreenManager.Instance.domainStartScreen.gameObject.activeSelf);
        }

        [Fact]
        public void A_chapter_opens_its_domain_screen_but_not_before_the_previous_chapter_is_finished()
        {
            Play.ToMap();
            // The second chapter ignores taps while the first is unfinished, so no domain screen
            // opens.
            GameHost.TapAt(GameHost.ScreenPoint(Play.ChapterButton(1)));
            Assert.False(ScreenManager.Instance.domainStartScreen.gameObject.activeSelf);

            Play.Tap("ChapterButton_Wolf(Clone)");
            Assert.True(ScreenManager.Instance.domainStartScreen.gameObject.activeSelf);
            Assert.Contains("The Forest of Wolves", GameHost.DescribeScreen());
        }

        [Fact]
        public void The_free_chapter_is_granted_when_it_opens()
        {
            Play.ToMap();
            // The free first chapter is not available until its button is first tapped.
            Assert.False(Play.Chapter(0).isAvailable);
            Play.Tap("ChapterButton_Wolf(Clone)");
            Assert.True(Play.Chapter(0).isAvailable);
            Assert.True(Play.Chapter(0).LevelList[0].isAvailable);

            // The doors' sound waits 1.5 s for them, so it still plays after its clip's length.
            AudioManager audio = AudioManager.Instance;
            GameHost.Wait(1.6f);
            Assert.Contains(audio.GetComponents<AudioSource>(), s => s.clip == audio.ShowHideScreen && s.isPlaying);
        }

        [Fact]
        public void A_chapter_is_bought_for_25_gems_and_a_power_card_comes_with_it()
        {
            Play.ToMap();
            Play.CompleteChapter(0);
            // 10 starting gems plus 20 make 30; buying at 25 leaves 5, grants the Chapter02 item
            // and one powercard_1, and removes the lock.
            StoreInventory.GiveItem("coin_currency", 20);
            GameHost.TapAt(GameHost.ScreenPoint(Play.ChapterButton(1)));
            DomainStartScreen domain = ScreenManager.Instance.domainStartScreen;
            Assert.True(domain.BuyChapterButton.gameObject.activeSelf);
            Assert.False(domain.ShopButton.gameObject.activeSelf);

            GameHost.TapAt(GameHost.ScreenPoint(domain.BuyChapterButton.gameObject));

            Assert.Equal(5, Play.Gems);
            Assert.Equal(1, StoreInventory.GetItemBalance("Chapter02"));
            Assert.Equal(1, StoreInventory.GetItemBalance("powercard_1"));
            Assert.False(Play.ChapterButton(1).GetComponent<ChapterButton>().lockButton.activeSelf);
        }

        [Theory]
        [InlineData(14, false)]
        [InlineData(15, true)]
        public void The_buy_button_shows_from_25_gems_and_the_shop_button_below(int extraGems, bool canBuy)
        {
            Play.ToMap();
            Play.CompleteChapter(0);
            StoreInventory.GiveItem("coin_currency", extraGems);
            GameHost.TapAt(GameHost.ScreenPoint(Play.ChapterButton(1)));
            DomainStartScreen domain = ScreenManager.Instance.domainStartScreen;
            Assert.Equal(canBuy, domain.BuyChapterButton.gameObject.activeSelf);
            Assert.Equal(!canBuy, domain.ShopButton.gameObject.activeSelf);
        }

        [Fact]
        public void Entering_a_chapter_closes_the_screen_plays_its_music_and_moves_the_guide()
        {
            Play.ToMap();
            Play.Tap("ChapterButton_Wolf(Clone)");
            Play.Tap("StartButton");
            GameHost.Wait(2f);
            Assert.False(ScreenManager.Instance.domainStartScreen.gameObject.activeSelf);
            // Entering the chapter swaps the ambient clip for the chapter's audio, and the guide
            // moves to prompt for the first level.
            Assert.Equal(Play.Chapter(0).chapterAudio, AudioManager.Instance.AmbientSource.clip);
            Assert.Contains("Can you play this level, starchild?", GameHost.DescribeScreen());
        }

        [Fact]
        public void Levels_are_available_across_chapter_borders_only_when_owned_and_the_level_before_is_done()
        {
            Play.ToMap();
            LevelConfig first = Play.Chapter(1).LevelList[0];
            // The first level of chapter 2 links back to the last level of chapter 1; it opens
            // only once that level is done and Chapter02 is owned, while the second level stays
            // closed until the first is done.
            Assert.Same(Play.Chapter(0).LevelList.Last(), first.previousLevel);
            Play.CompleteChapter(0);
            Assert.False(first.isAvailable);
            StoreInventory.GiveItem("Chapter02", 1);
            Assert.True(first.isAvailable);
            Assert.False(Play.Chapter(1).LevelList[1].isAvailable);
        }

        [Fact]
        public void A_level_loads_from_the_map_and_with_no_lives_the_lives_screen_opens_instead()
        {
            Play.ToMap();
            Play.Tap("ChapterButton_Wolf(Clone)");
            Play.Tap("StartButton");
            GameHost.Wait(3f);
            // Zero lives are saved and LifeManager is re-enabled so it reads them again; tapping a
            // level then opens the lives screen instead of loading it.
            PlayerPrefs.SetInt("lives", 0);
            LifeManager.Instance.enabled = false;
            LifeManager.Instance.enabled = true;
            Play.Tap("LevelSelect_LevelButton(Clone)");
            Assert.True(ScreenManager.Instance.livesScreen.gameObject.activeSelf);
            Assert.False(Play.Find<Header>().isClosed);
        }

        [Fact]
        public void The_store_gives_ten_gems_on_the_first_run_only_and_shows_the_market_prices()
        {
            Play.ToMap();
            Assert.Equal(10, Play.Gems);
            // A second GameHost.Start must not repeat the first-run gift of 10 gems.
            GameHost.Start();
            GameHost.Wait(3f);
            Assert.Equal(10, Play.Gems);

            GROWManager.Instance.ShowShop();
            // The shop button shows the market price text as given, with the label for ten gems.
            Assert.Equal("€0.99", GROWManager.Instance.Btn10Coins.transform.Find("Price").GetComponent<TextMesh>().text);
            Assert.Equal("10 gems", GROWManager.Instance.Btn10Coins.transform.Find("Label").GetComponent<TextMesh>().text);
        }

        [Fact]
        public void A_message_shows_its_title_text_and_picture_and_closes()
        {
            Play.ToMap();
            // The third argument adds one child to ExtraContainer, the picture shown with the
            // message.
            ScreenManager.Instance.ShowMessage("A message", "There is no advertisement to show at this moment.", "Prefabs/UI/NoRewardGem");
            GameHost.Wait(0.5f);
            MessageScreen message = ScreenManager.Instance.messageScreen;
            Assert.Contains("A message", GameHost.DescribeScreen());
            Assert.Equal(1, message.ExtraContainer.transform.childCount);
            Play.Tap("BtnClose");
            Assert.False(message.gameObject.activeSelf);
        }
    }
}
