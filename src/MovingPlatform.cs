/*
 * Moves a platform back and forth along (xDistance, yDistance) forever, starting the move
 * coroutine each time the object is enabled. Each leg sets a constant velocity that covers the
 * distance in timeToEnd seconds. The leg timer only advances while the bottom detector is clear,
 * so a blocked platform stops and later resumes without losing its place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    public float xDistance, yDistance, timeToEnd;

    private Rigidbody2D rb;

    [SerializeField] private CollisionDetector bottomCollider;

    private void OnEnable()
    {
        rb = GetComponent<Rigidbody2D>();
        StartCoroutine(move());
    }

    IEnumerator move()
    {
        while (true)
        {

            float timeToDest = 0;
            while (timeToDest < timeToEnd)
            {
                if (bottomCollider.isColliding == false) {
                    // For example, xDistance 6 and timeToEnd 3 give a speed of 2 units per second
                    // to the right.
                    rb.velocity = new Vector2(xDistance / timeToEnd, yDistance / timeToEnd);
                    // Counting in fixed steps matches the WaitForFixedUpdate yield, so each leg
                    // covers about the full distance, give or take the overshoot of its last step.
                    timeToDest += Time.fixedDeltaTime;
                } else {
                    rb.velocity = Vector2.zero;
                }
                yield return new WaitForFixedUpdate();
            }

            timeToDest = 0;
            while (timeToDest < timeToEnd)
            {
                if (bottomCollider.isColliding == false) {
                    rb.velocity = new Vector2(-xDistance / timeToEnd, -yDistance / timeToEnd);
                    timeToDest += Time.fixedDeltaTime;
                } else {
                    rb.velocity = Vector2.zero;
                }
                yield return new WaitForFixedUpdate();
            }
        }
    }
}
