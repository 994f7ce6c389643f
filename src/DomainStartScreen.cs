/*
 * Shows the intro panel for one chapter and, each time the panel is enabled, decides whether that
 * chapter is locked, free to unlock or already open. SetDomain must run before the panel is
 * enabled, because OnEnable reads the chapter it stores. SetDomain fills in the text and icons,
 * places a fresh chapter card, closes the left and right halves at x 0 and shrinks the powercard
 * and free-gems badge to nothing. OnEnable then shows a buy or shop button on a locked chapter,
 * grants a free one, or opens an available one straight away. A grant or purchase subscribes
 * OnChapter_Changed, which opens the panel once the store reports that this chapter's balance rose
 * by one. Buying also plays a lock-breaking animation whose pieces ResetLockBroken returns to the
 * rest pose recorded in Start.
 */
using System;
using Hexagon;
using HedgehogTeam.EasyTouch;
using Soomla.Store;
using UnityEngine;

namespace Hexagon
{
    public class DomainStartScreen : BaseScreen
    {
        public GameObject Left;
        public GameObject Right;

        /// <summary>
        /// Set only by SetDomain; every other method reads it, so none of them can run before
        /// SetDomain.
        /// </summary>
        private ChapterConfig _chapter;

        public TextMesh DomainTitle;
        public WordWrap IntroTitle;
        public WordWrap IntroDescription;

        public ButtonBase CloseButton;
        public ButtonBase StartButton;
        public ButtonBase BuyChapterButton;

        public GameObject Powercard;
        public ButtonBase ShopButton;
        public TextMesh ChapterText;
        public GameObject Line;
        public GameObject LeftIcon;
        public GameObject RightIcon;
        public GameObject Lock;
        public GameObject LockBroken;
        public ButtonBase FacebookButton;

        public GameObject FreeGems;

        /// <summary>
        /// Corner and centre pieces of the broken-lock graphic that AnimatieLockBroken sends
        /// flying.
        /// </summary>
        public GameObject _topLeft;
        public GameObject _topRight;
        public GameObject _center;
        public GameObject _bottomLeft;
        public GameObject _bottomRight;

        /// <summary>
        /// Rest transforms captured in Start, so ResetLockBroken can put the pieces back after an
        /// animation has moved them.
        /// </summary>
        private Vector3 _topLeftPosition;
        private Vector3 _topRightPosition;
        private Vector3 _centerScale;
        private Vector3 _bottomLeftPosition;
        private Vector3 _bottomRightPosition;

        /// <summary>
        /// Recomputed on every enable from the current coin balance.
        /// </summary>
        private bool _canAfford = false;

        /// <summary>
        /// Card instance for the chapter being shown; SetDomain destroys it before making a new
        /// one, so cards never stack.
        /// </summary>
        private GameObject _chapterCard;

        public override void Awake()
        {
            base.Awake();
        }

        public override void OnEnable()
        {
            base.OnEnable();

            

            // A balance of 25 or more of "coin_currency" chooses the buy button over the shop
            // button; BuyChapter does not check the balance again.
            if (StoreInventory.GetItemBalance("coin_currency") >= 25)
            {
                _canAfford = true;
            }
            else
            {
                _canAfford = false;
            }

            // Resets all optional controls first, so state left over from a previously shown
            // chapter does not linger.
            BuyChapterButton.gameObject.SetActive(false);
            ShopButton.gameObject.SetActive(false);
            Lock.gameObject.SetActive(false);
            LockBroken.gameObject.SetActive(false);

            // Three cases: locked and paid, locked but free, or already available.
            if (!_chapter.isAvailable && !_chapter.isFree)
            {
                //display buy button
                if (_canAfford)
                {
                    BuyChapterButton.gameObject.SetActive(true);
                    // The powercard grows from the zero scale set in SetDomain to 0.3 after a one
                    // second delay.
                    LeanTween.scale(Powercard.gameObject, Vector3.one*0.3f, 0.4f).setEase(LeanTweenType.easeOutBack).setDelay(1f);
                }
                else
                {
                    ShopButton.gameObject.SetActive(true);
                }

                Lock.gameObject.SetActive(true);
            }
            else if (!_chapter.isAvailable && _chapter.isFree)
            {
                // Subscribes before granting, so the balance change caused by the grant reaches
                // OnChapter_Changed and starts the open animation.
                StoreEvents.OnGoodBalanceChanged += OnChapter_Changed;
                StoreInventory.GiveItem(_chapter.Name, 1);
                Lock.gameObject.SetActive(false);
            }else if (_chapter.isAvailable)
            {
                //play normal open
                StartOpenAnimation();
            }

            // While this PlayerPrefs key is absent, the free-gems badge is shown and grows from
            // zero scale after 2.5 seconds.
            if (!PlayerPrefs.HasKey("Give10FreeGemsForSharingDomain"))
            {
                FreeGems.SetActive(true);
                LeanTween.scale(FreeGems, Vector3.one, 0.4f).setEase(LeanTweenType.easeOutBack).setDelay(2.5f);
            }
            else
            {
                FreeGems.SetActive(false);
            }
            
            
        }

