/*
 * Runs the in-game gem shop on top of the Soomla store. Init binds the three buy buttons and
 * subscribes the store event handlers, then initializes the store with StoreAssets. A tap calls
 * StoreInventory.BuyItem, and the market callbacks that follow drive the UI: a purchase start
 * shows a dimming loader, a cancel hides it, a completed market purchase is reported to Unity
 * Analytics, and a bought coin pack opens a success screen. Balance callbacks refresh the gem
 * label and the level buttons, and turn bought extra moves into moves for the running level.
 */
using System;
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using Soomla.Store;
using UnityEngine;

namespace Hexagon
{
    public class GROWManager : BaseManager<GROWManager>
    {
        /// <summary>
        /// Found by name in Init and null before it, so the loader methods do nothing until Init
        /// has run.
        /// </summary>
        private GameObject _overlay;
        private GameObject _loader;
        public ButtonBase Btn10Coins, Btn50Coins, Btn100Coins;
        public TextMesh AmountGemsLeft;

        /// <summary>
        /// Only _storeInitialized is written here, once the store reports it has initialized.
        /// </summary>
        private bool _storeInitialized, _growSyncInitialized;
        private bool _modelSyncFinished, _stateSyncFinished;


        public bool storeInitialized
        {
            get { return _storeInitialized; }
        }

        void Update()
        {

        }

        /// <summary>
        /// The handlers are subscribed before SoomlaStore.Initialize so that events raised during
        /// initialization, including the store-initialized event, reach them.
        /// </summary>
        public void Init()
        {
            _overlay = GameObject.Find("BlackOverlay");
            _loader = GameObject.Find("Loader");

            Btn10Coins.OnClickHandler = Buy10Coins;
            Btn50Coins.OnClickHandler = Buy50Coins;
            Btn100Coins.OnClickHandler = Buy100Coins;

            StoreEvents.OnSoomlaStoreInitialized += OnStoreInitialized;
            StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChange;
            StoreEvents.OnGoodBalanceChanged += OnGoodsBalanceChange;
            StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
            StoreEvents.OnMarketPurchaseStarted += OnMarketPurchaseStarted;
            StoreEvents.OnMarketPurchase += OnMarketPurchase;
            StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
            StoreEvents.OnMarketPurchaseDeferred += OnMarketPurchaseDeferred;
            StoreEvents.OnMarketRefund += OnMarketRefund;
            StoreEvents.OnMarketItemsRefreshFinished += OnMarketItemsRefreshFinished;
            StoreEvents.OnItemPurchased += OnItemPurchased;

            SoomlaStore.Initialize(new StoreAssets());
        }

        /// <summary>
        /// Fades the overlay to half-transparent black over 0.1 seconds. Once the fade finishes it
        /// adds a BoxCollider2D if none exists, so repeated calls never stack colliders. The inner
        /// null check covers an overlay destroyed while the tween runs.
        /// </summary>
        public void ShowLoader()
        {
            if (_overlay)
            {
                _loader.SetActive(true);
                LeanTween.color(_overlay, new Color(0f, 0f, 0f, 0.5f), 0.1f)
                    .setOnComplete(() =>
                    {
                        if (_overlay)
                        {
                            BoxCollider2D boxCollider2D = _overlay.GetComponent<BoxCollider2D>();
                            if (!boxCollider2D)
                            {
                                _overlay.AddComponent<BoxCollider2D>();
                            }
                        }
                    });
            }
        }

        /// <summary>
        /// Mirrors ShowLoader: fades the overlay alpha to zero, then removes its collider if
        /// present.
        /// </summary>
        public void HideLoader()
        {
            if (_overlay)
            {
                _loader.SetActive(false);
                LeanTween.color(_overlay, new Color(0f, 0f, 0f, 0f), 0.1f)
                    .setOnComplete(() =>
                    {
                        if (_overlay)
                        {
                            BoxCollider2D boxCollider2D = _overlay.GetComponent<BoxCollider2D>();
                            if (boxCollider2D)
                            {
                                Destroy(boxCollider2D);
                            }
                        }
                    });
            }
        }

