/*
 * Gives a touch button a press-and-release animation and a click callback, using EasyTouch
 * gestures and LeanTween scaling. A touch that starts on this object shrinks the button and its
 * optional Background and Icon children, hides the Shadow child, and subscribes to touch up for
 * that one press. Touch up restores the scales with an elastic ease and plays the click sound if
 * the finger lifted over this button. When the root tween finishes, it clears the pressed flag and
 * invokes OnClickHandler. The _isClicking flag ignores new presses until that tween completes.
 */
using Hexagon;
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Hexagon
{
    public class ButtonBase : BaseMonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Invoked only after the 0.4s release tween ends, and only if the touch ended over this
        /// button.
        /// </summary>
        public UnityEngine.Events.UnityAction<Gesture> OnClickHandler;

        private GameObject _background;
        private GameObject _shadow;
        private GameObject _icon;
        private bool _isClicking;

        /// <summary>
        /// These are the rest scales restored on release. The root scale is captured once in Awake;
        /// the child scales are captured at each press.
        /// </summary>
        private Vector3 _initialScale = Vector3.one;
        private Vector3 _initialScaleBackground = Vector3.one;
        private Vector3 _initialScaleIcon = Vector3.one;

        #endregion

        #region MonoBehaviour

        public override void Awake()
        {
            base.Awake();

            _initialScale = this.transform.localScale;

            // Each child is optional, and a missing one just skips its part of the animation.
            if (this.gameObject.transform.Find("Background"))
            {
                _background = this.gameObject.transform.Find("Background").gameObject;
            }

            if (this.gameObject.transform.Find("Shadow"))
            {
                _shadow = this.gameObject.transform.Find("Shadow").gameObject;
            }

            if (this.gameObject.transform.Find("Icon"))
            {
                _icon = this.gameObject.transform.Find("Icon").gameObject;
            }

            // Touch start is a global EasyTouch event, so every button receives every touch and
            // filters on pickedObject.
            EasyTouch.On_TouchStart += EasyTouch_On_TouchStart;
        }

        void EasyTouch_On_TouchUp(Gesture gesture)
        {
            // Unsubscribing at once means touch up is handled only once per press that began on
            // this button.
            EasyTouch.On_TouchUp -= EasyTouch_On_TouchUp;

            if (_background != null)
            {
                LeanTween.scale(_background, _initialScaleBackground, 0.4f).setEase(LeanTweenType.easeOutElastic);
            }

            if (_shadow != null)
            {
                _shadow.SetActive(true);
            }

            if (_icon != null)
            {
                LeanTween.scale(_icon, _initialScaleIcon, 0.4f).setEase(LeanTweenType.easeOutElastic);
            }

            // Releasing somewhere else still restores the visuals, but it plays no sound and fires
            // no click.
            if (gesture.pickedObject == this.gameObject)
            {
                audioManager.PlaySFX(audioManager.ButtonClick, 0f);
            }

            // This returns to the scale taken in Awake rather than the scale at press time, so
            // quick repeated presses do not shrink the button step by step.
            LeanTween.scale(this.gameObject, _initialScale, 0.4f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
            {
                _isClicking = false;

                if (gesture.pickedObject == this.gameObject && OnClickHandler != null)
                {
                    OnClickHandler.Invoke(gesture);
                }
            });
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Both handlers are static-event subscriptions, so they are removed here to stop
            // EasyTouch from calling into a destroyed button.
            EasyTouch.On_TouchStart -= EasyTouch_On_TouchStart;
            EasyTouch.On_TouchUp -= EasyTouch_On_TouchUp;
        }

        void EasyTouch_On_TouchStart(Gesture gesture)
        {
            if (gesture.pickedObject == this.gameObject && !_isClicking)
            {
                _isClicking = true;

                if (_background != null)
                {
                    // The scale is read before shrinking. For example, a background at 1.0 goes to
                    // 0.95 over 0.1s and is later restored to 1.0.
                    _initialScaleBackground = _background.transform.localScale;
                    LeanTween.scale(_background, _background.transform.localScale * 0.95f, 0.1f).setEase(LeanTweenType.easeOutBack);
                }

                if (_shadow != null)
                {
                    _shadow.SetActive(false);
                }

                if (_icon != null)
                {
                    _initialScaleIcon = _icon.transform.localScale;
                    LeanTween.scale(_icon, _icon.transform.localScale * 0.9f, 0.1f).setEase(LeanTweenType.easeInOutBack);
                }

                EasyTouch.On_TouchUp += EasyTouch_On_TouchUp;

                // The root shrinks only slightly, to 0.98 of its current scale, compared with 0.95
                // for the background and 0.9 for the icon.
                LeanTween.scale(this.gameObject, this.transform.localScale * 0.98f, 0.1f).setEase(LeanTweenType.easeOutBack);
            }
        }

        #endregion
    }
}
