/*
 * A tutorial tile that walks the player through earning a special point. In play mode it spawns a
 * guide and an animated hand over a rotatable card tile and listens to the event manager's level,
 * rotation, move and point events. The rotate handlers drive the hand and the tile arrows, and
 * starting a rotation also stops the card's pulse. A move is counted only while the line manager
 * reports a line being removed. The first counted move changes the guide's text and starts
 * listening for points being collected; a SpecialPoint3 point then triggers the guide's final
 * message and exit. RemoveEvents cancels the hand and card tweens, destroys the spawned objects
 * and removes all six handlers.
 */
using Hexagon;
using HedgehogTeam.EasyTouch;
using System;
using UnityEngine;

namespace Hexagon
{
    [Serializable]
    public class SpecialPointTutorial : BaseTile
    {
        /// <summary>
        /// Set in UpdateSkin, and it must already be set when Init's play-mode block pulses the
        /// card.
        /// </summary>
        private SpriteRenderer _cardSprite;
        private GameObject _guide;
        private GameObject _tutorialHand;
        private Vector3 _initHandPosition;
        private Vector3 _initCardScale;
        private SpriteRenderer _leftArrow;
        private SpriteRenderer _rightArrow;
        /// <summary>
        /// Counts only moves made while a line was being removed; isMet needs 3.
        /// </summary>
        private int _amountRotates = 0;
        /// <summary>
        /// LeanTween id of the hand's current sideways tween, or -1 when none is held.
        /// </summary>
        private int _pingpongTweenId = -1;

        public override void Init(Tile tile)
        {
            base.Init(tile);

            if (Application.isPlaying)
            {
                AddRotation();

                _guide = GameObject.Instantiate(levelManager.currentLevelConfig.GetChapter().ChapterGuide);
                // Viewport (0,1) is the top-left of the screen, so the guide starts 4 units above
                // view and slides down when play begins.
                Vector3 topOfScreen = Camera.main.ViewportToWorldPoint(new Vector3(0f, 1f));
                _guide.transform.position = new Vector3(tile.transform.position.x, topOfScreen.y + 4f, -5f);
                _guide.GetComponent<Guide>().SpeakLeft("Place your finger on the card in the center of the hexagon.", Vector3.one);

                _tutorialHand = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/TutorialHand"));
                _tutorialHand.transform.position = new Vector3(tile.transform.position.x, tile.transform.position.y - 2f, -5f);
                // The hand stays at zero scale until the level starts playing.
                _tutorialHand.transform.localScale = Vector3.zero;
                _initHandPosition = _tutorialHand.transform.position;

                _leftArrow = tile.transform.Find("base/ArrowLeft/Inline").GetComponent<SpriteRenderer>();
                _rightArrow = tile.transform.Find("base/ArrowRight/Inline").GetComponent<SpriteRenderer>();

                eventManager.OnLevel_Start_Playing += EventManager_OnLevel_Start_Playing;
                eventManager.OnTile_StartRotate += EventManager_OnTile_StartRotate;
                eventManager.OnTile_UpdateRotate += EventManager_OnTile_UpdateRotate;
                eventManager.OnTile_StopRotate += EventManager_OnTile_StopRotate;
                eventManager.OnTile_MoveUsed += EventManager_OnTile_MoveUsed;

                // This pulse runs until a rotation starts on this tile or RemoveEvents cancels it.
                LeanTween.scale(_cardSprite.gameObject, _cardSprite.transform.localScale * 1.15f, 0.5f)
                    .setLoopPingPong();
            }
        }

        private void EventManager_OnLevel_Start_Playing()
        {
            // The guide moves to 6 units above the tile after 0.5s, and the hand grows to full
            // size 0.3s later.
            float y = tile.transform.position.y + 6f;

            LeanTween.moveY(_guide, y, 1.0f).setDelay(0.5f).setEase(LeanTweenType.easeOutBack);
            LeanTween.scale(_tutorialHand, Vector3.one, 1.0f).setDelay(0.8f).setEase(LeanTweenType.easeInOutBack);
        }

        private void EventManager_OnTile_UpdateRotate(Tile tile, float amount)
        {
            if (tile == this.tile)
            {
                // A nonzero drag hides the hand and stops its sideways loop.
                if (amount != 0f)
                {
                    LeanTween.scale(_tutorialHand, Vector3.zero, 0.1f);
                    LeanTween.cancel(_tutorialHand, _pingpongTweenId);
                    _pingpongTweenId = -1;
                }
            }
        }

        private void EventManager_OnTile_StartRotate(Tile tile, float amount)
        {
            if (tile == this.tile)
            {
                // During a drag the guide rises to 8.5 units above the tile.
                float y = this.tile.transform.position.y + 8.5f;

                LeanTween.moveY(_guide, y, 0.5f).setDelay(0f).setEase(LeanTweenType.easeOutCubic);
                if (_amountRotates == 0)
                {
                    _guide.GetComponent<Guide>().SpeakLeft("Great! Now connect all 6 blue points and receive a special point!", Vector3.one);
                }

                // The hand moves 2 units left in 0.5s, then ping-pongs to 2.8 units right of its
                // start every 1s. The id is overwritten in the callback so cancels hit the running
                // tween.
                _pingpongTweenId = LeanTween.moveX(_tutorialHand, _initHandPosition.x - 2f, 0.5f).setOnComplete(() =>
                {
                    _pingpongTweenId = LeanTween.moveX(_tutorialHand, _initHandPosition.x + 2.8f, 1.0f).setLoopPingPong().id;
                }).id;

                // Stop card pulsing when rotation starts, if not already stopped
                if (_cardSprite && _cardSprite.gameObject)
                {
                    LeanTween.cancel(_cardSprite.gameObject);
                    // The scale is reset to exactly one, not to its value before pulsing, so a
                    // card skin with another base scale ends up at one.
                    _cardSprite.gameObject.transform.localScale = Vector3.one;
                }

                
                _leftArrow.gameObject.SetActive(false);
                _rightArrow.gameObject.SetActive(false);

            }
        }

