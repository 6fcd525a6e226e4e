/*
 * A platform that starts falling when the player detector fires, gaining downward speed in
 * FixedUpdate. After respawnTime it returns to its start position with zero velocity. It
 * deactivates itself whenever its top detector reports a collision.
 */
using UnityEngine;

public class FallingPlatform : MonoBehaviour
{
    [SerializeField] CollisionDetector playerDetector;
    [SerializeField] float respawnTime;
    [SerializeField] float fallGravity;

    [SerializeField] CollisionDetector topCollider;

    Vector3 initialPos;
    Rigidbody2D rb;

    bool falling;
    // Start is called before the first frame update
    void Start()
    {
        initialPos = transform.position;
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (playerDetector.isColliding && !falling) {
            falling = true;
            // The falling flag ensures only one Respawn is scheduled per fall.
            Invoke("Respawn", respawnTime);
        }
        if (topCollider.isColliding) {
            gameObject.SetActive(false);
        }
    }

    private void FixedUpdate() {
        if (falling == true) {
            // fallGravity is a downward acceleration in units per second squared; inside
            // FixedUpdate, Time.deltaTime returns the fixed step.
            rb.velocity = rb.velocity - new Vector2(0, fallGravity * Time.deltaTime);
        }
    }

    void Respawn() {
        gameObject.SetActive(true);
        transform.position = initialPos;
        rb.velocity = new Vector2(0, 0);
        falling = false;
    }
}
