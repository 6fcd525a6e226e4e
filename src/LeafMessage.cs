/*
 * Plain end node: reached from another node, it closes the dialogue UI, returns control to the
 * player and marks the starting message finished so it can be started again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LeafMessage : Message
{
    private LeafMessage() { }
    
    public override void HandleMessageDisplay()
    {
        Debug.LogError("A leaf should never be directly called as a message");
    }

    public override void HandleMessageDisplayHelp(Message orig)
    {
        playerController.messageInProg = false;
        dd.disableBG();
        dd.disableSayer();
        dd.disablePrompt();
        playerController.enabled = true;
        orig.messageStarted = false;
    }
}
