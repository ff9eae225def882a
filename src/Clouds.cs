/*
 * Slides the object along local x to -90, then again and again from x = 90 to -90 over 100
 * seconds.
 */
using UnityEngine;
using System.Collections;

namespace Briteto
{
	public class Clouds : MonoBehaviour
	{
		Vector3 startPos;
		Vector3 endPos;
		
		// Use this for initialization
		void Start ()
		{
			startPos = transform.localPosition;
			endPos = startPos;
			endPos.x = -90;
			// The first leg scales by distance: starting at x = 0 gives 90 units, so 100 * 90 /
			// 180 = 50 seconds.
			duration = duration * (Vector3.Distance(startPos, endPos) / 180);
			
			StartCoroutine(Move());
		}
		
		private float duration = 100f;

		
		IEnumerator Move()
		{
			yield return TransitionManager.StartTransition(
				delegate(object pos)
				{
					transform.localPosition = (Vector3)pos;
				}
				, new object[]{startPos, endPos}, duration, TransitionManager.TransitionLinear);
			
			startPos.x = 90;
			
			duration = 100f;
			
			StartCoroutine(Move());
		}
	}
}
