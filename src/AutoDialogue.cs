/*
 * Shows its assigned message as soon as the object starts.
 */
using UnityEngine;

public class AutoDialogue : MonoBehaviour
{
    [SerializeField]
    private Message msg;

    private void Start()
    {
        msg.HandleMessageDisplay();
        
    }
}
