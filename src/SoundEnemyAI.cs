/*
 * An enemy with two states, run once per frame by a coroutine. While sleeping it stands still
 * until the SoundEnemy's currentSound exceeds hearingThreshold. It then chases by setting a
 * constant horizontal velocity toward its target, and goes back to sleep two seconds after the
 * sound drops. changeTarget can point it at another object for a while, and LateUpdate sets its
 * layer from whether the player is crouching.
 */
using System.Collections;
using UnityEngine;

public class SoundEnemyAI : EnemyAI
{
    //State
    public enum State
    {
        SLEEPING,
        CHASE
    }

    //Private variables
    private SoundEnemy se;
    private float currentSound;
    private Rigidbody2D rb;

    private State state;
    private bool alive;

    GameObject player;

    private int defaultLayer;
    Vector3 defaultScale;

    /// <summary>
    /// Prevents more than one GoToSleep from being scheduled while the sound stays low.
    /// </summary>
    bool changingStates;

    public Collider2D col1;
    public Collider2D col2;

    [Space]
    [Header("Chase Variables")]
    public float speed;

    void Start()
    {
        changingStates = false;

        defaultLayer = gameObject.layer;
        defaultScale = transform.localScale;

        player = GameObject.FindGameObjectWithTag("Player");
        rb = GetComponent<Rigidbody2D>();
        se = GetComponent<SoundEnemy>();
        target = player;

        state = State.SLEEPING;
        chasing = false;
        alive = true;

        // FSM loops while alive is true, running one state handler per frame.
        StartCoroutine(FSM());
    }

    IEnumerator FSM()
    {
        while (alive)
        {
            switch (state)
            {
                case State.SLEEPING:
                    Sleeping();
                    break;
                case State.CHASE:
                    Chase();
                    break;

            }
            yield return null;
        }
    }

    private void Sleeping()
    {
        // Sets the sleeping layer; LateUpdate also rewrites the layer every frame.
        gameObject.layer = 22;
        rb.velocity = new Vector2(0, rb.velocity.y);
        //check for sound, change to chasing
        if (se.currentSound > se.hearingThreshold && target == (player))
        {
            chasing = true;
            state = State.CHASE;
        }
    }

    private void Chase()
    {
        gameObject.layer = defaultLayer;

        if (se.currentSound <= se.hearingThreshold && !changingStates)
        {
            changingStates = true;
            // GoToSleep still fires two seconds later even if the sound rises again in the
            // meantime.
            Invoke("GoToSleep", 2);
        } 

        Vector3 pos;

        if (target.transform.position.x - transform.position.x > 0)
        {
            pos = transform.position + Vector3.right * 2;
            pos = new Vector3(pos.x, pos.y, GameObject.FindGameObjectWithTag("MainCamera").transform.position.z);
            Physics2D.Raycast(pos, -Vector2.up, 3f);

            // Flips the X scale to face the direction of travel; the default scale is used when
            // moving left.
            transform.localScale = new Vector3(-defaultScale.x, defaultScale.y, defaultScale.z);
            rb.velocity = new Vector2(speed, rb.velocity.y);      
        } else {
            pos = transform.position - Vector3.right * 2;
            pos = new Vector3(pos.x, pos.y, GameObject.FindGameObjectWithTag("MainCamera").transform.position.z);
            Physics2D.Raycast(pos, -Vector2.up, 2.5f);

            transform.localScale = new Vector3(defaultScale.x, defaultScale.y, defaultScale.z);
            rb.velocity = new Vector2(-speed, rb.velocity.y);
            
        }
    }
    

    void GoToSleep()
    {
        
        changingStates = false;
        chasing = false;
        state = State.SLEEPING;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            // Adds 100 fear on each contact rather than setting a value.
            collision.gameObject.GetComponent<FearMeter>().fear += 100;
        }
    }

    public void changeTarget(GameObject targ, float time)
    {
        StartCoroutine(tempChangeTarget(targ, time));
    }

    /// <summary>
    /// After time seconds the target returns to the player, but the state stays CHASE. The enemy
    /// then runs at the player until the sound is low enough to schedule GoToSleep.
    /// </summary>
    IEnumerator tempChangeTarget(GameObject targ, float time)
    {
        target = targ;
        chasing = true;
        state = State.CHASE;
        yield return new WaitForSeconds(time);
        target = player;
    }

    /// <summary>
    /// LateUpdate runs after Update and after the FSM step, so this layer choice overrides the
    /// layers that Sleeping and Chase set every frame.
    /// </summary>
    private void LateUpdate()
    {
        if (player.GetComponent<CharacterControllerScript>().crouching)
        {
            gameObject.layer = 22;
        }
        else
        {
            gameObject.layer = 10;
        }
    }
}
