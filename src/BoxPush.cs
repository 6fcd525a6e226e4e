/*
 * Lets the player push a box sideways. The box's x position stays frozen unless the player is
 * pushing, the push detector reports contact and the box is pushable. A box with an inner detector
 * is not pushable while that detector reports a collision. A box with a semi-solid collider
 * enables it only while the box is being moved. Speed comes from the player controller's speed and
 * push multiplier.
 */
using UnityEngine;

public class BoxPush : MonoBehaviour
{
    private GameObject player;
    private Rigidbody2D rb;
    
    //for all boxes:
    [SerializeField]
    private CollisionDetector pushCollDet;
    [Header("Only For Hidable Boxes")]
    [SerializeField]
    private CollisionDetector innerCollDet;
    [SerializeField]
    private Collider2D semiSolid;
    [SerializeField]
    private CharacterControllerScript playerController;
    public bool pushable;

    // Start is called before the first frame update
    void Start()
    {
        if(semiSolid != null)
        {
            semiSolid.enabled = false;
        }
        
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<CharacterControllerScript>();

        player = GameObject.FindGameObjectWithTag("Player");
        rb = GetComponent<Rigidbody2D>();
        // Boxes start locked in x; only an active push unlocks that axis.
        rb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
        
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (semiSolid != null)
        {
            // If the player hits a semi-solid box while not pushing and the named scene collider
            // is disabled, collisions between these two colliders are switched off from then on.
            if (other.gameObject.tag == "Player"
                && playerController.pushing == false
                && GameObject.Find("MovableBox Collider (Stay Default)").GetComponent<Collider2D>().enabled == false)
            {
                //something about hitting a top corner of a box can make you spin off
                Physics2D.IgnoreCollision(other.collider, GetComponent<Collider2D>());
            }
        }
    }

    void FixedUpdate()
    {
        //to determine if a box is pushable or not
        if(innerCollDet == null)
        {
            // A box without an inner detector is always pushable; a hidable box is pushable only
            // while nothing is inside it.
            pushable = true;
        }
        else if(innerCollDet.isColliding == false)
        {
            pushable = true;
        }
        else
        {
            pushable = false;
        }

        // A move needs all three: the player's pushing flag, contact on the push detector and a
        // pushable box.
        bool moveBox = (player.GetComponent<CharacterControllerScript>().pushing 
            && (pushCollDet.isColliding && pushable));

        if (moveBox)
        {
            // Only the x freeze is cleared, so rotation stays locked; with zero input the velocity
            // is left as it was.
            rb.constraints &= ~RigidbodyConstraints2D.FreezePositionX;
            if(player.transform.position.x > transform.position.x)
            {
                if (Input.GetAxis("Horizontal") < 0)
                {
                    rb.velocity = new Vector2(playerController.speed * Input.GetAxis("Horizontal") * playerController.pushMultiplier, rb.velocity.y);
                }
                if (Input.GetAxis("Horizontal") > 0)
                {
                    // Input pointing away from the box (pulling) gets 1.5 times the push speed;
                    // input toward it uses the plain product of speed, input and push multiplier.
                    rb.velocity = new Vector2(1.5f * 
                        playerController.speed * Input.GetAxis("Horizontal") * playerController.pushMultiplier, rb.velocity.y);
                }
            }
            else
            {
                if (Input.GetAxis("Horizontal") < 0)
                {
                    rb.velocity = new Vector2(1.5f * 
                        playerController.speed * Input.GetAxis("Horizontal") * playerController.pushMultiplier, rb.velocity.y);
                }
                if (Input.GetAxis("Horizontal") > 0)
                {
                    rb.velocity = new Vector2(playerController.speed * Input.GetAxis("Horizontal") * playerController.pushMultiplier, rb.velocity.y);
                }
            }



        }
        else
        {
            // Sets both freeze flags again, locking x until the next push.
            rb.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
        }


        //for hidable boxes
        if(innerCollDet != null && semiSolid != null)
        {
            // The semi-solid collider is enabled only while the box is moving.
            if (moveBox)
            {
                semiSolid.enabled = true;
            }
            else
            {
                semiSolid.enabled = false;
            }
        }
    }
}