        private void EventManager_OnTile_StopRotate(Tile tile, float amount)
        {
            if (tile == this.tile)
            {
                // The arrows come back, and the hand returns to its starting x in 0.1s.
                _leftArrow.gameObject.SetActive(true);
                _rightArrow.gameObject.SetActive(true);

                LeanTween.moveX(_tutorialHand, _initHandPosition.x, 0.1f);
                LeanTween.cancel(_tutorialHand, _pingpongTweenId);
                _pingpongTweenId = -1;
            }
        }

        private void EventManager_OnTile_MoveUsed(Tile tile, float amount)
        {
            if (tile == this.tile)
            {
                // Each move used flips the card between the default card and the chapter card,
                // whether or not the move counts.
                if (_cardSprite.sprite == levelManager.tileDefaultCard)
                {
                    _cardSprite.sprite = levelManager.currentLevelConfig.GetChapter().tileChapterCard;
                }
                else
                {
                    _cardSprite.sprite = levelManager.tileDefaultCard;
                }


                // Only count point if rotate was removing a line
                if (lineManager.isRemoving)
                {
                    // For example, a rotation that completes no line flips the card but leaves the
                    // count and the guide's text unchanged.
                    _amountRotates++;

                    // Only the first counted move changes anything here.
                    switch (_amountRotates)
                    {
                        case 0:

                            break;

                        case 1:
                            _guide.GetComponent<Guide>().SpeakLeft("Nice, now connect the specialpoint with 3 other blue points.", Vector3.one);

                            // Removing before adding leaves at most one subscription, however many
                            // times this runs.
                            eventManager.OnPoint_Begin_Collecting -= EventManager_OnPoint_Begin_Collecting;
                            eventManager.OnPoint_Begin_Collecting += EventManager_OnPoint_Begin_Collecting;
                            break;
                    }
                }
            }
        }

        private void EventManager_OnPoint_Begin_Collecting(Point point)
        {
            // Null point or data is ignored, and the exact type comparison means a subclass of
            // SpecialPoint3 does not trigger the message.
            if (point && point.pointData && point.pointData.GetType() == typeof(SpecialPoint3))
            {
                // Unsubscribing on the first match makes the closing message play only once.
                eventManager.OnPoint_Begin_Collecting -= EventManager_OnPoint_Begin_Collecting;

                if (_guide)
                {
                    _guide.GetComponent<Guide>().SpeakLeft("Well done! There are two more specialpoints to discover. Create bigger lines to find them!", Vector3.one);
                    // After 5s the left speech balloon shrinks over 0.75s, and then the whole
                    // guide shrinks over 1s, roughly 6.75s after the match.
                    LeanTween.scale(_guide.GetComponent<Guide>().SpeechBalloonLeft, Vector3.zero, 0.75f).setEase(LeanTweenType.easeInBack).setDelay(5f).setOnComplete(() =>
                    {
                        LeanTween.scale(_guide, Vector3.zero, 1.0f).setEase(LeanTweenType.easeInBack);
                    });
                }
            }
        }

        public override void RemoveEvents(EventManager eManager)
        {
            if (_pingpongTweenId > -1)
            {
                LeanTween.cancel(_tutorialHand, _pingpongTweenId);
                _pingpongTweenId = -1;
            }

            // This also catches a card that is still pulsing because no rotation ever started.
            if (_cardSprite && _cardSprite.gameObject)
            {
                LeanTween.cancel(_cardSprite.gameObject);
            }

            if (Application.isPlaying)
            {
                UnityEngine.Object.Destroy(_guide);
                UnityEngine.Object.Destroy(_tutorialHand);
            }

            // The point handler may still be attached if no special point was ever collected, so
            // it is removed here as well.
            eManager.OnPoint_Begin_Collecting -= EventManager_OnPoint_Begin_Collecting;
            eManager.OnLevel_Start_Playing -= EventManager_OnLevel_Start_Playing;
            eManager.OnTile_StartRotate -= EventManager_OnTile_StartRotate;
            eManager.OnTile_UpdateRotate -= EventManager_OnTile_UpdateRotate;
            eManager.OnTile_StopRotate -= EventManager_OnTile_StopRotate;
            eManager.OnTile_MoveUsed -= EventManager_OnTile_MoveUsed;

            base.RemoveEvents(eManager);
        }

        public override void UpdateSkin()
        {
            base.UpdateSkin();
            _cardSprite = tile.transform.Find("base/Card").GetComponent<SpriteRenderer>();
        }

        protected override void OnEnable()
        {
            // Selects the default tile prefab path as this tile's skin.
            SkinPath = "Prefabs/Tiles/Default";
        }

        public string getDescription()
        {
            return "Connect 4 points...";
        }

        public string getFailedMessage()
        {
            return "Oops, can you count to 4?!";
        }

        public string getSuccessMessage()
        {
            return "Well done! You turned your destiny!";
        }

        public bool isMet()
        {
            // True once three or more moves have been counted.
            if (_amountRotates >= 3)
            {
                return true;
            }

            return false;
        }
    }
}
