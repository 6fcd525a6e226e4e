/*
 * A button action that saves "Day 1" as the scene, loads "_Morning 1" and resets the static
 * respawn point to the origin.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NewGameButton : AVoidFunc
{
    public override void apply()
    {
        PlayerPrefs.SetString("Scene", "Day 1");
        SceneManager.LoadScene("_Morning 1");
        Master.respawnPoint = Vector3.zero;
    }
}
