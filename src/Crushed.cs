using UnityEngine;

/// <summary>
/// Destroys the parent object once this detector reports an overlap with its required tag.
/// </summary>
public class Crushed : MonoBehaviour
{
    CollisionDetector cd;
    Collider2D bc;

    // Start is called before the first frame update
    void Start()
    {
        cd = GetComponent<CollisionDetector>();
        
    }

    // Update is called once per frame
    void Update()
    {
        if (cd.isColliding)
        {
            Debug.Log("Being Destroyed");
            Destroy(transform.parent.gameObject);
        }
    }
}
