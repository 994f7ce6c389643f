/*
 * Builds the pre-level briefing card from the current level and chapter, and hands control to the
 * level manager when the player starts. On each runtime enable it swaps in the chapter card,
 * scales the whole screen to the camera, fills in the chapter, trial and objective text, and shows
 * either a move count or a time limit. LeanTween drives the pop-in of the score and moves values,
 * the rocking moves icon and the pulsing start button. Both exit paths cancel the looping tweens
 * so they do not keep running on a hidden screen. Start hides the hint and starts the level; close
 * returns to level select.
 */
using System;
using System.Collections.Generic;
using Hexagon;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Hexagon
{
    public class LevelStartScreen : BaseScreen
    {
        public ButtonBase CloseButton;
        public ButtonBase StartButton;
        public TextMesh DomainText;
        public TextMesh LevelText;
        public WordWrap ObjectiveContainer;
        public TextMesh ScorePoints;
        public TextMesh MovesTimeLabel;
        public TextMesh MovesTime;
        public GameObject MovesIcon;
        public GameObject TimeIcon;
        public TextMesh ChapterText;
        public GameObject Image;
        public GameObject LeftIcon;
        public GameObject RightIcon;
        public GameObject Line;

        private GameObject _chapterCard;
        /// <summary>
        /// Cleared on each enable before the objectives are scanned; matching is by exact runtime
        /// type.
        /// </summary>
        private List<Type> _objectiveTypes = new List<Type>();

        public override void Awake()
        {
            base.Awake();
        }

        public override void Start()
        {
            base.Start();

            CloseButton.OnClickHandler = CloseScreen;
            StartButton.OnClickHandler = ShowStart;
        }

        public void ShowStart(Gesture gesture)
        {
            FindObjectOfType<Header>().HideHint();

            screenManager.ToggleLevelStartScreen(false);
            levelManager.StartLevel();

            LeanTween.cancel(MovesIcon);
            LeanTween.cancel(StartButton.gameObject);
        }

        public void CloseScreen(Gesture gesture)
        {
            FindObjectOfType<Header>().BackToLevelSelect();

            // Collapsed to zero scale so these values start hidden if the screen is shown again.
            ScorePoints.transform.localScale = Vector3.zero;
            MovesTime.transform.localScale = Vector3.zero;

            LeanTween.cancel(MovesIcon);
            LeanTween.cancel(StartButton.gameObject);
        }

        public override void OnEnable()
        {
            base.OnEnable();

            // Setup runs only in play mode; outside it the method does nothing beyond the base
            // call.
            if(Application.isPlaying)
            {
                if(levelManager.loadedLevel == null) return;
                
                if(_chapterCard != null)
                {
                    Destroy(_chapterCard);
                    _chapterCard = null;
                }

                _chapterCard = Instantiate(levelManager.currentLevelConfig.GetChapter().ChapterCard);
                _chapterCard.transform.SetParent(transform.FindChild("Chapter"), false);
                _chapterCard.transform.localPosition = Vector3.zero;
                
                // The screen's scale follows the camera: an orthographic size of 10 gives scale 1,
                // and a size of 12 gives 1.2.
                float factor = Camera.main.orthographicSize / 10f;
                transform.localScale = Vector3.one * factor;

                DomainText.text = levelManager.currentLevelConfig.GetChapter().DomainTitle;

                Image.gameObject.GetComponent<SpriteRenderer>().sprite = levelManager.currentLevelConfig.GetChapter().ChapterImage;
                LeftIcon.gameObject.GetComponent<SpriteRenderer>().sprite = levelManager.currentLevelConfig.GetChapter().ChapterIcon;
                RightIcon.gameObject.GetComponent<SpriteRenderer>().sprite = levelManager.currentLevelConfig.GetChapter().ChapterIcon;
                Line.gameObject.GetComponent<SpriteRenderer>().color = levelManager.currentLevelConfig.GetChapter().ChapterColor;
                // The digits come from the asset name: "Chapter03" loses "Chapter" to leave "03",
                // the leading zero is trimmed, and the label reads "Chapter 3". The trial label
                // works the same way, so "Level012" becomes "Trial 12".
                ChapterText.text = "Chapter " + levelManager.currentLevelConfig.GetChapter().Name.Replace("Chapter", string.Empty).TrimStart(new Char [] {'0'});
                LevelText.text = "Trial " + levelManager.loadedLevel.name.Replace("Level", string.Empty).TrimStart(new Char [] {'0'});
                
                _objectiveTypes.Clear();

                // The target score is written first so the no-objectives branch can measure its
                // length; levels with objectives blank it.
                ScorePoints.text = levelManager.currentLevel.targetScore1.ToString();
                ScorePoints.transform.localScale = Vector3.zero;
                string objectiveText = string.Empty;
                if(levelManager.currentLevel.hasObjectives)
                {
                    ScorePoints.text = string.Empty;
                    // Each kind of objective is described once, one line each.
                    levelManager.currentLevel.objectives.ForEach((objective) => {
                        if(_objectiveTypes.IndexOf(objective.GetType()) == -1)
                        {
                            _objectiveTypes.Add(objective.GetType());
                            objectiveText += (objectiveText.Length > 0 ? "\n" : string.Empty) + objective.getDescription();
                        }
                    });
                }
                else
                {
                    objectiveText = "Reach a score of";
                    LeanTween.scale(ScorePoints.gameObject, Vector3.one * 0.07f, 0.2f).setEase(LeanTweenType.easeOutBack).setDelay(0.6f);
                    // A dot goes before the last three digits: "12500" has length 5, so "." is
                    // inserted at index 2, giving "12.500".
                    if(ScorePoints.text.Length >= 4)
                    {
                        ScorePoints.text = levelManager.currentLevel.targetScore1.ToString().Insert(ScorePoints.text.Length - 3, ".");
                    }
                }
                ObjectiveContainer.SetText(objectiveText);

                if(levelManager.currentLevel.movesType == BaseLevel.NumMovesType.Moves)
                {
                    MovesTimeLabel.text = "Moves";
                    MovesTime.text = levelManager.currentLevel.numMoves.ToString();
                    MovesIcon.SetActive(true);
                    TimeIcon.SetActive(false);

                    // The icon starts at +10 degrees and ping-pongs to -10 over one second each
                    // way, so it rocks until its tween is cancelled.
                    MovesIcon.transform.localRotation = Quaternion.Euler(0, 0, 10);
                    LeanTween.rotateLocal(MovesIcon, new Vector3(0, 0, -10), 1).setEase(LeanTweenType.easeInOutCubic).setLoopPingPong();
                }
                else
                {
                    MovesTimeLabel.text = "Time";

                    // Seconds are shown as minutes and zero-padded seconds: 90 gives "1:30" and
                    // 605 gives "10:05".
                    TimeSpan t = new TimeSpan(0, 0, levelManager.currentLevel.numSeconds);
                    MovesTime.text = string.Format("{0}:{01:00}", (int)t.TotalMinutes, t.Seconds);
                    
                    TimeIcon.SetActive(true);
                    MovesIcon.SetActive(false);
                }
                MovesTime.transform.localScale = Vector3.zero;
                LeanTween.scale(MovesTime.gameObject, Vector3.one * 0.07f, 0.2f).setEase(LeanTweenType.easeOutBack).setDelay(0.7f);

                // Scale is reset before the pulse tween, so it always swings between 1 and 1.1
                // whatever scale an earlier tween left behind.
                StartButton.transform.localScale = Vector3.one;

                LeanTween.scale(StartButton.gameObject, Vector3.one * 1.1f, 0.5f).setEase(LeanTweenType.linear).setLoopPingPong();
            }
        }
    }
}
