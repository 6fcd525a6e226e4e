/*
 * When apply() runs, moves the traveler instantly to the destination object's current position,
 * read at the time of the call.
 */
using UnityEngine;

public class Teleporter : AVoidFunc
{
    [SerializeField]
    private GameObject traveler;
    [SerializeField]
    private GameObject destination;

    public Teleporter(GameObject traveler, GameObject destination)
    {
        this.traveler = traveler;
        this.destination = destination;
    }
    public override void apply()
    {
        traveler.transform.position = destination.transform.position;
    }
}
