using System.Linq;
using Hexagon;
using Host;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

namespace Hexagon.Tests
{
    public class EconomyTests
    {
        [Fact]
        public void The_shop_opens_with_the_gem_count_pauses_the_level_and_closes()
        {
            LevelManager level = Play.ToLevel();
            GROWManager.Instance.ShowShop();
            GameHost.Wait(1f);
            Assert.True(level.isPaused);
            Assert.True(Play.Find<Header>().Shop.activeSelf);
            // A fresh game holds 10 gems, the figure the later gem counts start from.
            Assert.Contains("AmountGemsLeft: 10", GameHost.DescribeScreen());

            Play.Tap("BtnCloseShop");
            GameHost.Wait(1f);
            Assert.False(Play.Find<Header>().Shop.activeSelf);
        }

        [Fact]
        public void Without_internet_the_shop_does_not_open_and_says_so()
        {
            Play.ToMap();
            Application.internetReachability = NetworkReachability.NotReachable;
            Play.Tap("BtnGotoShop");
            Assert.False(Play.Find<Header>().Shop.activeSelf);
            Assert.Contains("No internet", ScreenManager.Instance.messageScreen.Title.text);
        }

        [Fact]
        public void An_unpaid_gem_pack_gives_nothing_and_takes_the_loader_away()
        {
            Play.ToMap();
            Play.Tap("BtnGotoShop");
            GameHost.Wait(1f);
            // Billing.Pays is left unset, so the purchase fails and the count stays at 10.
            Play.Tap("Btn10Coins");
            GameHost.Wait(0.5f);

            Assert.Equal(10, Play.Gems);
            Assert.False(GameObject.Find("Loader") != null);
            Assert.Null(Play.Find<ShopSuccessScreen>());
        }

        [Fact]
        public void A_paid_gem_pack_adds_its_gems_shows_the_success_screen_and_records_the_sale()
        {
            Play.ToMap();
            Play.Tap("BtnGotoShop");
            GameHost.Wait(1f);
            // Must be set before the tap, or the pack is not paid: 10 + 50 = 60 gems.
            Billing.Pays = true;
            Play.Tap("Btn50Coins");
            GameHost.Wait(0.5f);

            Assert.Equal(60, Play.Gems);
            Assert.True(Play.Find<ShopSuccessScreen>().fiftyPack.activeSelf);
            Assert.Contains(UnityEngine.Analytics.Analytics.Recorded, e => e.Key == "Transaction" && (string)e.Value["productId"] == "50_coin_pack");
        }

        [Fact]
        public void A_purchase_with_gems_is_refused_without_enough_of_them()
        {
            Play.ToMap();
            // 10 - 9 leaves 1 gem, fewer than a card costs, so the purchase throws and nothing
            // changes.
            StoreInventory.TakeItem("coin_currency", 9);
            Assert.Throws<InsufficientFundsException>(() => StoreInventory.BuyItem("powercard_1"));
            Assert.Equal(1, Play.Gems);
            Assert.Equal(0, StoreInventory.GetItemBalance("powercard_1"));
        }

        [Fact]
        public void A_rewarded_video_first_initialises_ads_and_then_a_watched_one_gives_a_gem()
        {
            Play.ToMap();
            // The first tap fails because ads are not yet initialised; the wait lets them get
            // ready before the second tap.
            Play.Tap("WatchVideoButton");
            Assert.Contains("could not be initialized", ScreenManager.Instance.messageScreen.Description.Text);
            Play.Tap("BtnClose");
            GameHost.Wait(1f);

            Play.Tap("WatchVideoButton");
            // A watched video adds one gem: 10 + 1 = 11; a skipped one adds nothing.
            Assert.Equal(11, Play.Gems);
            Play.Tap("BtnClose");

            Advertisement.NextResult = ShowResult.Skipped;
            Play.Tap("WatchVideoButton");
            Assert.Equal(11, Play.Gems);
        }

        [Fact]
        public void No_video_without_internet_or_an_ad_to_show()
        {
            Play.ToMap();
            Application.internetReachability = NetworkReachability.NotReachable;
            Play.Tap("WatchVideoButton");
            Assert.Equal("No internet", ScreenManager.Instance.messageScreen.Title.text);
            Play.Tap("BtnClose");

            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Advertisement.Initialize("test", false);
            // With no ad ready, nothing may be shown and no gem given.
            Advertisement.Ready = false;
            GameHost.Wait(1f);
            Play.Tap("WatchVideoButton");
            Assert.Contains("There is no advertisement", ScreenManager.Instance.messageScreen.Description.Text);
            Assert.Equal(0, Advertisement.ShowCount);
            Assert.Equal(10, Play.Gems);
        }

        [Fact]
        public void A_power_card_dropped_on_a_tile_clears_its_points_and_uses_one_card()
        {
            LevelManager level = Play.ToChapterOne("15");
            StoreInventory.GiveItem("powercard_1", 2);
            BasePowerCard card = Play.Find<BasePowerCard>();
            Tile tile = Play.MiddleTile;
            Play.Paint();
            int before = level.currentLevel.currentScore;

            // The drag vector is the tile's screen point minus the card's, so the drag ends on the
            // tile.
            GameHost.Drag(GameHost.ScreenPoint(card.gameObject), (Vector2)Camera.main.WorldToScreenPoint(tile.transform.position) - GameHost.ScreenPoint(card.gameObject));
            GameHost.Wait(4f);

            // The six points around the tile are cleared at 50 each: 6 * 50 = 300 on top of the
            // score taken after Paint.
            Assert.Equal(before + 6 * 50, level.currentLevel.currentScore);
            Assert.Equal(1, StoreInventory.GetItemBalance("powercard_1"));
            Assert.Contains(UnityEngine.Analytics.Analytics.Recorded, e => e.Key == "PowercardUsed");
        }

        [Fact]
        public void With_no_card_the_buy_screen_sells_one_for_two_gems()
        {
            Play.ToChapterOne("15");
            Play.Tap("PowerCard1(Clone)");
            Assert.True(ScreenManager.Instance.buyPowercardScreen.gameObject.activeSelf);

            Play.Tap("BuyOneButton");
            // One card costs two gems: 10 - 2 = 8.
            Assert.Equal(8, Play.Gems);
            Assert.Equal(1, StoreInventory.GetItemBalance("powercard_1"));
            Assert.False(ScreenManager.Instance.buyPowercardScreen.gameObject.activeSelf);
        }
    }
}
