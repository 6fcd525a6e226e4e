/*
 * Marks the player hidden only when every listed detector reports a collision; an empty list also
 * counts as hidden. It puts the object on layer 12 while hidden and layer 0 otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class HideHandler : MonoBehaviour
{
    [SerializeField] List<CollisionDetector> colls;
    public bool hidden;
    public GameObject sillouette;

    void FixedUpdate()
    {
        bool inShadow = true;
        foreach(CollisionDetector c in colls)
        {
            if (!c.isColliding)
            {
                inShadow = false;
            }
        }
        hidden = inShadow;
        if (hidden)
        {
            gameObject.layer = 12;
        } else
        {
            gameObject.layer = 0;
        }
    }
}
