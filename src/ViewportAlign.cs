/*
 * Pins this object each frame to an edge or corner point of the main camera's viewport, chosen by
 * Position. It then adds an offset and scales the object with the camera's orthographic size. Both
 * the offset and the scale use the factor size / ScaleFactor. With the default of 25 and a size of
 * 5, the object sits at 0.2 scale and its offsets shrink by the same 0.2.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Hexagon {
	public class ViewportAlign : BaseMonoBehaviour 
	{
		public AlignPosition Position;
		private AlignPosition _currentAlign = AlignPosition.NONE;
		private Vector3 _currentPosition = Vector3.zero;
		public float OffsetX, OffsetY, OffsetZ, ScaleFactor = 25;
		private float _camSize;
		
		public override void Update () {
			base.Update();
			_currentAlign = Position;
			_camSize = Camera.main.orthographicSize;
			Vector3 newPos = Vector3.zero;
			float scaleFactor = _camSize/ScaleFactor;
			// NONE or any other unlisted value leaves newPos at the world origin, so the object
			// sits at just the scaled offset.
			switch(_currentAlign)
			{
				case AlignPosition.TOP:
					// The viewport z is the negated camera z, so for a camera at z = -10 the point
					// lies on the z = 0 plane.
					newPos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1, Camera.main.transform.position.z*-1));
					break;
				case AlignPosition.TOP_LEFT:
					newPos = Camera.main.ViewportToWorldPoint(new Vector3(0, 1, Camera.main.transform.position.z*-1));
					break;
				case AlignPosition.TOP_RIGHT:
					newPos = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Camera.main.transform.position.z*-1));
					break;
				case AlignPosition.BOTTOM:
					newPos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0, Camera.main.transform.position.z*-1));
					break;
				case AlignPosition.BOTTOM_LEFT:
					newPos = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, Camera.main.transform.position.z*-1));
					break;
				case AlignPosition.BOTTOM_RIGHT:
					newPos = Camera.main.ViewportToWorldPoint(new Vector3(1, 0, Camera.main.transform.position.z*-1));
					break;
				case AlignPosition.LEFT:
					newPos = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.5f, Camera.main.transform.position.z*-1));
					break;
				case AlignPosition.RIGHT:
					newPos = Camera.main.ViewportToWorldPoint(new Vector3(1, 0.5f, Camera.main.transform.position.z*-1));
					break;
			}
			newPos += new Vector3(OffsetX, OffsetY, OffsetZ)*scaleFactor;
			transform.position = newPos;
			// Scale tracks the orthographic size, so zooming the camera keeps the object at a
			// constant on-screen size.
			transform.localScale = Vector3.one*scaleFactor;
			_currentPosition = transform.position;

		}
	}
}
