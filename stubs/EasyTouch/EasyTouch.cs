// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): the static touch events, raised by the host.
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
	public class EasyTouch
	{
		public delegate void TouchStartHandler(Gesture gesture);
		public delegate void TouchUpHandler(Gesture gesture);
		public delegate void DragStartHandler(Gesture gesture);

		public static event TouchStartHandler On_TouchStart;
		public static event TouchUpHandler On_TouchUp;
		public static event DragStartHandler On_DragStart;

		static EasyTouch()
		{
			// Listeners of a reset world are gone.
			EngineHost.onReset += () =>
			{
				On_TouchStart = null;
				On_TouchUp = null;
				On_DragStart = null;
			};
		}

		public static void RaiseTouchStart(Gesture g)
		{
			if (On_TouchStart != null)
			{
				On_TouchStart(g);
			}
		}

		public static void RaiseTouchUp(Gesture g)
		{
			if (On_TouchUp != null)
			{
				On_TouchUp(g);
			}
		}

		public static void RaiseDragStart(Gesture g)
		{
			if (On_DragStart != null)
			{
				On_DragStart(g);
			}
		}
	}
}
