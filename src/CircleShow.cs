/*
 * Shows Circle growing from nothing to full size over a given time. timeAni holds the elapsed and
 * total seconds; Ani advances them through GD.TimePass and scales Circle by their ratio.
 * HideCircle stops the coroutine and zeroes the time, so FlagAnimate reads false.
 */
using System.Collections;
using UnityEngine;

namespace TalroDor {
	public class CircleShow : MonoBehaviour {
		public GameObject Circle;
		Vector2 timeAni;

		/// <summary>
		/// A zeroed vector gives 0 &lt; 0, so the result is false.
		/// </summary>
		public bool FlagAnimate { get { return timeAni.x < timeAni.y; } }

		public void ShowCircleAni(float time) {
			timeAni = new Vector2(0, time);
			Circle.SetActive(true);
			StartCoroutine(Ani());
		}

		public void HideCircle() {
			StopAllCoroutines();
			timeAni = Vector2.zero;
			Circle.SetActive(false);
		}

		IEnumerator Ani() {
			while (GD.TimePass(ref timeAni)) {
				// For a 0.5 s show, the scale is about 0.033 after one 1/60 s frame.
				Circle.transform.localScale = Vector3.one * (timeAni.x / timeAni.y);
				yield return null;
			}
			// Ends at exactly full size, because the loop stops before drawing the frame where
			// elapsed reaches the total.
			Circle.transform.localScale = Vector3.one;
		}
	}
}
