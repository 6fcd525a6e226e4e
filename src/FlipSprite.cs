using UnityEngine;

/// <summary>
/// Mirrors the sprite to match the sign of the X scale; at exactly zero scale it leaves flipX
/// unchanged.
/// </summary>
public class FlipSprite : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.localScale.x > 0f)
        {
            GetComponent<SpriteRenderer>().flipX = false;
        }
        if (transform.localScale.x < 0f)
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }
    }
}
