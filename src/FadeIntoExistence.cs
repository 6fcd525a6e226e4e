/*
 * Makes the sprite fully transparent each time the object is enabled, then raises its alpha by
 * about one per second in Update until it is opaque.
 */
using UnityEngine;

public class FadeIntoExistence : MonoBehaviour
{
    SpriteRenderer mine;
    private void OnEnable() {
        mine = GetComponent<SpriteRenderer>();
        mine.color = new Color(mine.color.r, mine.color.g, mine.color.b, 0);
    }

    void Update() {
        
        if (mine.color.a < 1) {
            mine.color += new Color(0, 0, 0, 1f * Time.deltaTime);
        }
        
    }
}
