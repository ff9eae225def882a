/*
 * Moves a car back and forth across the scene while enabled. Each pass picks a random direction,
 * start and end heights and duration, then hands the move to TransitionManager with a callback
 * that writes localPosition, and starts the next pass; disabling ends the loop.
 */
using UnityEngine;
using System.Collections;

namespace Briteto
{

    public class World3Car : MonoBehaviour
    {

        private Vector3 startPos;
        private Vector3 endPos;
        private float duration = 5f;

        void OnEnable()
        {
            StartCoroutine(Move());
        }

        void OnDisable()
        {
            StopAllCoroutines();
        }

        IEnumerator Move()
        {
            // The integer overload of Random.Range(0, 2) returns 0 or 1, so this is a coin flip; 0
            // runs the car from x 90 to -120, turned 180° to face that way.
            if (Random.Range(0, 2) < 0.5f)
            {
                startPos = new Vector3(90f, Random.Range(30f, 70f), 15f);
                endPos = new Vector3(-120f, Random.Range(30f, 70f), 15f);
                transform.eulerAngles = new Vector3(0f, 180f, 0f);
            }
            else
            {
                startPos = new Vector3(-120f, Random.Range(30f, 70f), 15f);
                endPos = new Vector3(90f, Random.Range(30f, 70f), 15f);
                transform.eulerAngles = new Vector3(0f, 0f, 0f);
            }

            duration = Random.Range(10f, 20f);
            yield return TransitionManager.StartTransition(delegate (object pos)
            {
                transform.localPosition = (Vector3)pos;
            }, new object[]
            {
                startPos,
                endPos
            }, duration, TransitionManager.TransitionSmooth, 1, 0f, null);
            // Each finished pass chains a new coroutine, which OnDisable's StopAllCoroutines still
            // halts.
            StartCoroutine(Move());
        }
    }
}
