/*
 * End node of a dialogue chain: it closes the dialogue UI, gives control back to the player and
 * fires onLeafReached. Reached through another node it clears the starting message's
 * messageStarted; started directly it clears its own.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LeafActionMessage : Message
{
    [SerializeField] private UnityEvent onLeafReached;

    private LeafActionMessage() { }
    
    public override void HandleMessageDisplay()
    {
        // Enable movement
        Animator anim = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
        anim.SetBool("Moving", false);
        anim.SetBool("Climbing", false);
        anim.SetBool("Pushing", false);
        anim.SetBool("Crawling", false);
        dd.disableBG();
        dd.disableSayer();
        dd.disablePrompt();
        playerController.enabled = true;

        this.onLeafReached.Invoke();

        messageStarted = false;
    }

    public override void HandleMessageDisplayHelp(Message orig)
    {
        // Enable movement
        playerController.messageInProg = false;
        dd.disableBG();
        dd.disableSayer();
        dd.disablePrompt();
        playerController.enabled = true;

        this.onLeafReached.Invoke();

        orig.messageStarted = false;
    }
}
