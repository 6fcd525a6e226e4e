using UnityEngine;

public class LitteralyJustDisables : MonoBehaviour
{
    private int count;

    /// <summary>
    /// Runs on each enable; only the first enable deactivates the object, so later activations keep
    /// it on.
    /// </summary>
    void OnEnable()
    {
        if (count == 0)
        {
            gameObject.SetActive(false);
            count++;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
