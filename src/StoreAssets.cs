using UnityEngine;
using Soomla.Store;
using System.Collections.Generic;

namespace Hexagon
{
    public class StoreAssets : IStoreAssets
    {
        /// <summary>
        /// The store compares this number with the one it last saw to decide whether to reload the
        /// catalogue, so raise it after any change to the items here.
        /// </summary>
        public int GetVersion()
        {
            return 18;
        }

        /// <summary>
        /// Packs and purchases refer to goods and the currency by these ids, so each must stay
        /// unique.
        /// </summary>
        public const string EXTRA_MOVE_ID = "extra_move";
        public const string FIVE_EXTRA_MOVES_ID = "five_extra_move";
        public const string POWERCARD_1_ID = "powercard_1";
        public const string POWERCARD1_PACK_ID = "powercard1_pack";
        public const string COIN_CURRENCY_ID = "coin_currency";
        public const string TEN_COIN_PACK_ITEM_ID = "10_coin_pack";
        public const string FIFTY_COIN_PACK_ITEM_ID = "50_coin_pack";
        public const string HUND_COIN_PACK_ITEM_ID = "100_coin_pack";
        
        /// <summary>
        /// These must match the product ids set up in the app store.
        /// </summary>
        public const string TEN_COIN_PACK_MARKET_ID = "nl.jallemex.10gemspack";
        public const string FIFTY_COIN_PACK_MARKET_ID = "nl.jallemex.50gemspack";
        public const string HUND_COIN_PACK_MARKET_ID = "nl.jallemex.100gemspack";

		public static SingleUseVG EXTRA_MOVE = new SingleUseVG(
			"Extra Move", // name
			"Extra move to use in a level", // description
			EXTRA_MOVE_ID, // item id
			new PurchaseWithVirtualItem(COIN_CURRENCY_ID, 1) // the way this virtual item is purchased
		);

        /// <summary>
        /// Buying this adds 5 to the extra_move balance for 5 coins, the same as five single moves
        /// at 1 coin each.
        /// </summary>
        public static SingleUsePackVG FIVE_EXTRA_MOVES = new SingleUsePackVG(
            EXTRA_MOVE_ID, //good_item_id
            5, //good_amount
            "5 Extra moves", //name
            "5 Extra moves to use in a level", //description
            FIVE_EXTRA_MOVES_ID, //item id            
            new PurchaseWithVirtualItem(COIN_CURRENCY_ID, 5) // the way this virtual item is purchased
        );

        public static SingleUseVG POWERCARD_1 = new SingleUseVG(
            "PowerCard 1", // name
            "PowerCard that removes all points from the tile", // description
            POWERCARD_1_ID, // item id
            new PurchaseWithVirtualItem(COIN_CURRENCY_ID, 2) // the way this virtual item is purchased
        );

        /// <summary>
        /// Three cards for 5 coins, against 6 coins when bought singly.
        /// </summary>
        public static SingleUsePackVG POWERCARD1_PACK = new SingleUsePackVG(
            POWERCARD_1_ID, //good_item_id
            3, //good_amount
            "3 Powercards", //name
            "3 Powercards to use in a level", //description
            POWERCARD1_PACK_ID, //item id            
            new PurchaseWithVirtualItem(COIN_CURRENCY_ID, 5) // the way this virtual item is purchased
        );        

        /** Virtual Currencies **/

		public static VirtualCurrency COIN_CURRENCY = new VirtualCurrency(
			"Coin", // name
			"Coin currency", // description
			COIN_CURRENCY_ID // item id
		);

        /// <summary>
        /// Per coin: 0.99/10 = 0.099, 2.99/50 ≈ 0.060, 4.99/100 ≈ 0.050, so larger packs are
        /// cheaper per coin.
        /// </summary>
        public static VirtualCurrencyPack TEN_COIN_PACK = new VirtualCurrencyPack(
            "10 Coins", // name
            "10 coin currency units", // description
            TEN_COIN_PACK_ITEM_ID, // item id
            10, // number of currencies in the pack
            COIN_CURRENCY_ID, // the currency associated with this pack
            new PurchaseWithMarket(TEN_COIN_PACK_MARKET_ID, 0.99)
        );

        public static VirtualCurrencyPack FIFTY_COIN_PACK = new VirtualCurrencyPack(
            "50 Coins", // name
            "50 coin currency units", // description
            FIFTY_COIN_PACK_ITEM_ID, // item id
            50, // number of currencies in the pack
            COIN_CURRENCY_ID, // the currency associated with this pack
            new PurchaseWithMarket(FIFTY_COIN_PACK_MARKET_ID, 2.99)
        );

        public static VirtualCurrencyPack HUND_COIN_PACK = new VirtualCurrencyPack(
            "100 Coins", // name
            "100 coin currency units", // description
            HUND_COIN_PACK_ITEM_ID, // item id
            100, // number of currencies in the pack
            COIN_CURRENCY_ID, // the currency associated with this pack
            new PurchaseWithMarket(HUND_COIN_PACK_MARKET_ID, 4.99)
        );

        public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
            "Chapters", new List<string>(new[]{""})
        );

        /** IStoreAssets implementation **/        

        public VirtualCurrency[] GetCurrencies() {
            return new VirtualCurrency[]{ COIN_CURRENCY };
        }
         

        public VirtualGood[] GetGoods() {
            // Resources.Load returns null if no Chapters asset exists, which makes the ForEach
            // below throw.
            Chapters chapters = Resources.Load<Chapters>("Chapters");
            List<VirtualGood> goods = new List<VirtualGood>();
            chapters.ChapterList.ForEach(chapterConfig => {
                // Each chapter's Name doubles as its item id, so names must be unique and differ
                // from every other id in this class; an unlock costs 25 coins and stays owned once
                // bought.
                LifetimeVG chapterLifetimeVG = new LifetimeVG(
                        chapterConfig.Name, // name           
                        "Unlock " + chapterConfig.Name, // description
                        chapterConfig.Name, // item id
                        new PurchaseWithVirtualItem(COIN_CURRENCY_ID, 25) // the way this virtual item is purchased
                             );
                goods.Add(chapterLifetimeVG);
            });            
            goods.Add(FIVE_EXTRA_MOVES);
            goods.Add(EXTRA_MOVE);
            goods.Add(POWERCARD_1);
            goods.Add(POWERCARD1_PACK);

            return goods.ToArray();

        }

        public VirtualCurrencyPack[] GetCurrencyPacks() {
            return new VirtualCurrencyPack[] { TEN_COIN_PACK, FIFTY_COIN_PACK, HUND_COIN_PACK };
        }

        public VirtualCategory[] GetCategories() {
            return new VirtualCategory[] { GENERAL_CATEGORY };
        }
    }
}
