/*
 * When apply() runs, loads the named scene, first resetting Master.respawnPoint to zero if the
 * current scene's name contains "Night".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartNewLevel : AVoidFunc
{
    [SerializeField]
    private string levelName;
    public StartNewLevel(string levelName)
    {
        this.levelName = levelName;
    }

    public override void apply()
    {
        if (SceneManager.GetActiveScene().name.Contains("Night"))
        {
            Master.respawnPoint = Vector3.zero;
        }

        SceneManager.LoadScene(levelName);
    }
}
