/*
 * Decides whether the current level has ended and why, and holds the outcome, title and messages
 * that are read once the level is over. CalculateStatus reads objectives, score and the remaining
 * moves or seconds from the level manager's current level. A bomb-explosion event ends the level
 * directly and asks the level manager to stop. The Ended flag guards both paths, so a level is
 * judged only once until Reset clears it. EndReason is left untouched by Reset and is overwritten
 * by each ending path.
 */
using System.Collections.Generic;

namespace Hexagon {
    public class LevelEndStatus
    {
        public enum LevelEndReason
        {
            None = 0,
            Objectives_Incomplete = 1,
            Bomb_Exploded = 2,
            Not_Enough_Score = 3
        }

        public LevelEndReason EndReason = LevelEndReason.None;
        public bool Completed;
        public bool Ended;
        public string Title = string.Empty;
        public List<string> Messages = new List<string>();

        /// <summary>
        /// Looked up through the singleton on every access, so no reference is cached between
        /// levels.
        /// </summary>
        private LevelManager levelManager { get { return MonoSingleton<LevelManager>.Instance; } }
        private EventManager eventManager { get { return MonoSingleton<EventManager>.Instance; } }
        private TextManager textManager { get { return MonoSingleton<TextManager>.Instance; } }

        /// <summary>
        /// Removing the handler before adding it keeps a single subscription from this object even
        /// if Init runs more than once.
        /// </summary>
        public void Init()
        {
            eventManager.OnPoint_Bomb_Exploded -= EventManager_OnPoint_Bomb_Exploded;
            eventManager.OnPoint_Bomb_Exploded += EventManager_OnPoint_Bomb_Exploded;
        }

        private void EventManager_OnPoint_Bomb_Exploded(Point point)
        {
            if (Ended)
            {
                return;
            }
            // Clears messages and the title left from an earlier status check before recording the
            // explosion.
            Reset();
            Ended = true;
            EndReason = LevelEndReason.Bomb_Exploded;
            Messages.Add("You're lost in darkness, wanderer");
            Completed = false;
            MonoSingleton<AudioManager>.Instance.PlaySFX(MonoSingleton<AudioManager>.Instance.LevelFailed, 0f);
            // For example, a level named Level12 gets the title Level 12 failed.
            Title = levelManager.currentLevel.name.Replace("Level", "Level ") + " failed";
            // Stops the level directly rather than waiting for the next CheckStatus call.
            levelManager.StopLevel();
        }

        public void Reset()
        {
            Ended = false;
            Completed = false;
            Title = string.Empty;
            Messages.Clear();
        }

        /// <summary>
        /// When no end condition holds, nothing changes and Ended stays false, so callers check
        /// Ended afterwards. CheckStatus in the level manager calls Reset first, so messages do not
        /// pile up between checks.
        /// </summary>
        public void CalculateStatus()
        {
            if (Ended)
            {
                return;
            }

            if (levelManager.currentLevel.hasObjectives)
            {
                // If there are no more objetives, show Level Completed label
                if (levelManager.currentLevel.remainingObjectives.Count == 0)
                {
                    Ended = true;
                    if (levelManager.currentLevel.currentScore >= levelManager.currentLevel.targetScore1 ||
                        levelManager.currentLevel.remainingObjectives.Count == 0)
                    {
                        Completed = true;
                        EndReason = LevelEndReason.None;
                    }
                    else
                    {
                        EndReason = LevelEndReason.Not_Enough_Score;
                        Messages.Add("You didn't reach the target score, wanderer");
                    }
                }
                else
                {
                    if ((levelManager.currentLevel.movesType == BaseLevel.NumMovesType.Moves && levelManager.currentLevel.numMoves == 0) ||
                        (levelManager.currentLevel.movesType == BaseLevel.NumMovesType.Time && levelManager.currentLevel.numSeconds == 0))
                    {
                        Ended = true;
                        EndReason = LevelEndReason.Objectives_Incomplete;
                        // Every objective in the list is asked for its failure message, not only
                        // the remaining ones. Identical texts are added once, so two objectives
                        // returning the same message give a single line.
                        levelManager.currentLevel.objectives.ForEach(delegate (IObjective objective)
                        {
                            if (Messages.IndexOf(objective.getFailedMessage()) == -1)
                            {
                                Messages.Add(objective.getFailedMessage());
                            }
                        });
                    }
                }
            }
            else
            {
                if ((levelManager.currentLevel.movesType == BaseLevel.NumMovesType.Moves && levelManager.currentLevel.numMoves == 0) ||
                    (levelManager.currentLevel.movesType == BaseLevel.NumMovesType.Time && levelManager.currentLevel.numSeconds == 0))
                {
                    Ended = true;
                    // For example, with targetScore1 of 1000 and a score of 950 when the moves run
                    // out, the level ends as Not_Enough_Score.
                    if (levelManager.currentLevel.currentScore >= levelManager.currentLevel.targetScore1)
                    {
                        Completed = true;
                        EndReason = LevelEndReason.None;
                    }
                    else
                    {
                        EndReason = LevelEndReason.Not_Enough_Score;
                        Messages.Add("You didn't reach the target score, wanderer");
                    }
                }
            }

            // A completed level saves its score and gets a completed title, while a failed one
            // plays the failure sound. If Ended is still false, neither branch runs.
            if (Ended && Completed)
            {
                levelManager.currentLevel.SaveCurrentScore();
                Title = levelManager.currentLevel.name.Replace("Level", "Level ") + " completed";
            }
            else if (Ended && Completed == false)
            {
                MonoSingleton<AudioManager>.Instance.PlaySFX(MonoSingleton<AudioManager>.Instance.LevelFailed, 0f);
                Title = levelManager.currentLevel.name.Replace("Level", "Level ") + " failed";
            }
        }
    }
}
