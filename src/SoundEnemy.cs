/*
 * Computes how loud the player is at this enemy. The player's sound value shrinks geometrically
 * with distance, multiplied by soundDampenMultiplier per unit, and is scaled again by
 * wallDampenMultiplier when a Ground-tagged collider lies between them horizontally. SoundEnemyAI
 * compares currentSound with hearingThreshold.
 */
using UnityEngine;

public class SoundEnemy : MonoBehaviour
{
    public float hearingThreshold = 5f;
    public float soundDampenMultiplier;
    public float wallDampenMultiplier = 0.5f;
    [HideInInspector] public float currentSound;

    private float nextTime;
    private GameObject player;

    private void Start()
    {
        currentSound = 0;
        player = GameObject.FindGameObjectWithTag("Player");
    }

    private void FixedUpdate()
    {
        //checking walls
        float xDir = transform.position.x - player.transform.position.x;
        Vector3 dir;

        
        // The ray points from the player toward the enemy along x.
        if (xDir < 0)
        {
            dir = -Vector3.right;
        } else {
            dir = Vector3.right;
        }
            
        // Set to true when a Ground-tagged collider lies on the ray.
        bool noWall = false;
        // The 0.95 factor keeps the ray just short of the enemy. Every hit is read, as the ray starts inside the player.
        foreach (RaycastHit2D rhit in Physics2D.RaycastAll(player.transform.position, dir, Mathf.Abs(xDir) * 0.95f))
        {
            if (rhit.collider.gameObject.tag == "Ground")
            {
                noWall = true;
            }
        }
        

        float distance = (transform.position - player.transform.position).magnitude;
        // For example, sound 10, multiplier 0.9 and distance 5 give 10 × 0.59 ≈ 5.9; the default
        // wall factor halves that to about 2.95.
        currentSound = player.GetComponent<CharacterControllerScript>().sound * Mathf.Pow(soundDampenMultiplier, distance);

        if (noWall)
        {
            currentSound *= wallDampenMultiplier;
        }
    }
}
