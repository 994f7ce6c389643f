/*
 * Shows the player's coin balance on a child text mesh and opens the shop when tapped. The balance
 * is read in Start if the store is already initialized; otherwise it is read when the store's init
 * event fires. After that, each currency balance change rewrites it. Both store subscriptions are
 * removed in OnDestroy.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;
using Soomla.Store;

namespace Hexagon {
	public class BtnGotoShop : ButtonBase {

		private TextMesh text;

		public override void Start ()
		{
			text = GetComponentInChildren<TextMesh> ();
			OnClickHandler = OnClick_Start;
			if (Application.isPlaying && GROWManager.Instance.storeInitialized) {
				// The shown balance is that of the "coin_currency" item; each handler below
				// repeats the same lookup.
				text.text = StoreInventory.GetItemBalance ("coin_currency").ToString ();
			} else {
				StoreEvents.OnSoomlaStoreInitialized += OnStoreInitialized;
			}
			StoreEvents.OnCurrencyBalanceChanged += OnCurrencyChanged;
		}

		private void OnStoreInitialized ()
		{
			// Unsubscribes itself before reading, so this path sets the text only once.
			StoreEvents.OnSoomlaStoreInitialized -= OnStoreInitialized;
			text.text = StoreInventory.GetItemBalance ("coin_currency").ToString ();
		}

		/// <summary>
		/// Ignores the event arguments and rereads the coin balance, so a change to any currency
		/// refreshes the text.
		/// </summary>
		private void OnCurrencyChanged (VirtualCurrency curr, int amount, int added)
		{
			text.text = StoreInventory.GetItemBalance ("coin_currency").ToString ();
		}

		void OnClick_Start (HedgehogTeam.EasyTouch.Gesture gesture)
		{
			GROWManager.Instance.ShowShop();
		}
		
		public override void Update ()
		{
			base.Update();
			if(Application.isPlaying && FindObjectOfType<Header>().Shop.activeSelf)
			{
			}
		}

		public override void OnDestroy ()
		{
			base.OnDestroy ();
			// The init handler may not have run yet, so it is removed here too.
			StoreEvents.OnSoomlaStoreInitialized -= OnStoreInitialized;
			StoreEvents.OnCurrencyBalanceChanged -= OnCurrencyChanged;
		}
		
	}	
}
