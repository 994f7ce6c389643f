/*
 * Confirmation shown after a purchase, displaying the art for the coin pack just bought. On close
 * it hides the loader, destroys itself and closes the shop.
 */
using Soomla.Store;
using UnityEngine;

namespace Hexagon
{
    public class ShopSuccessScreen : BaseScreen
    {
        public GameObject tenPack;
        public GameObject fiftyPack;
        public GameObject hundredPack;
        public ButtonBase BtnClose;

        public override void Start()
        {
            base.Start();

            BtnClose.OnClickHandler = HideLoader;
        }

        private void HideLoader(HedgehogTeam.EasyTouch.Gesture gesture)
        {
            GROWManager.Instance.HideLoader();
            Destroy(gameObject);
            FindObjectOfType<Header>().CloseShop();
        }

        public void Init(PurchasableVirtualItem item)
        {
            // Scales to the camera like the other screens: an orthographic size of 10 gives scale
            // 1.
            transform.localScale = Vector3.one * (Camera.main.orthographicSize / 10f);
            tenPack.SetActive(false);
            fiftyPack.SetActive(false);
            hundredPack.SetActive(false);
            // All three packs are hidden first, so exactly one shows for a known item id and none
            // shows for any other id.
            switch (item.ItemId)
            {
                case "10_coin_pack":
                    tenPack.SetActive(true);
                    break;

                case "50_coin_pack":
                    fiftyPack.SetActive(true);
                    break;

                case "100_coin_pack":
                    hundredPack.SetActive(true);
                    break;
            }
        }
    }
}
