/*
 * Watches the FearMeter on this object and, once fear reaches 100, loads the death scene for the
 * current night; in any other scene nothing happens.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeathHandler : MonoBehaviour
{
    FearMeter fm;
    void Start()
    {
        fm = GetComponent<FearMeter>();
    }

    // Update is called once per frame
    void Update()
    {
        // The null check covers objects that have no FearMeter.
        if (fm != null && fm.fear >= 100)
        {
            if (SceneManager.GetActiveScene().name.Equals("Night 1"))
            {
                SceneManager.LoadScene("Death 1");
            }
            else if (SceneManager.GetActiveScene().name.Equals("Night 2"))
            {
                SceneManager.LoadScene("Death 2");
            } else if (SceneManager.GetActiveScene().name.Equals("Night 3"))
            {
                SceneManager.LoadScene("Death 3");
            }
            
        }
    }
}
