/*
 * Once fadeAllSprites is called, lowers the alpha of every child sprite of objectToFade by 0.01
 * per step, with steps totalTime/50 seconds apart. When alpha reaches zero, it deactivates the
 * listed objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeSprites : MonoBehaviour
{
    public GameObject objectToFade;
    public List<GameObject> objectsToDestroy;
    public float totalTime;
    bool fading;
    float nextTime;
    float alpha;

    void Start() {
        fading = false;
        nextTime = 0;
        alpha = 1;
    }

    public void fadeAllSprites() {
        fading = true;
    }

    void Update() {
        if (fading == true && Time.time > nextTime) {
            // Going from 1 to 0 takes about 100 steps at totalTime/50 each, so the fade lasts
            // about twice totalTime; for example, totalTime 2 gives steps 0.04 s apart and roughly
            // 4 s in all.
            nextTime = Time.time + (totalTime / 50f);

            SpriteRenderer[] sprList = objectToFade.GetComponentsInChildren<SpriteRenderer>();

            foreach (SpriteRenderer spr in sprList) {
                spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, alpha);
            }

            alpha -= 0.01f;

            if (alpha <= 0) fading = false;
        }

        // Alpha stays at or below zero afterwards, so this deactivation repeats every frame from
        // then on.
        if (alpha <= 0) {
            foreach (GameObject f in objectsToDestroy)
                f.SetActive(false);
        }
    }
}
