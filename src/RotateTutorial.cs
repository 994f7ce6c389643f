/*
 * A tutorial objective tile that teaches turning a card. In play mode it spawns a guide character
 * and an animated hand, registers itself as a level objective, and listens to the event manager's
 * level and tile-rotation events. The start, update and stop rotate handlers move or hide the hand
 * and toggle the tile's arrows during a drag. Each move used on the tile flips the card sprite and
 * advances a counter; the first three moves award score and change the guide's text. isMet reports
 * success once three moves are counted. RemoveEvents cancels the tweens, destroys the spawned
 * objects and unsubscribes.
 */
using Hexagon;
using HedgehogTeam.EasyTouch;
using System;
using UnityEngine;

namespace Hexagon
{
    [Serializable]
    public class RotateTutorial : BaseTile, IObjective
    {
        /// <summary>
        /// Set in UpdateSkin. Init's card pulse dereferences it, so it must already be set when
        /// Init's play-mode block runs.
        /// </summary>
        private SpriteRenderer _cardSprite;
        private GameObject _guide;
        private GameObject _tutorialHand;
        private Vector3 _initHandPosition;
        private Vector3 _initCardScale;
        private SpriteRenderer _leftArrow;
        private SpriteRenderer _rightArrow;
        /// <summary>
        /// Number of moves used on this tile. It drives the guide's messages and isMet, which needs
        /// at least 3.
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
                // the visible area and slides in when play begins.
                Vector3 topOfScreen = Camera.main.ViewportToWorldPoint(new Vector3(0f, 1f));
                _guide.transform.position = new Vector3(tile.transform.position.x, topOfScreen.y + 4f, -5f);
                _guide.GetComponent<Guide>().SpeakLeft("Place your finger on the card in the center of the hexagon.", Vector3.one);

                levelManager.currentLevel.RegisterObjective(this);

                _tutorialHand = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/TutorialHand"));
                _tutorialHand.transform.position = new Vector3(tile.transform.position.x, tile.transform.position.y - 2f, -5f);
                // The hand starts at zero scale and stays invisible until the level starts
                // playing.
                _tutorialHand.transform.localScale = Vector3.zero;
                _initHandPosition = _tutorialHand.transform.position;

                _leftArrow = tile.transform.Find("base/ArrowLeft/Inline").GetComponent<SpriteRenderer>();
                _rightArrow = tile.transform.Find("base/ArrowRight/Inline").GetComponent<SpriteRenderer>();

                eventManager.OnLevel_Start_Playing += EventManager_OnLevel_Start_Playing;
                eventManager.OnTile_StartRotate += EventManager_OnTile_StartRotate;
                eventManager.OnTile_UpdateRotate += EventManager_OnTile_UpdateRotate;
                eventManager.OnTile_StopRotate += EventManager_OnTile_StopRotate;
                eventManager.OnTile_MoveUsed += EventManager_OnTile_MoveUsed;

