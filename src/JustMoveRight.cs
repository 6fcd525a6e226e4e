using UnityEngine;

/// <summary>
/// Hazard that keeps driving right; touching the player sets fear to 1000.
/// </summary>
public class JustMoveRight : MonoBehaviour
{
    Rigidbody2D rb;
    [SerializeField] float speed;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps the vertical velocity so gravity still works.
        rb.velocity = new Vector2(speed, rb.velocity.y);
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // Assumes the Player-tagged object has a FearMeter.
            other.gameObject.GetComponent<FearMeter>().fear = 1000;
        };

    }
    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.CompareTag("Player"))
        {
            other.gameObject.GetComponent<FearMeter>().fear = 1000;
        };
    }
}
