// Soomla Store stand-in (working replacement for the local inventory, written from the game's
// calls): currencies, currency packs, single-use goods and packs, lifetime goods, balances kept in
// a storage of the store's own, apart from PlayerPrefs (the host loads and saves it as a file),
// purchases with a virtual item, and the store events. Purchases with the market go to Billing, a
// plain stand-in for the app store's billing: it answers unpaid (OnMarketPurchaseCancelled) unless
// a test's own call sets Billing.Pays.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public abstract class VirtualItem
    {
        public string Name;
        public string Description;
        public string ItemId;

        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }

        public string ID => ItemId;

        internal virtual void Give(int amount)
        {
            StoreInventory.ChangeBalance(this, amount);
        }
    }

    public abstract class PurchaseType
    {
        internal PurchasableVirtualItem AssociatedItem;

        internal abstract bool CanAfford();

        internal abstract void Buy(string payload);
    }

    public class PurchaseWithVirtualItem : PurchaseType
    {
        public string TargetItemId;
        public int Amount;

        public PurchaseWithVirtualItem(string targetItemId, int amount)
        {
            TargetItemId = targetItemId;
            Amount = amount;
        }

        internal override bool CanAfford() => StoreInventory.GetItemBalance(TargetItemId) >= Amount;

        internal override void Buy(string payload)
        {
            if (!CanAfford())
                throw new InsufficientFundsException(TargetItemId);
            StoreInventory.TakeItem(TargetItemId, Amount);
            AssociatedItem.Give(1);
            StoreEvents.RaiseItemPurchased(AssociatedItem, payload);
        }
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem;

        public PurchaseWithMarket(string productId, double price)
        {
            MarketItem = new MarketItem(productId, price);
        }

        internal override bool CanAfford() => true;

        internal override void Buy(string payload)
        {
            StoreEvents.RaiseMarketPurchaseStarted(AssociatedItem);
            if (!Billing.Pays)
            {
                StoreEvents.RaiseMarketPurchaseCancelled(AssociatedItem);
                return;
            }
            // The extra details are always an empty dictionary here, where Soomla passes the app
            // store's purchase data, such as the receipt.
            StoreEvents.RaiseMarketPurchase(AssociatedItem, payload, new Dictionary<string, string>());
            AssociatedItem.Give(1);
            StoreEvents.RaiseItemPurchased(AssociatedItem, payload);
        }
    }

    /// <summary>The app store's billing (plain stand-in): unpaid unless a test sets Pays.</summary>
    public static class Billing
    {
        public static bool Pays;
    }

    public class InsufficientFundsException : Exception
    {
        public InsufficientFundsException(string itemId) : base("Not enough " + itemId)
        {
        }
    }

    public class VirtualItemNotFoundException : Exception
    {
        public VirtualItemNotFoundException(string itemId) : base("No virtual item " + itemId)
        {
        }
    }

    public class MarketItem
    {
        public string ProductId;
        public double Price;
        /// <summary>
        /// The currency code is fixed at EUR here, and the price text below is always Price
        /// formatted as euros with two decimals; in Soomla both come from the product details the
        /// app store returns.
        /// </summary>
        public string MarketCurrencyCode = "EUR";

        public MarketItem(string productId, double price)
        {
            ProductId = productId;
            Price = price;
        }

        public string MarketPriceAndCurrency => "€" + Price.ToString("0.00", CultureInfo.InvariantCulture);
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
            purchaseType.AssociatedItem = this;
        }

        public bool CanAfford() => PurchaseType.CanAfford();

        internal virtual bool CanBuy() => true;
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId)
        {
        }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public int CurrencyAmount;
        public string CurrencyItemId;

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }

        internal override void Give(int amount)
        {
            StoreInventory.GiveItem(CurrencyItemId, CurrencyAmount * amount);
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class SingleUseVG : VirtualGood
    {
        public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class SingleUsePackVG : VirtualGood
    {
        public string GoodItemId;
        public int GoodAmount;

        public SingleUsePackVG(string goodItemId, int goodAmount, string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            GoodItemId = goodItemId;
            GoodAmount = goodAmount;
        }

        internal override void Give(int amount)
        {
            StoreInventory.GiveItem(GoodItemId, GoodAmount * amount);
        }
    }

    /// <summary>A good bought once and kept: its balance is 0 or 1.</summary>
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }

        internal override void Give(int amount)
        {
            int balance = StoreInventory.GetItemBalance(ItemId);
            int target = amount > 0 ? 1 : 0;
            if (target != balance) StoreInventory.ChangeBalance(this, target - balance);
        }

        internal override bool CanBuy() => StoreInventory.GetItemBalance(ItemId) == 0;
    }

    public class VirtualCategory
    {
        public string Name;
        public List<string> GoodItemIds;

        public VirtualCategory(string name, List<string> goodItemIds)
        {
            Name = name;
            GoodItemIds = goodItemIds;
        }
    }

    public static class StoreInventory
    {
        private static readonly Dictionary<string, int> Balances = new Dictionary<string, int>();

        public static int GetItemBalance(string itemId)
        {
            Find(itemId);
            return Balances.GetValueOrDefault(itemId);
        }

        /// <summary>Reads the balances the host saved (one "item id, balance" line each).</summary>
        public static void LoadFile(string path)
        {
            Clear();
            if (!File.Exists(path)) return;
            foreach (string[] parts in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 2))
                Balances[parts[0]] = int.Parse(parts[1], CultureInfo.InvariantCulture);
        }

        public static void SaveFile(string path)
        {
            File.WriteAllLines(path, Balances.Select(p => p.Key + "\t" + p.Value.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>Empties the storage, as a new install has it.</summary>
        public static void Clear() => Balances.Clear();

        public static void GiveItem(string itemId, int amount)
        {
            Find(itemId).Give(amount);
        }

        public static void TakeItem(string itemId, int amount)
        {
            VirtualItem item = Find(itemId);
            if (item is LifetimeVG lifetime) lifetime.Give(0);
            else if (item is VirtualCurrencyPack || item is SingleUsePackVG) item.Give(-amount);
            else ChangeBalance(item, -Math.Min(amount, GetItemBalance(itemId)));
        }

        public static void BuyItem(string itemId)
        {
            if (!(Find(itemId) is PurchasableVirtualItem item)) throw new VirtualItemNotFoundException(itemId);
            if (!item.CanBuy()) return;
            item.PurchaseType.Buy("");
        }

        internal static void ChangeBalance(VirtualItem item, int amount)
        {
            int balance = Math.Max(0, Balances.GetValueOrDefault(item.ItemId) + amount);
            Balances[item.ItemId] = balance;
            if (item is VirtualCurrency currency) StoreEvents.RaiseCurrencyBalanceChanged(currency, balance, amount);
            else if (item is VirtualGood good) StoreEvents.RaiseGoodBalanceChanged(good, balance, amount);
        }

        private static VirtualItem Find(string itemId)
        {
            if (!SoomlaStore.Items.TryGetValue(itemId, out VirtualItem item)) throw new VirtualItemNotFoundException(itemId);
            return item;
        }
    }

    public static class SoomlaStore
    {
        internal static readonly Dictionary<string, VirtualItem> Items = new Dictionary<string, VirtualItem>();

        static SoomlaStore()
        {
            EngineLoop.OnReset += () =>
            {
                Items.Clear();
                Billing.Pays = false;
                StoreEvents.Clear();
            };
        }

        public static bool Initialize(IStoreAssets storeAssets)
        {
            Items.Clear();
            IEnumerable<VirtualItem> all = storeAssets.GetCurrencies().Cast<VirtualItem>()
                .Concat(storeAssets.GetGoods()).Concat(storeAssets.GetCurrencyPacks());
            foreach (VirtualItem item in all) Items[item.ItemId] = item;
            StoreEvents.RaiseSoomlaStoreInitialized();
            return true;
        }

        /// <summary>
        /// No billing service is started here; it only raises OnMarketItemsRefreshFinished at once,
        /// with the MarketItem of every item bought through the market.
        /// </summary>
        public static void StartIabServiceInBg()
        {
            var marketItems = Items.Values.OfType<PurchasableVirtualItem>()
                .Select(i => i.PurchaseType).OfType<PurchaseWithMarket>().Select(p => p.MarketItem).ToList();
            StoreEvents.RaiseMarketItemsRefreshFinished(marketItems);
        }

        /// <summary>
        /// Does nothing here, where Soomla stops its background connection to the app store's
        /// billing service.
        /// </summary>
        public static void StopIabServiceInBg()
        {
        }
    }

    public static class StoreEvents
    {
        public delegate void Action<T1, T2, T3>(T1 a, T2 b, T3 c);

        public static event System.Action OnSoomlaStoreInitialized;
        public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
        public static event Action<VirtualGood, int, int> OnGoodBalanceChanged;
        /// <summary>
        /// This event, OnMarketPurchaseDeferred and OnMarketRefund are never raised in this stub,
        /// where Soomla raises them on store errors, deferred purchases and refunds.
        /// </summary>
        public static event System.Action<int> OnUnexpectedStoreError;
        public static event System.Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static event System.Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static event System.Action<PurchasableVirtualItem, string> OnMarketPurchaseDeferred;
        public static event System.Action<PurchasableVirtualItem> OnMarketRefund;
        public static event System.Action<List<MarketItem>> OnMarketItemsRefreshFinished;
        public static event System.Action<PurchasableVirtualItem, string> OnItemPurchased;

        internal static void Clear()
        {
            OnSoomlaStoreInitialized = null;
            OnCurrencyBalanceChanged = null;
            OnGoodBalanceChanged = null;
            OnUnexpectedStoreError = null;
            OnMarketPurchaseStarted = null;
            OnMarketPurchase = null;
            OnMarketPurchaseCancelled = null;
            OnMarketPurchaseDeferred = null;
            OnMarketRefund = null;
            OnMarketItemsRefreshFinished = null;
            OnItemPurchased = null;
        }

        internal static void RaiseSoomlaStoreInitialized() => OnSoomlaStoreInitialized?.Invoke();
        internal static void RaiseCurrencyBalanceChanged(VirtualCurrency c, int balance, int added) => OnCurrencyBalanceChanged?.Invoke(c, balance, added);
        internal static void RaiseGoodBalanceChanged(VirtualGood g, int balance, int added) => OnGoodBalanceChanged?.Invoke(g, balance, added);
        internal static void RaiseMarketPurchaseStarted(PurchasableVirtualItem i) => OnMarketPurchaseStarted?.Invoke(i);
        internal static void RaiseMarketPurchase(PurchasableVirtualItem i, string payload, Dictionary<string, string> extra) => OnMarketPurchase?.Invoke(i, payload, extra);
        internal static void RaiseMarketPurchaseCancelled(PurchasableVirtualItem i) => OnMarketPurchaseCancelled?.Invoke(i);
        internal static void RaiseMarketItemsRefreshFinished(List<MarketItem> items) => OnMarketItemsRefreshFinished?.Invoke(items);
        internal static void RaiseItemPurchased(PurchasableVirtualItem i, string payload) => OnItemPurchased?.Invoke(i, payload);
    }
}
