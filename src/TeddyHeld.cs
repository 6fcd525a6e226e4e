/*
 * A condition that holds while the player's Pocket reports hasTeddy.
 */
using UnityEngine;

public class TeddyHeld : APredicate
{
    public override bool test()
    {
        return GameObject.FindGameObjectWithTag("Player").GetComponent<Pocket>().hasTeddy;
    }
}
