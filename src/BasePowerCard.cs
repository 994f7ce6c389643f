using HedgehogTeam.EasyTouch;
using Soomla.Store;
using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// A power card shown beside the board during a level. Dragged onto a tile it clears the
    /// points around that tile and uses one card; with no card left, a tap opens the shop for
    /// cards instead.
    /// </summary>
    public class BasePowerCard : BaseMonoBehaviour
    {
        public const string ITEM_ID = StoreAssets.POWERCARD_1_ID;

        /// <summary>
        /// Where the card rests, as a viewport point.
        /// </summary>
        public Vector3 restViewportPosition = new Vector3(0.85f, 0.12f, 0f);

        public TextMesh Amount;

        private bool _dragging;

        public override void Start()
        {
            base.Start();
            EasyTouch.On_TouchStart += EasyTouch_On_TouchStart;
            EasyTouch.On_TouchDown += EasyTouch_On_TouchDown;
            EasyTouch.On_TouchUp += EasyTouch_On_TouchUp;
            eventManager.OnLevel_Stop_Creating_Level += Show;
            eventManager.OnLevel_Start_Destroying_Level += Hide;
            StoreEvents.OnGoodBalanceChanged += OnGoodBalanceChanged;
            Show();
        }

        private void OnGoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
        {
            if (good.ItemId == ITEM_ID)
            {
                Amount.text = balance.ToString();
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EasyTouch.On_TouchStart -= EasyTouch_On_TouchStart;
            EasyTouch.On_TouchDown -= EasyTouch_On_TouchDown;
            EasyTouch.On_TouchUp -= EasyTouch_On_TouchUp;
            StoreEvents.OnGoodBalanceChanged -= OnGoodBalanceChanged;
        }

        /// <summary>
        /// The card lives on between levels and shows only while one is on the board.
        /// </summary>
        private void Show()
        {
            gameObject.SetActive(true);
            Rest();
        }

        private void Hide()
        {
            gameObject.SetActive(false);
        }

        private void Rest()
        {
            Vector3 rest = Camera.main.ViewportToWorldPoint(restViewportPosition);
            transform.position = new Vector3(rest.x, rest.y, Point.Z_POSITION - 1f);
            Amount.text = StoreInventory.GetItemBalance(ITEM_ID).ToString();
        }

        private void EasyTouch_On_TouchStart(Gesture gesture)
        {
            if (gesture.pickedObject != gameObject || !levelManager.isPlaying || lineManager.isRemoving)
            {
                return;
            }

            if (StoreInventory.GetItemBalance(ITEM_ID) <= 0)
            {
                GROWManager.Instance.ShowLoader();
                screenManager.ToggleBuyPowercardScreen(true);
                return;
            }

            _dragging = true;
        }

        private void EasyTouch_On_TouchDown(Gesture gesture)
        {
            if (_dragging)
            {
                Vector3 finger = gesture.GetTouchToWorldPoint(0);
                transform.position = new Vector3(finger.x, finger.y, transform.position.z);
            }
        }

        private void EasyTouch_On_TouchUp(Gesture gesture)
        {
            if (!_dragging)
            {
                return;
            }

            _dragging = false;
            Tile target = null;
            foreach (Tile tile in FindObjectsOfType<Tile>())
            {
                if (Vector2.Distance(tile.transform.position, transform.position) < levelManager.grid.radius * 0.85f)
                {
                    target = tile;
                }
            }

            // Only plain tiles take a card; anywhere else the card just goes back.
            DefaultTile defaultTile = target != null ? target.TileData as DefaultTile : null;
            if (defaultTile != null)
            {
                StoreInventory.TakeItem(ITEM_ID, 1);
                AnalyticsManager.Instance.PowercardUsed(1);
                audioManager.PlaySFX(audioManager.Powercard);
                defaultTile.PowerCardDropped(this);
            }

            Rest();
        }
    }
}
