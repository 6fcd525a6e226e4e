/*
 * Drives a pursuer along a chain of waypoints and times each leg from how fast the player covers
 * part of it. A timer starts when the player passes the current waypoint. When the player reaches
 * a trigger x partway along the next leg, the elapsed time is stretched to a full-leg estimate,
 * and the rigidbody gets a velocity that reaches the next waypoint in that time. Start picks the
 * first waypoint from the checkpoint's bossIndex, and the chase stops when the last waypoint is
 * reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PlayerLoop;

public class BossTeddyAI : MonoBehaviour
{
    public List<GameObject> steps;
    /// <summary>
    /// Copied once in Start, so moving a step object later does not change the path.
    /// </summary>
    private List<Vector3> positions = new List<Vector3>();
    //regardless of path, 0 represents the last position triggered reachable
    public List<float> percentTriggers;
    public List<float> speedMultipliers;
    public float distanceToRubberBand;


    [HideInInspector]
    private bool movingRight;
    private GameObject target;
    private Rigidbody2D rb;

    private float startTime;
    private float deltaTime;
    private float nextX;
    private bool finished;
    private bool chasing;
    private float nextNewTime;
    private Animator anim;
    /// <summary>
    /// The waypoint the current leg aims at; chase sets it and Update uses it to detect arrival.
    /// </summary>
    private Vector3 targetPos;
    [HideInInspector]
    public int i;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        nextNewTime = Time.time + 3;
        movingRight = true;

        foreach(GameObject position in steps)
        {
            positions.Add(position.transform.position);
        }


        // Checkpoint index 1–3 restarts from waypoint 0 and 4–6 from waypoint 4; any other value
        // is used as is.
        i = GameObject.FindGameObjectWithTag("Checkpoint").GetComponent<TriggerScript>().bossIndex;
        if (i >= 1 && i <= 3)
        {
            i = 0;
        }
        else if (i >= 4 && i <= 6)
        {
            i = 4;
        }

        gameObject.transform.position = positions[i];

        startTime = 0;
        deltaTime = 0;
        nextX = 0;

        target = GameObject.FindGameObjectWithTag("Player");
        rb = gameObject.GetComponent<Rigidbody2D>();

        finished = true;
        chasing = false;
        GetComponent<Collider2D>().enabled = false;
        // The coroutine runs up to its first yield at once, so i is already stepped back one
        // waypoint (4 becomes 3, 0 stays 0) and the boss is moved there; only the collider waits
        // three seconds.
        StartCoroutine(enableCollider());

        StartChaseAgain();
    }

    private IEnumerator enableCollider()
    {
        if (i > 0)
        {
            i--;
        }
        transform.position = positions[i];
        yield return new WaitForSeconds(3);
        GetComponent<Collider2D>().enabled = true;
    }

    /// <summary>
    /// Besides clearing finished, this stops the current music and plays "Chase" through the
    /// player's sound controller.
    /// </summary>
    public void StartChase()
    {
        finished = false;
        GameObject.FindGameObjectWithTag("Player").GetComponent<SoundControllerScript>().stopMusic();
        GameObject.FindGameObjectWithTag("Player").GetComponent<SoundControllerScript>().playSound("Chase");
    }

    public void StartChaseAgain()
    {
        finished = false;
    }

    // Update is called once per frame
    void Update()
    {
        anim.SetBool("Running", chasing);
        print("Heading to: " + (i + 1));
        // Each velocity axis is clamped to ±20 every frame, which also caps the speed that chase
        // sets.
        if (rb.velocity.x > 20f)
        {
            rb.velocity = new Vector2(20f, rb.velocity.y);
        }
        if (rb.velocity.y > 20f)
        {
            rb.velocity = new Vector2(rb.velocity.x, 20f);
        }
        if (rb.velocity.x < -20f)
        {
            rb.velocity = new Vector2(-20f, rb.velocity.y);
        }
        if (rb.velocity.y < -20f)
        {
            rb.velocity = new Vector2(rb.velocity.x, -20f);
        }

        if (finished == false)
        {
            if (movingRight)
            {
                transform.localScale = new Vector3(2, 2, 1);
                // First phase: once the player passes the current waypoint, timing starts and the
                // trigger x on the next leg is computed.
                if (target.transform.position.x >= positions[i].x && chasing == false)
                {
                    chasing = true;
                    startTime = Time.time;
                    nextX = nextPath();
                }
                else if (target.transform.position.x >= nextX && chasing == true)
                {
                    chasing = false;
                    // Second phase: the player reached the trigger, so i advances and the next
                    // waypoint becomes the target.
                    deltaTime = Time.time - startTime;
                    i++;
                    // Dividing by the trigger fraction extrapolates the player's full-leg time;
                    // for example, 0.25 of the leg covered in 1.5 s gives 6 s.
                    chase((1 / percentTriggers[i - 1]) * deltaTime);
                }
                else if(targetPos.x < transform.position.x + 1 && targetPos.x > transform.position.x - 1)
                {
                    if (targetPos.y < transform.position.y + 1 && targetPos.y > transform.position.y - 1)
                    {
                        rb.velocity = Vector2.zero;
                    }
                    else
                    {
                        rb.velocity = new Vector2(rb.velocity.x, (targetPos.y - transform.position.y) / 2);
                    }
                    // At the final waypoint there is no next one, so the direction is kept.
                    if(i + 1 < positions.Count && (positions[i + 1].x - positions[i].x) > 0)
                    {
                        movingRight = true;
                    }
                    else if (i + 1 < positions.Count)
                    {
                        movingRight = false;
                    }
                }
            }
            else
            {
                // Mirrors the right-moving branch, with the x comparisons reversed and the sprite
                // flipped.
                transform.localScale = new Vector3(-2, 2, 1);
                if (target.transform.position.x <= positions[i].x && chasing == false)
                {
                    chasing = true;
                    startTime = Time.time;
                    nextX = nextPath();
                }
                else if (target.transform.position.x <= nextX && chasing == true)
                {
                    chasing = false;
                    deltaTime = Time.time - startTime;
                    i++;
                    chase((1 / percentTriggers[i - 1]) * deltaTime);
                }
                else if (targetPos.x < transform.position.x + 1 && targetPos.x > transform.position.x - 1)
                {
                    // In this branch arrival zeroes both axes without checking the vertical gap.
                    rb.velocity = Vector2.zero;
                    if (i + 1 < positions.Count && (positions[i + 1].x - positions[i].x) > 0)
                    {
                        movingRight = true;
                    }
                    else if (i + 1 < positions.Count)
                    {
                        movingRight = false;
                    }
                }
            }
        }
    }

    private float nextPath()
    {
        // At the last waypoint there is no next leg: finished halts all chase logic in Update, and
        // 0 is returned.
        if(i + 1  == positions.Count)
        {
            finished = true;
        }
        if(finished == false)
        {
            // The trigger sits the fraction percentTriggers[i] of the way from waypoint i to i+1;
            // from x 10 to 30 with 0.5 it is 20.
            return (positions[i + 1].x - positions[i].x) * percentTriggers[i] + positions[i].x;
        }
        return 0;
    }

    private void chase(float timeToTravel)
    {
        // The velocity covers the remaining gap to waypoint i in timeToTravel and is then scaled
        // by that waypoint's multiplier; 12 units in 4 s at multiplier 1.5 gives 4.5 per second,
        // before the clamp in Update.
        float deltaX = (positions[i].x - transform.position.x) / timeToTravel;
        float deltaY = (positions[i].y - transform.position.y) / timeToTravel;
        deltaX *= speedMultipliers[i];
        deltaY *= speedMultipliers[i];
        targetPos = new Vector3(positions[i].x, positions[i].y, 0);
        rb.velocity = new Vector2(deltaX, deltaY);
    }
}
