/*
 * On tap, slides the main container to x = -20 over one second with a back-out ease. It also
 * disables its own collider so it cannot be tapped again. When the slide completes, level-select
 * scrolling is enabled.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

namespace Hexagon {
	public class BtnStart : ButtonBase {
		private bool _clicked, _animating, _animated;

		public override void Start ()
		{
			base.Start();
			OnClickHandler = OnClick_Start;
		}

		void OnClick_Start (HedgehogTeam.EasyTouch.Gesture gesture)
		{
			_clicked = true;
			LeanTween.moveX(screenManager.mainContainer,-20, 1f)
			.setEase(LeanTweenType.easeOutBack)
			.setOnComplete(()=>
			               {
				screenManager.levelSelect.EnableScroll();
				_animated = true;
				_animating = false;
			})
			.setOnStart(()=>_animating = true);
			GetComponent<CircleCollider2D>().enabled = false;

			screenManager.levelSelect.UpdateGuide();
		}
	}
	
}
