/*
 * An enemy that patrols left and right on timers and chases the player along Seeker paths, but
 * only while it has a clear line of sight. Start asks for a new path every half second and begins
 * the patrol. FixedUpdate chooses patrol, confusion or chase from the player's hidden flag and
 * CanSeePlayer, and steps along the path's waypoints. If the player hides or drops out of sight
 * during a chase, a confused pause follows, and then Patrol restarts the left/right cycle.
 * FearBuildup reads the chasing flag set here.
 */
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using UnityEngine.Assertions.Must;

public class SightEnemyAI : EnemyAI
{
    public float speed = 200f;
    public float nextWaypointDistance = 3f;
    public bool patroling = true;
    private Vector3 defaultScale;
    public Transform enemyGFX;
    public Transform castPoint;

    Animator anim;

    Path path;
    int currentWaypoint;
    Seeker seeker;
    Rigidbody2D rb;

    [SerializeField] private float confusedTime;
    private bool currentlyConfused = false;

    public float patrolingTime;
    public float patrolingVelocity;

    bool reachedEndOfPath;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        
        target = GameObject.FindGameObjectWithTag("Player");
        defaultScale = transform.localScale;
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody2D>();
        // A new path is requested only when the previous search has finished, so requests never
        // overlap.
        InvokeRepeating("ConsiderResetPath", 0f, 0.5f);
        Invoke("Patrol", 0.1f);
    }

    void ConsiderResetPath()
    {
        if (seeker.IsDone())
        {
            // The finished path arrives later through OnPathComplete.
            seeker.StartPath(rb.position, target.transform.position, OnPathComplete);
        }
    }

    void OnPathComplete(Path p)
    {
        // A failed search leaves the previous path in use.
        if (!p.error)
        {
            path = p;
            currentWaypoint = 0;
        }
    }
    
    private bool CanSeePlayer()
    {
        // The sight range reuses the fear radius from EnemyAI.
        float distance = increasingFearRadius;
        bool inFront = false;
        Vector2 endPos;

        Vector2 enemyToTarget = target.transform.position - transform.position;

        // Sight is one-sided and follows the graphics: an X scale above 0 looks left, below 0 looks right.
        if (((enemyGFX.localScale.x > 0f && enemyToTarget.x < 0f) || enemyGFX.localScale.x < 0f && enemyToTarget.x > 0f))
        {
            inFront = true;
        }
        
        if (enemyToTarget.magnitude < distance && inFront)
        {
            endPos = target.transform.position;
            Debug.DrawLine(castPoint.position, endPos, Color.red);
            // Only the Default layer (layer 0) is tested, so a player that HideHandler has moved
            // to layer 12 is never hit. The first Default-layer collider on the line must be the
            // player for sight to count.
            RaycastHit2D hit = Physics2D.Linecast(castPoint.position, endPos, 1 << LayerMask.NameToLayer("Default"));
            if (hit.collider != null && hit.collider.gameObject.CompareTag("Player"))
            {
                // Seeing the player ends the running KeepVelocity patrol.
                StopAllCoroutines();
                return true;
            }

        }
       
        return false;


    }

    /// <summary>
    /// Stops horizontal motion and waits confusedTime before calling Patrol; Update shows the
    /// confused animation in the meantime.
    /// </summary>
    void Confused()
    {
        currentlyConfused = true;
        rb.velocity = new Vector2(0, rb.velocity.y);
        Invoke("Patrol", confusedTime);
    }

    void Patrol()
    {
        currentlyConfused = false;
        patroling = true;
        PatrolLeft();
    }


    /// <summary>
    /// PatrolLeft and PatrolRight schedule each other every patrolingTime. Each one ends the chain
    /// once patroling is false or the enemy is confused.
    /// </summary>
    void PatrolLeft()
    {
        if (patroling && !currentlyConfused)
        {
            // The default scale means facing left, which KeepVelocity turns into leftward
            // velocity.
            enemyGFX.localScale = defaultScale;
            StartCoroutine(KeepVelocity());
            Invoke("PatrolRight", patrolingTime);
        }
    }

    void PatrolRight()
    {
        if (patroling && !currentlyConfused)
        {

            enemyGFX.localScale = new Vector3(-defaultScale.x, defaultScale.y, defaultScale.z);
            StartCoroutine(KeepVelocity());
            Invoke("PatrolLeft", patrolingTime);
        }
    }

    /// <summary>
    /// Pushes the enemy at patrolingVelocity in the direction its graphics face, for patrolingTime
    /// seconds, matching the Invoke that flips its direction.
    /// </summary>
    IEnumerator KeepVelocity()
    {
        float curTime = 0;
        while (curTime <= patrolingTime)
        {
            if (target.transform.position.x - transform.position.x > 0)
            {
                Vector3 pos = transform.position + Vector3.right * 2;
                pos = new Vector3(pos.x, pos.y, GameObject.FindGameObjectWithTag("MainCamera").transform.position.z);
                Physics2D.Raycast(pos, -Vector2.up, 3f);
            }
            else
            {
                Vector3 pos = transform.position - Vector3.right * 2;
                pos = new Vector3(pos.x, pos.y, GameObject.FindGameObjectWithTag("MainCamera").transform.position.z);
                Physics2D.Raycast(pos, -Vector2.up, 2.5f);
            }

            // Direction is read from the graphics scale, so it reverses as soon as PatrolLeft or
            // PatrolRight flips the scale.
            if (enemyGFX.localScale == defaultScale)
            {
                rb.velocity = new Vector2(-patrolingVelocity, rb.velocity.y);
            }
            if (enemyGFX.localScale == new Vector3(-defaultScale.x, defaultScale.y, defaultScale.z))
            {
                rb.velocity = new Vector2(patrolingVelocity, rb.velocity.y);
            }
            curTime += Time.deltaTime;
            // Yielding null resumes next frame, so the velocity is set again every frame.
            yield return null;
        }
        

    }
    
    void Update() 
    {
        // Sends the state flags to the animator every frame.
        anim.SetBool("Confused", currentlyConfused);
        anim.SetBool("Patrol", patroling);
    }

    void FixedUpdate()
    {
        if (path == null)
            return;

        // At the end of the path nothing else runs this step, including the hide and sight checks,
        // until the next repath resets currentWaypoint to 0.
        if (currentWaypoint >= path.vectorPath.Count)
        {
            reachedEndOfPath = true;
            return;
        }
        else
        {
            reachedEndOfPath = false;
        }

        // Scaling by rb.mass makes the resulting acceleration the same whatever the body's mass.
        Vector2 force = (((Vector2) path.vectorPath[currentWaypoint] - rb.position).normalized) * speed * Time.deltaTime * rb.mass;

        // The branches below are tried in order, and only the last applies force, so the enemy
        // follows the path only while it can see an unhidden player.
        bool targetIsHidden = target.GetComponent<HideHandler>().hidden;
        //stop chasing if you hide
        if (targetIsHidden && patroling)
        {
            chasing = false;
        }
        else if (targetIsHidden && !patroling)
        {
            // These transition branches set patroling to true at once, so the next step takes a
            // patrol branch and Confused is scheduled only once per lost chase.
            Invoke("Confused", 0.5f);
            chasing = false;
            patroling = true;
        }
        else if (!targetIsHidden && patroling && !CanSeePlayer())
        {
            chasing = false;
        }
        else if (!targetIsHidden && !patroling && !CanSeePlayer())
        {
            Invoke("Confused", 0.5f);
            patroling = true;
            chasing = false;
        }
        //charge when angered and can see
        else if (!targetIsHidden && CanSeePlayer())
        {
            // Clearing patroling makes PatrolLeft and PatrolRight stop rescheduling, so the patrol
            // cycle stays off until Patrol runs after a confused pause.
            patroling = false;
            chasing = true;
            rb.AddForce(force);
            Debug.Log("~Chasing");
        }

        // Waypoints advance even while patrolling, keeping the path index close to the enemy's
        // position.
        float distance = Vector2.Distance(rb.position, path.vectorPath[currentWaypoint]);
        if (distance < nextWaypointDistance)
        {
            currentWaypoint++;
        }

        //direction graphics face
        if (!patroling && !targetIsHidden)
        {
            // The 0.01 dead zone leaves the facing unchanged when horizontal speed is near zero;
            // positive x velocity selects the flipped scale, which faces right.
            if (rb.velocity.x >= 0.01f)
            {
                enemyGFX.localScale = new Vector3(-defaultScale.x, defaultScale.y, defaultScale.z);
            }
            else if (rb.velocity.x <= -0.01f && !targetIsHidden)
            {
                enemyGFX.localScale = defaultScale;
            }
        }
    }
}
