/*
 * Drives a 2D player body from keyboard input: walking, crouching, jumping with variable gravity,
 * ladder climbing and box pushing, along with animator flags and a per-frame loudness value.
 * Update runs visuals and ladder handling first, then, unless the player is on a ladder, pushing,
 * the movable-box standing collider, vertical motion and loudness. FixedUpdate applies horizontal
 * velocity after crouch handling and clears pushing once E or box contact is lost. Ground, ladder
 * and box state come from this object's trigger callbacks and from CollisionDetector flags polled
 * every frame. The message scripts set messageInProg, call stopMovement and disable this component
 * while dialogue runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterControllerScript : MonoBehaviour
{
    public float speed;

    [SerializeField] private float crouchMultiplier;
    [SerializeField] private float jumpVel;

    /// <summary>
    /// Extra downward acceleration added per second in handleVert; the pull while Space is held is
    /// weaker (-5 against -10 by default), so holding the key gives a longer, higher jump.
    /// </summary>
    [SerializeField] private float gravityHeld = -5;
    [SerializeField] private float gravityReleased = -10;
    [SerializeField] private float climbSpeed = 5;
    public float pushMultiplier = 0.3f;
    /// <summary>
    /// Cleared by Jump and set again 0.05 s later by ResetJumpTimer, so holding Space cannot start
    /// another jump on the frames right after one.
    /// </summary>
    public bool jumpTimerValid = true;

    private Rigidbody2D rb;
    private Animator animator;

    private float horizontalMovement;
    /// <summary>
    /// Written by the handlers below and read by one another and the animator; jumping stays true
    /// for 0.2 s after each Jump.
    /// </summary>
    public bool crouching, movingHoriz, jumping, touchingGround, climbingLadder, pushing;

    [SerializeField] Collider2D standCollider;
    [SerializeField] Collider2D crouchCollider;
    [SerializeField] GameObject crouchAntiColliderObject;
    /// <summary>
    /// Enabled only while crouching; while its detector reports contact the player stays crouched
    /// and cannot jump.
    /// </summary>
    Collider2D crouchAntiCollider;
    CollisionDetector crouchAntiColliderScript;
    [SerializeField] Collider2D ladderBottomCollider;
    [SerializeField] CollisionDetector ladderBottomColliderScript;
    /// <summary>
    /// Collider the player stands on over a movable box; handleStandMovableBox turns it on only
    /// when the detector touches and the anti-detector does not.
    /// </summary>
    [SerializeField] Collider2D movableBoxCollider;
    [SerializeField] CollisionDetector movableBoxDetectorScript;
    [SerializeField] CollisionDetector movableBoxAntiDetectorScript;

    public bool messageInProg;

    /// <summary>
    /// Last ladder seen in OnTriggerStay2D and never cleared, so handleLadders also checks that
    /// ladder's own CollisionDetector before allowing a climb.
    /// </summary>
    GameObject curLadder;

    /// <summary>
    /// Last box trigger touched and kept after leaving it, so push checks also require its
    /// isColliding flag.
    /// </summary>
    CollisionDetector boxTrigger;
    [HideInInspector]
    public float sound;
    public float crouchMovingLoudness;
    public float movingLoudness;
    public float jumpLoudness;

    // Start is called before the first frame update
    void Start()
    {
        // The player is only moved when Master.respawnPoint is non-zero and the scene name
        // contains "Night"; "Night 3" restarts the boss chase and "Night 1" plays its sound before
        // the move.
        if (Master.respawnPoint != Vector3.zero)
        {
            if (SceneManager.GetActiveScene().name.Contains("Night"))
            {
                if (SceneManager.GetActiveScene().name.Equals("Night 3"))
                {
                    GameObject.Find("FinalBoss").GetComponent<BossTeddyAI>().StartChase();
                }
                else if (SceneManager.GetActiveScene().name.Equals("Night 1"))
                {
                    GetComponent<SoundControllerScript>().playSound("Night 1");
                }

                transform.position = Master.respawnPoint;            
            }
        }
        // Both helper colliders start off; handleStandMovableBox and handleLadders switch them on
        // when needed.
        movableBoxCollider.enabled = false;
        ladderBottomCollider.enabled = false;
        sound = 0;
        rb = gameObject.GetComponent<Rigidbody2D>();
        animator = gameObject.GetComponent<Animator>();
        crouchAntiCollider = crouchAntiColliderObject.GetComponent<Collider2D>();
        crouchAntiColliderScript = crouchAntiColliderObject.GetComponent<CollisionDetector>();
    }

    void OnTriggerStay2D(Collider2D col)
    {
        // A movable box counts as ground only while movableBoxCollider is enabled, that is, while
        // handleStandMovableBox judges the player to be on top of it.
        if (col.CompareTag("Ground") || (col.CompareTag("MovableBox") && movableBoxCollider.enabled))
        {
            touchingGround = true;
            return;
        } else if (col.CompareTag("Ladder"))
        {
            curLadder = col.gameObject;
            return;
        } else if (col.CompareTag("BoxTrigger"))
        {
            boxTrigger = col.gameObject.GetComponent<CollisionDetector>();
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.CompareTag("Ground") || col.CompareTag("MovableBox"))
        {
            // On a ladder, leaving ground must not clear touchingGround, because handleLadders
            // sets it true so the ladder counts as footing.
            if (!climbingLadder)
            {
                touchingGround = false;
            }
            return;
        }
    }

    /// <summary>
    /// While pushing, the sprite faces the box and counts as moving; otherwise facing follows the
    /// Horizontal axis, with a localScale x of 1 for left and -1 for right.
    /// </summary>
    private void handleVisuals()
    {
        animator.SetBool("Crawling", crouching);
        animator.SetBool("Climbing", climbingLadder);
        animator.SetBool("Pushing", pushing);

        // boxTrigger is non-null here because handlePushBox sets pushing only when it is.
        if (pushing)
        {
            if (boxTrigger.gameObject.transform.position.x > transform.position.x)
            {
                transform.localScale = new Vector3(-1, 1, 1);
                movingHoriz = true;
            }
            if (boxTrigger.gameObject.transform.position.x < transform.position.x)
            {
                transform.localScale = new Vector3(1, 1, 1);
                movingHoriz = true;
            }
        } else if (!climbingLadder && !pushing)
        {
            movingHoriz = false;
            if (Input.GetAxis("Horizontal") < 0)
            {
                transform.localScale = new Vector3(1, 1, 1);
                movingHoriz = true;
            }
            if (Input.GetAxis("Horizontal") > 0)
            {
                transform.localScale = new Vector3(-1, 1, 1);
                movingHoriz = true;
            }

            // Moving and InAir are only updated in this branch, so they keep their last values
            // while climbing or pushing.
            animator.SetBool("Moving", movingHoriz);
            animator.SetBool("InAir", !touchingGround && !climbingLadder);
        }
    }
    /// <summary>
    /// Climbing starts on a fresh W or Up press while the ladder's detector reports contact; once
    /// climbing, velocity is set straight from the keys instead of by physics input.
    /// </summary>
    private void handleLadders()
    {
        if (!climbingLadder && (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow)) && curLadder != null && curLadder.GetComponent<CollisionDetector>().isColliding)
        {
            // Entering the ladder clears every other movement state and marks the player grounded;
            // the bottom collider is switched on so reaching the foot can be detected.
            ladderBottomCollider.enabled = true;
            climbingLadder = true;
            movingHoriz = false;
            crouching = false;
            jumping = false;
            pushing = false;
            touchingGround = true;
        }
        else if (climbingLadder)
        {
            // Operator precedence groups this as (at the bottom and holding down) or Space pressed
            // this frame.
            if (ladderBottomColliderScript.isColliding && (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) || Input.GetKeyDown(KeyCode.Space))
            {
                // Space leaves with a jump; reaching the bottom while holding down just lets go.
                if (Input.GetKey(KeyCode.Space))
                    Jump();
                    
                climbingLadder = false;
                touchingGround = false;
                ladderBottomCollider.enabled = false;
            } else
            {
                // Upward climbing stops once the ladder detector loses contact, and with no key
                // held the body is held still.
                if ((Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)) && curLadder.GetComponent<CollisionDetector>().isColliding)
                    rb.velocity = Vector3.up * climbSpeed;
                else if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
                    rb.velocity = Vector3.down * climbSpeed;
                else
                    rb.velocity = Vector2.zero;
            }
        }
        
    }
    /// <summary>
    /// Runs in FixedUpdate. Example: an axis of 1 while jumping gives 1.25, and crouching as well
    /// with crouchMultiplier 0.5 gives 0.625.
    /// </summary>
    private void handleHoriz()
    {
        horizontalMovement = Input.GetAxis("Horizontal");
        if (jumping)
        {
            horizontalMovement *= 1.25f;
        }
        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) // Crouching via keypress
        {
            horizontalMovement *= crouchMultiplier;
            standCollider.enabled = false;
            crouchCollider.enabled = true;
            crouchAntiCollider.enabled = true;
            crouching = true;
        }
        else if (crouchAntiColliderScript.isColliding) //Crouching via colliding anti collider under player
        {
            horizontalMovement *= crouchMultiplier;
            standCollider.enabled = false;
            crouchCollider.enabled = true;
            crouchAntiCollider.enabled = true;
            crouching = true;
        }
        else // Not crouching at all
        {
            crouching = false;
            standCollider.enabled = true;
            crouchCollider.enabled = false;
            crouchAntiCollider.enabled = false;
        }
    }

    /// <summary>
    /// Only ever sets pushing; FixedUpdate clears it once E is released, boxTrigger is null or
    /// contact ends, while pushable is checked only here.
    /// </summary>
    private void handlePushBox()
    {
        if (Input.GetKey(KeyCode.E) && boxTrigger != null && boxTrigger.isColliding)
        {
            if (boxTrigger.transform.parent.gameObject.GetComponent<BoxPush>().pushable)
            {
                pushing = true;
            }

        }

    }

    private void handleStandMovableBox()
    {
        // Example: on top of a box the detector touches and the anti-detector does not, so the
        // collider is on and the box counts as ground in OnTriggerStay2D.
        movableBoxCollider.enabled = movableBoxDetectorScript.isColliding && !movableBoxAntiDetectorScript.isColliding;
    }

    private void handleVert()
    {

        bool antiCol = crouchAntiColliderScript.isColliding;

        // A jump needs ground, no contact on the crouch detector, no pushing and an expired 0.05 s
        // cooldown.
        if (Input.GetKey(KeyCode.Space) && touchingGround && !antiCol && !pushing && jumpTimerValid)
        {
            Jump();
        }
        if (Input.GetKey(KeyCode.Space))
        {
            // At 60 fps this adds about -0.083 to vertical speed per frame with the default -5.
            rb.velocity += new Vector2(0f, gravityHeld * Time.deltaTime);
        }
        else
        {
            // Releasing Space while rising zeroes upward speed, so a quick tap gives a short hop.
            if (rb.velocity.y > 0)
            {
                rb.velocity = new Vector2(rb.velocity.x, 0);
            }

            rb.velocity += new Vector2(0f, gravityReleased * Time.deltaTime);
        }
    }

    /// <summary>
    /// Shared by ground jumps and ladder exits: it replaces vertical speed with jumpVel and keeps
    /// the horizontal part.
    /// </summary>
    private void Jump()
    {
        jumpTimerValid = false;

        // Invoke finds the method by its name, so ResetJumpTimer must keep that name.
        Invoke("ResetJumpTimer", 0.05f);
        gameObject.GetComponent<SoundControllerScript>().playSound("Jump");

        rb.velocity = new Vector2(rb.velocity.x, jumpVel);
        StartCoroutine(resetJumping());
    }

    void ResetJumpTimer()
    {
        jumpTimerValid = true;
    }

    /// <summary>
    /// Example: crouch-walking during a jump gives crouchMovingLoudness plus jumpLoudness; standing
    /// still on the ground gives 0.
    /// </summary>
    void loudnessUpdate()
    {
        sound = 0;

        if (movingHoriz)
        {
            if (crouching)
            {
                sound = crouchMovingLoudness;
            }
            else
            {
                sound = movingLoudness;
            }
        }

        if (jumping)
        {
            sound += jumpLoudness;
        }
    }

    /// <summary>
    /// While jumping is true handleHoriz boosts horizontal input by 1.25 and loudnessUpdate adds
    /// jumpLoudness.
    /// </summary>
    IEnumerator resetJumping()
    {
        jumping = true;
        yield return new WaitForSeconds(.2f);
        jumping = false;
    }

    /// <summary>
    /// Message scripts call this right before disabling the component, after which Update and
    /// FixedUpdate stop running.
    /// </summary>
    public void stopMovement()
    {
        rb.velocity = new Vector2(0, 0);
    }

    // Update is called once per frame
    void Update()
    {
        handleVisuals();
        // Ladder handling runs before the check below, so climbing that starts this frame already
        // skips the other handlers.
        handleLadders();

        if (!climbingLadder)
        {
            handlePushBox();
            handleStandMovableBox();
            handleVert();
            loudnessUpdate();
        }
    }

    /// <summary>
    /// Example: axis 1 and speed 5 give 1.5 while pushing with the default pushMultiplier 0.3, and
    /// 5 otherwise; on a ladder horizontal speed is left to handleLadders.
    /// </summary>
    private void FixedUpdate()
    {
        handleHoriz();

        if (pushing)
        {
            rb.velocity = new Vector2(Input.GetAxis("Horizontal") * speed * pushMultiplier, rb.velocity.y);
        }
        else if (!climbingLadder)
        {
            rb.velocity = new Vector2(horizontalMovement * speed, rb.velocity.y);
        }

        // Cleared after velocity is applied, so a push lasts into the next Update, where
        // handlePushBox decides again.
        if (!Input.GetKey(KeyCode.E) || boxTrigger == null || !boxTrigger.isColliding)
        {
            pushing = false;
        }
    }

    /// <summary>
    /// handleVisuals never touches Crying, so the flag stays set until StopCrying.
    /// </summary>
    public void StartCrying()
    {
        animator.SetBool("Crying", true);
    }

    public void StopCrying()
    {
        animator.SetBool("Crying", false);
    }
}
