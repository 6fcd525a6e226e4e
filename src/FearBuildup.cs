/*
 * Feeds the player's FearMeter from one enemy. Each physics step it chooses a per-second fear rate
 * from the distance and from whether the enemy's EnemyAI is chasing. It also sets nearPlayer,
 * which FearMeter checks before letting fear decay. The chase bands come from the AI's
 * increasingFearRadius. Touching an unhidden player sets fear outright to hitByEnemy.
 */
using UnityEngine;
using TMPro;

public class FearBuildup : MonoBehaviour
{
    public float nearEnemy, farAgro, midAgro, closeAgro, hitByEnemy;
    public float nearEnemyDistance;
    private float farAgroDistance, midAgroDistance, closeAgroDistance;
    private HideHandler playerHideHandler;
    private FearMeter fm;
    public bool nearPlayer;
    [SerializeField] private EnemyAI AI;

    // Start is called before the first frame update
    void Start()
    {
        playerHideHandler = GameObject.FindGameObjectWithTag("Player").GetComponent<HideHandler>();
        fm = GameObject.FindGameObjectWithTag("Player").GetComponent<FearMeter>();
    }

    void FixedUpdate()
    {
        // The bands are recomputed every step so that radius changes apply at once; for example,
        // radius 8 gives bands of 8, 4 and 2.
        farAgroDistance = AI.increasingFearRadius;
        midAgroDistance = AI.increasingFearRadius / 2;
        closeAgroDistance = AI.increasingFearRadius / 4;

        // A vector's magnitude is never negative, so the Mathf.Abs calls below leave it unchanged.
        Vector3 distFromPlayer = gameObject.transform.position - AI.target.transform.position;

        if (!AI.target.GetComponent<HideHandler>().hidden)
        {
            // Branches are tried in order: first the not-chasing near check, then the chase bands
            // from nearest outward. So a chasing enemy at distance 1.5 with radius 8 adds
            // closeAgro, not midAgro or farAgro.
            if (Mathf.Abs(distFromPlayer.magnitude) < nearEnemyDistance && !AI.chasing)
            {
                nearPlayer = true;
                // Multiplying by fixedDeltaTime turns nearEnemy into a per-second rate.
                fm.updateFearBy(nearEnemy * Time.fixedDeltaTime);
            }
            else if (AI.chasing && Mathf.Abs(distFromPlayer.magnitude) < closeAgroDistance)
            {
                nearPlayer = true;
                fm.updateFearBy(closeAgro * Time.fixedDeltaTime);
            }
            else if (AI.chasing && Mathf.Abs(distFromPlayer.magnitude) < midAgroDistance)
            {
                nearPlayer = true;
                fm.updateFearBy(midAgro * Time.fixedDeltaTime);
            }
            else if (AI.chasing && Mathf.Abs(distFromPlayer.magnitude) < farAgroDistance)
            {
                nearPlayer = true;
                fm.updateFearBy(farAgro * Time.fixedDeltaTime);
            }
            else
            {
                nearPlayer = false;
            }
        }
        else
        {
            if (Mathf.Abs(distFromPlayer.magnitude) < nearEnemyDistance)
            {
                // While the player is hidden, fear does not rise, but nearPlayer still blocks the
                // meter's decay when the enemy is within nearEnemyDistance.
                nearPlayer = true;
            } else {
                nearPlayer = false;
            }
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.CompareTag("Player")) 
        {
            if (playerHideHandler.hidden == false)
            {
                // This replaces the fear value rather than adding to it.
                fm.updateFearTo(hitByEnemy);
            }
        }
    }

}
