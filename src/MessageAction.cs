/*
 * Pairs a message with an action for setup in the Inspector; it has no logic of its own.
 */
using UnityEngine;

public class MessageAction : MonoBehaviour
{
    [SerializeField]
    public Message msg;
    [SerializeField]
    public AVoidFunc action;
}
