/*
 * Base for dialogue nodes. HandleMessageDisplay starts a chain at this node, and
 * HandleMessageDisplayHelp continues one, with orig being the node that started it. Awake finds
 * the tagged dialogue display and player; playerController stays null when no Player exists.
 */
using UnityEngine;

public abstract class Message : MonoBehaviour
{
    [HideInInspector]
    public DialogueDisplay dd;
    [HideInInspector]
    public CharacterControllerScript playerController;
    [HideInInspector]
    public bool messageStarted;

    public abstract void HandleMessageDisplay();
    public abstract void HandleMessageDisplayHelp(Message orig);

    void Awake()
    {
        dd = GameObject.FindGameObjectWithTag("Dialogue").GetComponent<DialogueDisplay>();
        
        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterControllerScript>();
        }
    }
}
