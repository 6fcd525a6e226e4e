/*
 * A dialogue line that waits for the reader: it shows content after an optional delay, then hands
 * control to next, along with the starting message, once the text is complete, 0.1 s have passed
 * and a key is pressed. Started directly, it freezes the player, clears the animator movement
 * flags and marks itself started. Reached from another node, it only restarts the input delay and
 * shows its line.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class StatementMessage : Message
{
    [SerializeField] private float shakiness;

    [SerializeField] float delay;

    [SerializeField] bool stopsMusic;
    
    [Header("Optional")]
    public string from="";
    
    public string content;
    public Message next;

    /// <summary>
    /// Set 0.1 s after the line starts, so the press that advanced to this line is not counted as
    /// the next one.
    /// </summary>
    private bool readyForNextInput;

    public StatementMessage(string content, Message next)
    {
        this.content = content;
        this.next = next;
    }

    public override void HandleMessageDisplay()
    {
        
        // playerController is null when Awake found no Player; a disabled controller means another
        // message already holds the player.
        if (playerController != null && playerController.enabled == true)
        {
            playerController.messageInProg = true;

            Animator anim = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
            if (anim != null)
            {
                anim.SetBool("Moving", false);
                anim.SetBool("Climbing", false);
                anim.SetBool("Pushing", false);
                anim.SetBool("Crawling", false);
            }

            if (stopsMusic)
            {
                GameObject.FindGameObjectWithTag("Player").GetComponent<SoundControllerScript>().stopMusic();
            }

            playerController.stopMovement();

            playerController.enabled = false;

            readyForNextInput = false;
            Invoke("nextInputReady", 0.1f);
            
            messageStarted = true;
            
            StartCoroutine(enactMsg(this));
        }
    }

    IEnumerator enactMsg(Message orig)
    {
        if (delay > 0)
        {
            dd.disableBG();
            dd.disableSayer();
        }
        
        yield return new WaitForSeconds(delay);

        // Uses the skippable overload, so after 0.1 s any key fills in the rest of the line.
        dd.displayStatement(content, from, shakiness);
        StartCoroutine(WaitForNextMsg(orig));
    }

    public override void HandleMessageDisplayHelp(Message orig)
    {
        if (stopsMusic)
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent<SoundControllerScript>().stopMusic();
        }

        readyForNextInput = false;
        Invoke("nextInputReady", 0.1f);
        
        StartCoroutine(enactMsg(orig));
    }

    void nextInputReady()
    {
        readyForNextInput = true;
    }

    /// <summary>
    /// Passing origMsg down the chain lets the final leaf clear the starting node's messageStarted.
    /// </summary>
    IEnumerator WaitForNextMsg(Message origMsg)
    {
        // Wait for message to be displayed
        yield return new WaitUntil(() => dd.hasCompleteMessage(content));

        // Wait for next input code to be ready
        yield return new WaitUntil(() => readyForNextInput);
        
        // Wait for any key press
        yield return new WaitUntil(() => Input.anyKeyDown);
        
        next.HandleMessageDisplayHelp(origMsg);
    }
}
