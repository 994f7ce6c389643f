/*
 * Start hooks the four buttons once, while OnEnable runs on every opening and chooses which
 * buttons show from what the player can afford right then. Both purchases go through Buy, which
 * plays a sound and then closes the screen through Close, so the loader is hidden as well.
 */
using HedgehogTeam.EasyTouch;
using Soomla.Store;

namespace Hexagon
{
    /// <summary>
    /// Sells power cards for gems: one card for 2 or a pack of three for 5. Without gems enough
    /// for a card only the way to the shop is offered.
    /// </summary>
    public class BuyPowercardScreen : BaseScreen
    {
        public ButtonBase CloseButton;
        public ButtonBase BuyOneButton;
        public ButtonBase BuyPackButton;
        public ButtonBase ShopButton;

        public override void Start()
        {
            base.Start();

            CloseButton.OnClickHandler = Close;
            BuyOneButton.OnClickHandler = BuyOne;
            BuyPackButton.OnClickHandler = BuyPack;
            ShopButton.OnClickHandler = OpenShop;
        }

        public override void OnEnable()
        {
            base.OnEnable();

            // The same check hides the single-card button and shows the shop button, so exactly
            // one of the two appears; the pack button is checked on its own.
            bool canAffordOne = StoreAssets.POWERCARD_1.CanAfford();
            BuyOneButton.gameObject.SetActive(canAffordOne);
            BuyPackButton.gameObject.SetActive(StoreAssets.POWERCARD1_PACK.CanAfford());
            ShopButton.gameObject.SetActive(!canAffordOne);
        }

        private void BuyOne(Gesture gesture)
        {
            Buy(StoreAssets.POWERCARD_1_ID);
        }

        private void BuyPack(Gesture gesture)
        {
            Buy(StoreAssets.POWERCARD1_PACK_ID);
        }

        private void Buy(string itemId)
        {
            StoreInventory.BuyItem(itemId);
            audioManager.PlaySFX(audioManager.ItemBought);
            Close(null);
        }

        private void OpenShop(Gesture gesture)
        {
            Close(null);
            FindObjectOfType<Header>().GotoShop();
        }
    }
}