        public void onUnexpectedStoreError(int errorCode)
        {
            Debug.Log("Store Error: " + errorCode);
        }

        #region Soomla IAP event callbacks

        void OnStoreInitialized()
        {
            // Unsubscribes itself so that a later initialized event cannot run the free-gem grant
            // again.
            StoreEvents.OnSoomlaStoreInitialized -= OnStoreInitialized;

            // Give the user ten free gems the first time they play.
            if (!PlayerPrefs.HasKey("first10gemsfree"))
            {
                StoreInventory.GiveItem("10_coin_pack", 1);
            }
            PlayerPrefs.SetInt("first10gemsfree", 1);

            if (!_storeInitialized)
            {
                _storeInitialized = true;
            }
        }

        /// <summary>
        /// Writes each product's localized price string onto its button label. Product ids that
        /// match none of the three cases are ignored.
        /// </summary>
        void OnMarketItemsRefreshFinished(List<MarketItem> items)
        {
            items.ForEach(itm =>
            {
                switch (itm.ProductId)
                {
                    case "nl.jallemex.10gemspack":
                        Btn10Coins.GetComponentInChildren<TextMesh>().text = itm.MarketPriceAndCurrency;
                        break;
                    case "nl.jallemex.50gemspack":
                        Btn50Coins.GetComponentInChildren<TextMesh>().text = itm.MarketPriceAndCurrency;
                        break;
                    case "nl.jallemex.100gemspack":
                        Btn100Coins.GetComponentInChildren<TextMesh>().text = itm.MarketPriceAndCurrency;
                        break;
                }
            });
        }

        /// <summary>
        /// Ignores the event arguments and rereads the coin_currency balance from the inventory.
        /// </summary>
        void OnCurrencyBalanceChange(VirtualCurrency virtualCurrency, int balance, int amountAdded)
        {
            AmountGemsLeft.text = StoreInventory.GetItemBalance("coin_currency").ToString();
        }

        void OnGoodsBalanceChange(VirtualGood virtualGood, int balance, int amountAdded)
        {
            // Every LevelButton is reset on any change to any good's balance, before the good
            // itself is checked.
            LevelButton[] levelButtons = FindObjectsOfType<LevelButton>();
			for(int i = 0; i < levelButtons.Length; ++i)
            {
                levelButtons[i].Reset();
            }

            // A bought extra_move is taken straight back out of the inventory and added as moves
            // to the level instead. For example, buying 5 adds 5 moves and removes 5 extra_move. A
            // callback for that removal would carry a negative amount and so fall through both
            // branches.
            if (virtualGood.ID == "extra_move" && amountAdded > 0)
            {
                audioManager.PlaySFX(audioManager.ItemBought, 0f);

                AnalyticsManager.Instance.MovesBought(amountAdded);
                StoreInventory.TakeItem("extra_move", amountAdded);
                levelManager.AddMoves(amountAdded);
                screenManager.ToggleNoMoreMovesScreen(false);
                GROWManager.Instance.HideLoader();
            } else if (virtualGood.ID == "powercard_1" && amountAdded > 0)
			{
				AnalyticsManager.Instance.PowercardBought(1, amountAdded);
			}
        }

        void OnMarketPurchaseStarted(PurchasableVirtualItem pvi)
        {
            ShowLoader();
        }

        /// <summary>
        /// Only purchases paid through the market are reported, with the price converted to
        /// decimal. The receipt overload is used only when the extras hold both originalJson and
        /// signature.
        /// </summary>
        void OnMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
        {
            Debug.Log("marketpurchase " + pvi.ItemId);
            var iap = pvi.PurchaseType as PurchaseWithMarket;
            if (iap != null)
            {
                var item = iap.MarketItem;

                Debug.Log("marketpurchase " + pvi.ItemId + " " + item.Price);

                if (extra.ContainsKey("originalJson") && extra.ContainsKey("signature"))
                {
                    UnityEngine.Analytics.Analytics.Transaction(pvi.ItemId,
                                                                Convert.ToDecimal(item.Price),
                                                                item.MarketCurrencyCode,
                                                                extra["originalJson"],
                                                                extra["signature"]);
                }
                else
                {
                    UnityEngine.Analytics.Analytics.Transaction(pvi.ItemId,
                                                                Convert.ToDecimal(item.Price),
                                                                item.MarketCurrencyCode);
                }
            }
        }

