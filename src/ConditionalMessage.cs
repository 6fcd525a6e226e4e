/*
 * A branching dialogue node: it freezes the player, then continues with trueMsg or falseMsg
 * depending on condition.test(). Started directly, it does the freezing itself; reached from
 * another node, it only forwards, passing on the starting message so the final leaf can clear its
 * messageStarted.
 */
using UnityEngine;

public class ConditionalMessage : Message
{

    [SerializeField] private APredicate condition;

    [SerializeField] private Message trueMsg;
    [SerializeField] private Message falseMsg;
    
    public override void HandleMessageDisplay()
    {
        // A disabled controller means another message already holds the player, so no second start
        // happens.
        if (playerController.enabled == true)
        {
            // Stop movement
            playerController.messageInProg = true;
            Animator anim = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
            anim.SetBool("Moving", false);
            anim.SetBool("Climbing", false);
            anim.SetBool("Pushing", false);
            anim.SetBool("Crawling", false);
            playerController.stopMovement();
            playerController.enabled = false;

            messageStarted = true;

            // Message start

            // Determine branch statemennt
            if (condition.test())
            {
                trueMsg.HandleMessageDisplayHelp(this);
            }
            else
            {
                falseMsg.HandleMessageDisplayHelp(this);
            }
        }
    }

    public override void HandleMessageDisplayHelp(Message orig)
    {
        // Determine branch statemennt
        if (condition.test())
        {
            trueMsg.HandleMessageDisplayHelp(orig);
        }
        else
        {
            falseMsg.HandleMessageDisplayHelp(orig);
        }
    }
}
