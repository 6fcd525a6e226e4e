using UnityEngine;

/// <summary>
/// Checkpoint: the player entering it keeps this position as the respawn point and, in the boss
/// scene, the boss's waypoint index for BossTeddyAI to resume from.
/// </summary>
public class TriggerScript : MonoBehaviour
{
    // Static like Master's values, so it outlives the scene load after a death.
    private static int savedBossIndex;

    // Reads 0 while no respawn point is set.
    public int bossIndex
    {
        get { return Master.respawnPoint == Vector3.zero ? 0 : savedBossIndex; }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Master.respawnPoint = transform.position;
            GameObject boss = GameObject.Find("FinalBoss");
            if (boss != null)
            {
                savedBossIndex = boss.GetComponent<BossTeddyAI>().i;
            }
        }
    }
}
