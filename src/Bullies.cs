/*
 * Moves a character sideways for a set time on request and faces it toward the player before and
 * after each move. The player's controller is locked during each move, and the next queued message
 * is shown after it. GoRight and GoLeft each use up one movement, and when the count runs out the
 * object deactivates at the end of that move. Messages play in list order, one per finished move,
 * until the list runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullies : MonoBehaviour
{
    [SerializeField]
    private int movements = 1; //amount of times to move and then disear
    [SerializeField]
    private float speed = 4f;

    [SerializeField]
    private List<Message> messages;
    private int messagesSaid = 0;

    private GameObject player;

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");

        // Uses a positive x scale when the player is to the left and a negative one when the
        // player is to the right; Move applies the same rule after each move.
        if (player.transform.position.x < gameObject.transform.position.x)
        {
            gameObject.transform.localScale = new Vector3(Mathf.Abs(gameObject.transform.localScale.x), gameObject.transform.localScale.y, gameObject.transform.localScale.z);
        }
        else
        {
            gameObject.transform.localScale = new Vector3(-Mathf.Abs(gameObject.transform.localScale.x), gameObject.transform.localScale.y, gameObject.transform.localScale.z);
        }
    }

    public void GoRight(float time)
    {
        gameObject.transform.localScale = new Vector3(-Mathf.Abs(gameObject.transform.localScale.x), gameObject.transform.localScale.y, gameObject.transform.localScale.z);
        // The movement is counted when the move starts, and the player's controller stays disabled
        // until Move finishes.
        movements--;
        GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterControllerScript>().enabled = false;
        StartCoroutine(Move(time, speed));
    }
    public void GoLeft(float time)
    {
        gameObject.transform.localScale = new Vector3(Mathf.Abs(gameObject.transform.localScale.x), gameObject.transform.localScale.y, gameObject.transform.localScale.z);
        movements--;
        GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterControllerScript>().enabled = false;
        StartCoroutine(Move(time, -speed));
    }

    private IEnumerator Move(float time, float speed)
    {
        float elapsed = 0f;
        
        while(elapsed < time)
        {
            // The sign of speed sets the direction; 4 units per second for 2 s covers about 8
            // units, plus up to one extra frame's step.
            transform.position += new Vector3(speed * Time.deltaTime, 0, 0);
            elapsed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        if (player.transform.position.x < transform.position.x)
        {
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }
        else
        {
            transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }
        // With no movements left the object deactivates, but this step has no later yield, so the
        // controller is still re-enabled and a message still shown.
        if(movements <= 0)
        {
            transform.gameObject.SetActive(false);
        }
        GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterControllerScript>().enabled = true;
        // Each finished move shows at most one message and moves through the list in order.
        if (messages.Count > messagesSaid)
        {
            messages[messagesSaid].HandleMessageDisplay();
            messagesSaid++;
        }
    }
}
