using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// Adds score, shows each amount where it was won, and shows the short banner messages of a
    /// level ("Level completed", "Time's up" …).
    /// </summary>
    public class ScoreManager : MonoSingleton<ScoreManager>
    {
        /// <summary>
        /// How long a banner stays, in seconds; the level waits 2 to 2.5 seconds after showing one.
        /// </summary>
        public float messageTime = 2f;

        private TextMesh _message;

        public void ShowMessage(string message)
        {
            if (_message == null)
            {
                GameObject go = new GameObject("ScoreMessage");
                go.transform.SetParent(transform, false);
                _message = go.AddComponent<TextMesh>();
            }

            LeanTween.cancel(_message.gameObject);
            Camera cam = Camera.main;
            _message.transform.position = cam != null ? cam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 20f)) : Vector3.zero;
            _message.text = message;
            _message.gameObject.SetActive(true);
            _message.transform.localScale = Vector3.zero;
            LeanTween.scale(_message.gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack);
            LeanTween.scale(_message.gameObject, Vector3.zero, 0.3f).setDelay(messageTime).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
            {
                _message.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// Adds the score to the level and shows the amount at the world position, in the colour,
        /// rising and fading away.
        /// </summary>
        public void AddScore(int score, Vector3 worldPosition, Color color)
        {
            GameObject label = new GameObject("Score+" + score);
            label.transform.position = worldPosition;
            TextMesh text = label.AddComponent<TextMesh>();
            text.text = score.ToString();
            text.color = color;
            LeanTween.moveY(label, worldPosition.y + 1.5f, 1f).setEase(LeanTweenType.easeOutCubic);
            LeanTween.alpha(label, 0, 0.5f).setDelay(0.5f).setOnComplete(() => Destroy(label));

            MonoSingleton<EventManager>.Instance.InvokeScoreEvent(ScoreEventType.Score_Added, score);
        }
    }
}