                // The card pulses between its current scale and 1.15 times that scale until
                // RemoveEvents cancels the tweens on it.
                LeanTween.scale(_cardSprite.gameObject, _cardSprite.transform.localScale * 1.15f, 0.5f)
                    .setLoopPingPong();
            }
        }

        private void EventManager_OnLevel_Start_Playing()
        {
            // The guide slides down to 6 units above the tile after 0.5s, and the hand grows in
            // 0.3s later.
            float y = tile.transform.position.y + 6f;

            LeanTween.moveY(_guide, y, 1.0f).setDelay(0.5f).setEase(LeanTweenType.easeOutBack);
            LeanTween.scale(_tutorialHand, Vector3.one, 1.0f).setDelay(0.8f).setEase(LeanTweenType.easeInOutBack);
        }

        private void EventManager_OnTile_UpdateRotate(Tile tile, float amount)
        {
            if (tile == this.tile)
            {
                // Any nonzero drag hides the hand and stops its sideways loop, while an update
                // with zero amount leaves the hand alone.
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
                // During a drag the guide rises to 8.5 units above the tile, higher than the 6
                // units used at level start.
                float y = this.tile.transform.position.y + 8.5f;

                LeanTween.moveY(_guide, y, 0.5f).setDelay(0f).setEase(LeanTweenType.easeOutCubic);
                if (_amountRotates == 0)
                {
                    _guide.GetComponent<Guide>().SpeakLeft("Great! Now drag left or right to turn the card and change your destiny!", Vector3.one);
                }

                // The hand moves 2 units left in 0.5s, then a 1s ping-pong to 2.8 units right of
                // its start begins. The stored id is overwritten in the callback so later cancels
                // target whichever tween is current.
                _pingpongTweenId = LeanTween.moveX(_tutorialHand, _initHandPosition.x - 2f, 0.5f).setOnComplete(() =>
                {
                    _pingpongTweenId = LeanTween.moveX(_tutorialHand, _initHandPosition.x + 2.8f, 1.0f).setLoopPingPong().id;
                }).id;

                _leftArrow.gameObject.SetActive(false);
                _rightArrow.gameObject.SetActive(false);

            }
        }

        private void EventManager_OnTile_StopRotate(Tile tile, float amount)
        {
            if (tile == this.tile)
            {
                _leftArrow.gameObject.SetActive(true);
                _rightArrow.gameObject.SetActive(true);

                // The hand snaps back to its starting x in 0.1s.
                LeanTween.moveX(_tutorialHand, _initHandPosition.x, 0.1f);
                LeanTween.cancel(_tutorialHand, _pingpongTweenId);
                _pingpongTweenId = -1;
            }
        }

        private void EventManager_OnTile_MoveUsed(Tile tile, float amount)
        {
            if (tile == this.tile)
            {
                // Each move flips the card between the default card and the chapter's card.
                if (_cardSprite.sprite == levelManager.tileDefaultCard)
                {
                    _cardSprite.sprite = levelManager.currentLevelConfig.GetChapter().tileChapterCard;
                }
                else
                {
                    _cardSprite.sprite = levelManager.tileDefaultCard;
                }

                _amountRotates++;

                // Moves 1 to 3 each give a new message and 100 points; later moves only flip the
                // card.
                switch (_amountRotates)
                {
                    case 0:

                        break;

                    case 1:
                        // Subtracting (0,0,-15) raises z by 15, so the score popup appears at the
                        // tile's x and y, in front along z.
                        MonoSingleton<ScoreManager>.Instance.AddScore(100, tile.transform.position - new Vector3(0f, 0f, -15f), ColorUtil.HexToColor("FFC508"));
                        _guide.GetComponent<Guide>().SpeakLeft("You did it! Practice a bit more...", Vector3.one);
                        break;

                    case 2:
                        MonoSingleton<ScoreManager>.Instance.AddScore(100, tile.transform.position - new Vector3(0f, 0f, -15f), ColorUtil.HexToColor("FFC508"));
                        _guide.GetComponent<Guide>().SpeakLeft("Fantastic! One more time", Vector3.one);
                        break;
                    case 3:
                        _guide.GetComponent<Guide>().SpeakLeft("Awesome, you got the basics of turning your destiny!", Vector3.one);
                        MonoSingleton<ScoreManager>.Instance.AddScore(100, tile.transform.position - new Vector3(0f, 0f, -15f), ColorUtil.HexToColor("FFC508"));

                        break;
                    default:
                        break;
                }
            }
        }

        public override void RemoveEvents(EventManager eManager)
        {
            // The hand tween is cancelled only while an id is held.
            if (_pingpongTweenId > -1)
            {
                LeanTween.cancel(_tutorialHand, _pingpongTweenId);
                _pingpongTweenId = -1;
            }

            if (_cardSprite && _cardSprite.gameObject)
            {
                LeanTween.cancel(_cardSprite.gameObject);
            }

            // The guide and hand are destroyed only in play mode, which is the only mode where
            // Init creates them.
            if (Application.isPlaying)
            {
                UnityEngine.Object.Destroy(_guide);
                UnityEngine.Object.Destroy(_tutorialHand);
            }

            // In C#, removing a handler that was never added does nothing, so this is harmless in
            // edit mode, where Init subscribed nothing.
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
            return "The basics...";
        }

        public string getFailedMessage()
        {
            return "Oops, you didn't even complete the basics...";
        }

        public string getSuccessMessage()
        {
            return "Well done!";
        }

        /// <summary>
        /// True once three or more moves have been used on this tile.
        /// </summary>
        public bool isMet()
        {
            if (_amountRotates >= 3)
            {
                return true;
            }

            return false;
        }
    }
}
