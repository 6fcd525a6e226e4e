using UnityEngine;

public class EnableTeddy : MonoBehaviour
{
    public GameObject teddy;
    // Start is called before the first frame update
    void Start()
    {
        teddy.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Any 2D trigger entering this object's collider activates the teddy; the other collider is
    /// not checked.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        teddy.SetActive(true);
    }
}
