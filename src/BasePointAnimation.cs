/*
 * Yieldable wait for point animations: subclasses start tweens in their constructors and call
 * AnimationComplete from the last tween callback, which releases a yielding coroutine shortly
 * after.
 */
using System;
using UnityEngine;

namespace Hexagon
{
    public class BasePointAnimation : CustomYieldInstruction
    {
        bool _animationComplete = false;
        float _waitTime;

        public BasePointAnimation(Point point, float delay) { }
        public BasePointAnimation(StaticPoint point, float delay) { }

        /// <summary>
        /// True until AnimationComplete runs, then for 0.1 s more: completing at Time.time 4.0 sets
        /// _waitTime to 4.1, so the waiter is released from 4.1 on.
        /// </summary>
        public override bool keepWaiting
        {
            get
            {
                if (_animationComplete)
                {
                    return Time.time < _waitTime;
                }
                else
                {
                    return true;
                }
            }
        }

        protected void AnimationComplete()
        {
            _waitTime = Time.time + 0.1f;
            _animationComplete = true;

        }

        public static void StandardCollectAnimation(Point point, float delay, Action onComplete)
        {
            // Shrinks the point to zero in 0.2 s, then a zero-to-zero 0.3 s tween acts as a pause
            // before onComplete; during level creation both steps take no time.
            LeanTween.scale(point.gameObject, new Vector3(0, 0, 0), LevelManager.Instance.isCreatingLevel ? 0 : 0.2f).setDelay(delay).setOnComplete(()=> {
                LeanTween.scale(point.gameObject, Vector3.zero, LevelManager.Instance.isCreatingLevel ? 0 : 0.3f).setOnComplete(onComplete);
            });
        }
    }
}
