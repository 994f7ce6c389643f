/*
 * Pause dialog for a running level. The close and play buttons both just close it, while quit
 * records a "stopped" message in the level's end status, ends the level and then closes.
 */
using Hexagon;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Hexagon
{
    public class LevelStopScreen : BaseScreen
    {
        public ButtonBase CloseButton;
        public ButtonBase QuitButton;
        public ButtonBase PlayButton;

        private GameObject _overlay;

        public override void Awake()
        {
            base.Awake();
        }

        public override void Start()
        {
            base.Start();

            CloseButton.OnClickHandler = Close;
            QuitButton.OnClickHandler = QuitLevel;
            PlayButton.OnClickHandler = Close;
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }

        public void QuitLevel(Gesture gesture)
        {
            // Added before EndLevel so the message is already in the end status when the level
            // ends.
            levelManager.levelEndStatus.Messages.Add("You stopped this level.");
            levelManager.EndLevel();
            Close(null);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
