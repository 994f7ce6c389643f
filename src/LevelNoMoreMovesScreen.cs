/*
 * Offers the player a paid five-move extension when a level runs out of moves, or a way to the
 * shop when they cannot afford it. Each time the screen is enabled it rebuilds its chapter styling
 * and a sad guide character from the current level's chapter, then shows either the buy button or
 * the shop button, never both. Closing hides the screen and ends the level half a second later.
 * Opening the shop hides the screen and subscribes to the shop-closed event, so the screen and the
 * loader come back once the shop is dismissed.
 */
using System.Collections.Generic;
using Hexagon;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Hexagon
{
    public class LevelNoMoreMovesScreen : BaseScreen
    {
        public ButtonBase CloseButton;
        public ButtonBase BuyMovesButton;
        public ButtonBase ShopButton;
        public GameObject Guide;
        public GameObject Frame;
        public GameObject Line;
        public GameObject Shadow;
        public GameObject LeftIcon;
        public GameObject RightIcon;
        public TextMesh DomainText;

        private GameObject _character;
        /// <summary>
        /// Read from the store on each enable and used only to choose which of the two buttons is
        /// visible.
        /// </summary>
        private bool _canAfford;
        private List<GameObject> _objectives = new List<GameObject>();

        public override void Awake()
        {
            base.Awake();
        }

        public override void Start()
        {
            base.Start();

            ShopButton.OnClickHandler = OpenShop;
            CloseButton.OnClickHandler = CloseScreen;
            BuyMovesButton.OnClickHandler = BuyMoves;
        }

        public void CloseScreen(Gesture gesture)
        {
            screenManager.ToggleNoMoreMovesScreen(false);
            GROWManager.Instance.HideLoader();
            // EndLevel is invoked by name, so renaming that method silently stops the level from
            // ending.
            Invoke("EndLevel", 0.5f);
        }

        void EndLevel()
        {
            levelManager.EndLevel();
        }

        private void OpenShop(Gesture gesture)
        {
            screenManager.ToggleNoMoreMovesScreen(false);
            GROWManager.Instance.HideLoader();
            // Subscribed here rather than in Start, so the screen reopens only after a shop visit
            // that began from this screen.
            eventManager.OnShop_Closed += EventManager_OnShop_Closed;
            FindObjectOfType<Header>().GotoShop();
        }

        private void EventManager_OnShop_Closed()
        {
            // Unsubscribing first makes this a one-shot handler; without it every later shop close
            // would reopen this screen.
            eventManager.OnShop_Closed -= EventManager_OnShop_Closed;
            screenManager.ToggleNoMoreMovesScreen(true);
            GROWManager.Instance.ShowLoader();
        }

        public void BuyMoves(Gesture gesture)
        {
            // The button is hidden before the purchase call, so repeated taps cannot start further
            // purchases while the screen stays open.
            BuyMovesButton.gameObject.SetActive(false);
            Soomla.Store.StoreInventory.BuyItem("five_extra_move");
        }

        public override void OnEnable()
        {
            base.OnEnable();
            BuyMovesButton.gameObject.SetActive(true);
            // Without a loaded level the chapter data below cannot be read, so the screen keeps
            // only the default button state.
            if (levelManager.loadedLevel == null) return;
            
            _canAfford = StoreAssets.FIVE_EXTRA_MOVES.CanAfford();

            DomainText.text = levelManager.currentLevelConfig.GetChapter().DomainTitle;

            LeftIcon.gameObject.GetComponent<SpriteRenderer>().sprite = levelManager.currentLevelConfig.GetChapter().ChapterIcon;
            RightIcon.gameObject.GetComponent<SpriteRenderer>().sprite = levelManager.currentLevelConfig.GetChapter().ChapterIcon;
            Line.gameObject.GetComponent<SpriteRenderer>().color = levelManager.currentLevelConfig.GetChapter().ChapterColor;

            // The previous guide is destroyed so that repeated enables never stack several
            // characters under Guide.
            if(_character != null)
            {
                Destroy(_character);
                _character = null;
            }

            _character = Instantiate(levelManager.currentLevelConfig.GetChapter().ChapterSadGuide);
            _character.transform.SetParent(Guide.transform, false);
            _character.GetComponent<Guide>().SetSortingLayer("Screens", null);
            _character.GetComponent<Guide>().Speak(
                    "Would you like to have 5 extra moves, wanderer?", 
                    new Vector3(0.45f, 0.45f, 0.45f), 
                    0.6f
                );

            if(_canAfford)
            {
                BuyMovesButton.gameObject.SetActive(true);
                ShopButton.gameObject.SetActive(false);
            }
            else
            {
                ShopButton.gameObject.SetActive(true);
                BuyMovesButton.gameObject.SetActive(false);
            }

            _objectives.ForEach((objective) => Destroy(objective));
            _objectives.Clear();
        }
    }
}
