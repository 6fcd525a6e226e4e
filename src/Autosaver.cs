/*
 * Stores the active scene's name under the "Scene" preference on load.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Autosaver : MonoBehaviour
{
    private void Awake()
    {
        PlayerPrefs.SetString("Scene", SceneManager.GetActiveScene().name);
    }

}
