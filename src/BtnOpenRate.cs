/*
 * Listens to every simple tap globally. When the tapped object is this one, it resets the rating
 * state and shows a confirmation message. The subscription made in Start is removed in OnDestroy.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

namespace Hexagon {
	public class BtnOpenRate : BaseMonoBehaviour {
		public override void Start ()
		{
			base.Start();
			EasyTouch.On_SimpleTap += EasyTouch_On_SimpleTap;
		}

		void EasyTouch_On_SimpleTap (Gesture gesture)
		{
			if(gesture.pickedObject == gameObject)
			{
				UniRate.Instance.Reset();
				ScoreManager.Instance.ShowMessage("Rating reset");
			}
		}

		public override void Update ()
		{
			base.Update ();
		}	

		public override void OnDestroy ()
		{
			base.OnDestroy ();
			EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
		}
	}
}