        public override void Start() {
            base.Start();

            CloseButton.OnClickHandler = Close;
            StartButton.OnClickHandler = CloseThisScreen;
            ShopButton.OnClickHandler = OpenShop;
            BuyChapterButton.OnClickHandler = BuyChapter;
            FacebookButton.OnClickHandler = ShareFacebook;

            // Captured once, while the pieces are still in their unmoved pose.
            _topLeftPosition = _topLeft.transform.localPosition;
            _topRightPosition = _topRight.transform.localPosition;
            _centerScale = _center.transform.localScale;
            _bottomLeftPosition = _bottomLeft.transform.localPosition;
            _bottomRightPosition = _bottomRight.transform.localPosition;
        }

        public void ShareFacebook(Gesture gesture)
        {
            // Turns the chapter name into a plain number, for example "Chapter03" → "03" → "3".
            MonoSingleton<FacebookManager>.Instance.ShareUnlockedChapter(_chapter.Name.Replace("Chapter", string.Empty).TrimStart('0'), _chapter.DomainTitle);
        }

        void BuyChapter(Gesture gesture)
        {

            if (!_chapter.isAvailable)
            {
                // As with the free grant, subscribing before buying lets the resulting balance
                // change trigger the open animation.
                StoreEvents.OnGoodBalanceChanged += OnChapter_Changed;
                StoreInventory.BuyItem(_chapter.Name);
                // A purchase also grants one "powercard_1".
                StoreInventory.GiveItem("powercard_1", 1);
                Lock.gameObject.SetActive(false);
                // The lock breaks right away, while the halves open only after the store event
                // arrives.
                AnimatieLockBroken();
                
            }

        }

        void OpenShop(Gesture gesture)
        {
            // Hides this screen and the loader while the shop is open; EventManager_OnShop_Closed
            // restores both, then unsubscribes itself, so it runs once per OpenShop.
            screenManager.ToggleDomainScreen(false);
            MonoSingleton<GROWManager>.Instance.HideLoader();
            eventManager.OnShop_Closed += EventManager_OnShop_Closed;
            FindObjectOfType<Header>().GotoShop();
        }

        void EventManager_OnShop_Closed()
        {
            eventManager.OnShop_Closed -= EventManager_OnShop_Closed;
            screenManager.ToggleDomainScreen(true);
            MonoSingleton<GROWManager>.Instance.ShowLoader();
        }

        void CloseThisScreen(Gesture gesture)
        {
            // Plays the chapter's audio and refreshes the level-select guide before closing.
            audioManager.PlayAudio(_chapter.chapterAudio);
            FindObjectOfType<LevelSelect>().UpdateGuide();
            Close(gesture);
        }

        void AnimatieLockBroken()
        {
            // Starts from the rest pose each time, so a repeated purchase does not animate from
            // where the pieces last landed.
            ResetLockBroken();

            LockBroken.gameObject.SetActive(true);

            audioManager.PlaySFX(audioManager.UnlockChapter, 0);

            // Each corner spins and flies towards its own corner: top-left to (-7, 7, 0),
            // top-right to (7, 7, 0), bottom-left to (-7, -7, 0), bottom-right to (7, -7, 0), with
            // the bottom-right piece turning the other way.
            LeanTween.rotate(_topLeft, new Vector3(0, 0, 200), 1).setDelay(.1f).setEase(LeanTweenType.easeInOutQuad);
            LeanTween.move(_topLeft, new Vector3(-7, 7, 0), 2).setDelay(.1f).setEase(LeanTweenType.easeOutQuart);

            LeanTween.rotate(_topRight, new Vector3(0, 0, 200), .8f).setDelay(.1f).setEase(LeanTweenType.easeInOutQuad);
            LeanTween.move(_topRight, new Vector3(7,7,0), 1.6f).setDelay(.1f).setEase(LeanTweenType.easeOutQuart);

            // The centre grows to five times its current scale while fading out within half a
            // second.
            LeanTween.scale(_center, _center.transform.localScale*5, 1).setDelay(.1f).setEase(LeanTweenType.easeOutQuart);
            LeanTween.alpha(_center, 0, .5f);

            LeanTween.rotate(_bottomLeft, new Vector3(0, 0, 200), .8f).setDelay(.1f).setEase(LeanTweenType.easeInOutQuad);
            LeanTween.move(_bottomLeft, new Vector3(-7, -7, 0), 1.6f).setDelay(.1f).setEase(LeanTweenType.easeOutQuart);

            LeanTween.rotate(_bottomRight, new Vector3(0, 0, -200), 1).setDelay(.1f).setEase(LeanTweenType.easeInOutQuad);
            LeanTween.move(_bottomRight, new Vector3(7, -7, 0), 2).setDelay(.1f).setEase(LeanTweenType.easeOutQuart);

        }

