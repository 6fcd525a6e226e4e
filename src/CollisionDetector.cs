/*
 * Sets isColliding while any collider carrying the tag named in reqLayer stays inside this
 * trigger, and clears it on exit, for other scripts to poll.
 */
using UnityEngine;

public class CollisionDetector : MonoBehaviour
{
    [HideInInspector]
    public bool isColliding;
    [SerializeField] private string reqLayer;
    void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag(reqLayer))
        {
            isColliding = true;
        }
    }

    /// <summary>
    /// One exit clears the flag even if another tagged collider remains, until that one's next stay
    /// callback sets it again.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag(reqLayer))
        {
            isColliding = false;
        }
    }
}