        /// <summary>
        /// A cancelled purchase removes the loader that OnMarketPurchaseStarted showed.
        /// </summary>
        void OnMarketPurchaseCancelled(PurchasableVirtualItem pvi)
        {
            HideLoader();
        }

        void OnMarketPurchaseDeferred(PurchasableVirtualItem pvi, string payload)
        {
        }

        void OnMarketRefund(PurchasableVirtualItem pvi)
        {
        }

		/// <summary>
		/// Only the three coin packs load and show the success screen prefab from Resources. Other
		/// items only go through the balance callbacks.
		/// </summary>
		void OnItemPurchased(PurchasableVirtualItem item, string payload)
		{
			if (item.ItemId == "10_coin_pack" ||
				item.ItemId == "50_coin_pack" ||
				item.ItemId == "100_coin_pack")
			{
				GameObject obj = Instantiate(Resources.Load<GameObject>("Prefabs/Screens/ShopSucces"));
				obj.GetComponent<ShopSuccessScreen>().Init(item);

                audioManager.PlaySFX(audioManager.GemsBought, 0f);
			}
		}

		#endregion

        /// <summary>
        /// Assigned to the button's OnClickHandler in Init. The gesture is unused, and BuyItem
        /// starts the market flow that later raises OnMarketPurchaseStarted.
        /// </summary>
        public void Buy10Coins(Gesture gesture)
        {
            StoreInventory.BuyItem("10_coin_pack");
        }

        public void Buy50Coins(Gesture gesture)
        {
            StoreInventory.BuyItem("50_coin_pack");
        }

        public void Buy100Coins(Gesture gesture)
        {
            StoreInventory.BuyItem("100_coin_pack");
        }

        /// <summary>
        /// Stops the background billing service that ShowShop started. Ambient music resumes only
        /// when a LevelSelect exists in the scene, and the speech balloon shrinks to zero over 0.5
        /// seconds after a 0.4-second delay.
        /// </summary>
        public void CloseShop()
        {
            SoomlaStore.StopIabServiceInBg();
            FindObjectOfType<Header>().CloseShop();

            if (FindObjectOfType<LevelSelect>())
            {
                audioManager.PlayAudio(audioManager.Ambient);
            }
            var speechBalloon = GameObject.Find("Header/Shop/SpeechBalloon").gameObject;
            LeanTween.scale(speechBalloon, Vector3.zero, 0.5f).setDelay(0.4f);
        }

        /// <summary>
        /// The shop opens only when ConnectionUtil reports internet access. Otherwise a message is
        /// shown and the billing service is not started.
        /// </summary>
        public void ShowShop()
        {
            if (ConnectionUtil.InternetAvailable())
            {
                SoomlaStore.StartIabServiceInBg();

                AmountGemsLeft.text = StoreInventory.GetItemBalance("coin_currency").ToString();

                FindObjectOfType<Header>().GotoShop();

                audioManager.PlayAudio(audioManager.Shop);

                GameObject speechBalloon = GameObject.Find("Header/Shop/SpeechBalloon").gameObject;
                // Grows the balloon to 1.5 times its size with an overshooting ease, using the
                // same timing that CloseShop uses to shrink it.
                LeanTween.scale(speechBalloon, Vector3.one * 1.5f, 0.5f).setDelay(0.4f).setEase(LeanTweenType.easeOutBack);
            }
            else
            {
                MonoSingleton<ScreenManager>.Instance.ShowMessage("No internet",
                    "You're not connected to the internet. Check your connection and try again.", string.Empty);
            }
        }
    }
}