        void ResetLockBroken()
        {
            LockBroken.gameObject.SetActive(false);
            _topLeft.transform.localPosition = _topLeftPosition;
            _topRight.transform.localPosition = _topRightPosition;
            
            _bottomLeft.transform.localPosition = _bottomLeftPosition;
            _bottomRight.transform.localPosition = _bottomRightPosition;

            _center.transform.localScale = _centerScale;
            // A zero-duration tween restores full opacity at once, undoing the fade from
            // AnimatieLockBroken.
            LeanTween.alpha(_center, 1, 0);


            _topLeft.transform.localRotation = Quaternion.identity;
            _topRight.transform.localRotation = Quaternion.identity;
            _bottomLeft.transform.localRotation = Quaternion.identity;
            _bottomRight.transform.localRotation = Quaternion.identity;
        }

        public void SetDomain(ChapterConfig chapter)
        {
            _chapter = chapter;


            if (_chapterCard != null)
            {
                Destroy(_chapterCard);
                _chapterCard = null;
            }

            DomainTitle.text = chapter.DomainTitle;
            IntroTitle.Text = chapter.IntroTitle;
            IntroDescription.SetText(chapter.IntroDescription);

            _chapterCard = Instantiate(chapter.ChapterCard);

            // Parents the card under the child named "Chapter" without keeping its world position,
            // then puts it at that child's origin.
            _chapterCard.transform.SetParent(transform.FindChild("Chapter"), false);
            _chapterCard.transform.localPosition = Vector3.zero;

            LeftIcon.gameObject.GetComponent<SpriteRenderer>().sprite = chapter.ChapterIcon;
            RightIcon.gameObject.GetComponent<SpriteRenderer>().sprite = chapter.ChapterIcon;
            Line.gameObject.GetComponent<SpriteRenderer>().color = chapter.ChapterColor;

            SetScale();

            ChapterText.text = "Chapter " + chapter.Name.Replace("Chapter", string.Empty).TrimStart('0');

            // Closes both halves at x 0; StartOpenAnimation later slides them out to -5.15 and
            // 5.15.
            Left.transform.localPosition = new Vector3(0, Left.transform.localPosition.y, Left.transform.localPosition.z);
            Right.transform.localPosition = new Vector3(0, Right.transform.localPosition.y, Right.transform.localPosition.z);
            
            Powercard.transform.localScale = Vector3.zero;
            FreeGems.transform.localScale = Vector3.zero;
        }


        private void OnChapter_Changed(VirtualGood item, int balance, int amountAdded)
        {
            // Ignores other items and other amounts and stays subscribed until this chapter gains
            // exactly one.
            if (item.ItemId == _chapter.Name && amountAdded == 1)
            {
                StoreEvents.OnGoodBalanceChanged -= OnChapter_Changed;
                StartOpenAnimation();
            }
        }

        private void StartOpenAnimation()
        {
            BuyChapterButton.gameObject.SetActive(false);
            audioManager.PlaySFX(audioManager.ShowHideScreen, 1.5f); //play sound

            // The 1.5 second tween delay matches the sound delay; both halves take 0.5 seconds, so
            // the completion callback on the right half fires when the panel is fully open and
            // hides the broken lock.
            LeanTween.moveLocalX(Left, -5.15f, .5f).setDelay(1.5f).setEase(LeanTweenType.easeOutBack); //open from the left
            LeanTween.moveLocalX(Right, 5.15f, .5f).setDelay(1.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>  //open from the right
            {
                ResetLockBroken();
            }); 
        }
    }
}
