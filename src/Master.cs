using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Static values outlive scene loads, so the level and respawn point carry across scenes.
/// </summary>
public class Master : MonoBehaviour
{
    //use this to keep track of new game or no, and to start at correct place in correct level

    public static string currentLevel;
    public static Vector3 respawnPoint;

    public void returnToDream(string levelName)
    {
        SceneManager.LoadScene(levelName);
    }

}
