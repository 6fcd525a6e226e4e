/*
 * Moves an object in steps while a timer runs, then optionally shows a message once the movement
 * ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Animation : AVoidFunc
{
    [SerializeField]
    private GameObject affected;
    [SerializeField]
    private Vector3 movementChange;
    [SerializeField]
    private float time;

    [SerializeField]
    private bool followedByMessage;
    [Header("If followed by message")]
    [SerializeField]
    private Message afterMsg;

    public override void apply()
    {
        StartCoroutine("Animate");
    }

    IEnumerator Animate()
    {
        var timer = 0f;
        while (timer < time)
        {
            timer += Time.deltaTime;
            // Each frame's step grows with the elapsed fraction, so later frames move farther and
            // the total distance depends on the frame count rather than equalling movementChange.
            affected.transform.position += movementChange * (timer / time);
            yield return new WaitForEndOfFrame();
        }
        if (followedByMessage)
        {
            afterMsg.HandleMessageDisplay();
        }
    }
}
