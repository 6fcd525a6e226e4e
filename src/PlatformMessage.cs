/*
 * A dialogue line that leaves the player free to move: after an optional delay it shows content
 * with skipping off, and it can stop the music. It does not wait for input or continue the chain
 * itself, so the text stays until another message replaces or closes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlatformMessage : Message
{
    [SerializeField] private float shakiness;

    [SerializeField] float delay;

    [SerializeField] bool stopsMusic;
    
    [Header("Optional")]
    public string from="";
    
    public string content;
    public Message next;

    public override void HandleMessageDisplay()
    {
        playerController.messageInProg = true;

        if (stopsMusic)
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent<SoundControllerScript>().stopMusic();
        }

        messageStarted = true;
            
        StartCoroutine(enactMsg(this));
    }

    IEnumerator enactMsg(Message orig)
    {
        // With a delay, the panel and speaker are hidden first so the previous line does not
        // linger during the wait.
        if (delay > 0)
        {
            dd.disableBG();
            dd.disableSayer();
        }
        yield return new WaitForSeconds(delay);

        dd.displayStatement(content, from, shakiness, false);
    }

    public override void HandleMessageDisplayHelp(Message orig)
    {
        if (stopsMusic)
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent<SoundControllerScript>().stopMusic();
        }

        StartCoroutine(enactMsg(orig));
    }
}
