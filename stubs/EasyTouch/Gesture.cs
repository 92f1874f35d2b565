// Stand-in for EasyTouch's Gesture (HedgehogTeam.EasyTouch): what a touch event reports.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
	public class Gesture
	{
		/// <summary>The object under the touch, or null.</summary>
		public GameObject pickedObject;
		/// <summary>Screen position of the touch.</summary>
		public Vector2 position;
	}
}
