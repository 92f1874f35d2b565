// Stand-in for EasyTouch (HedgehogTeam.EasyTouch): the static touch events, raised by the host.
using System;
using UnityEngine;

namespace HedgehogTeam.EasyTouch
{
	public class EasyTouch
	{
		public static event Action<Gesture> On_TouchStart;
		public static event Action<Gesture> On_TouchUp;
		/// <summary>Never raised (the host drags with the mouse), so its listeners are not kept.</summary>
		public static event Action<Gesture> On_DragStart { add { } remove { } }

		static EasyTouch()
		{
			// Listeners of a reset world are gone.
			EngineHost.onReset += () =>
			{
				On_TouchStart = null;
				On_TouchUp = null;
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
	}
}
