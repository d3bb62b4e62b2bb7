/*
 * Treats the left mouse button as a single touch. A touch counts while the button is held or on
 * the frame it is released, and the touch point is always the mouse position, whatever index is
 * asked for. The step comes from the button's down and up events, and a touch counts as inside the
 * UI whenever UiMgr reports an exclusive page.
 */
using UnityEngine;

namespace OGameA
{
	public enum TouchStep { FirstDown, Moving, LastUp }

	public static class InputMgr
	{
		public static int NowTouchCount
		{
			get { return Input.GetMouseButton(0) || Input.GetMouseButtonUp(0) ? 1 : 0; }
		}

		public static bool FlagTouchedInUI
		{
			get { return UiMgr.Me.FlagExclusive; }
		}

		public static Vector2 SecNowPos(int index)
		{
			return Input.mousePosition;
		}

		public static TouchStep SecStep(int index)
		{
			// Down wins over up in the same frame; any other held frame is Moving.
			return Input.GetMouseButtonDown(0) ? TouchStep.FirstDown : Input.GetMouseButtonUp(0) ? TouchStep.LastUp : TouchStep.Moving;
		}
	}
}
