/*
 * Drives a guide character's two speech balloons and can move the guide's renderers to another
 * sorting layer. Awake hides both balloons at zero scale. Speak and SpeakLeft activate one
 * balloon, grow it elastically to the given scale and set its wrapped text. CloseBalloon shrinks
 * only the main balloon and leaves it active.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Hexagon
{
    public class Guide : BaseMonoBehaviour
    {
        public GameObject SpeechBalloon;
        public GameObject SpeechBalloonLeft;


        public override void Awake()
        {
            base.Awake();

            SpeechBalloon.transform.localScale = Vector3.zero;
            SpeechBalloon.SetActive(false);

            SpeechBalloonLeft.transform.localScale = Vector3.zero;
            SpeechBalloonLeft.SetActive(false);
        }

        public void Speak(string message, Vector3 scale, float delay)
        {
            SpeechBalloon.SetActive(true);
            // Only this balloon supports a start delay; SpeakLeft begins at once.
            LeanTween.scale(SpeechBalloon, scale, 1).setDelay(delay).setEase(LeanTweenType.easeOutElastic);
            SpeechBalloon.GetComponentInChildren<WordWrap>().SetText(message);
        }

        public void SpeakLeft(string message, Vector3 scale)
        {
            SpeechBalloonLeft.SetActive(true);
            LeanTween.scale(SpeechBalloonLeft, scale, 1).setEase(LeanTweenType.easeOutElastic);
            SpeechBalloonLeft.GetComponentInChildren<WordWrap>().SetText(message);
        }

        public void CloseBalloon()
        {
            LeanTween.scale(SpeechBalloon, Vector3.zero, .5f).setEase(LeanTweenType.easeInBack);
        }


        /// <summary>
        /// Walks the hierarchy depth first, starting at this object when go is null; only
        /// descendants are changed, never go's own renderers.
        /// </summary>
        public void SetSortingLayer(string layer, GameObject go = null)
        {
            if (go == null)
                go = this.gameObject;

            foreach (Transform child in go.transform)
            {
                SpriteRenderer sr = child.GetComponent<SpriteRenderer>();
                if (sr)
                    sr.sortingLayerName = layer;

                MeshRenderer mr = child.GetComponent<MeshRenderer>();
                if (mr)
                    mr.sortingLayerName = layer;
               
                this.SetSortingLayer(layer, child.gameObject);
            }
        }
    }
}
