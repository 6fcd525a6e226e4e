/*
 * Starts a scene's first music on the player's SoundControllerScript and crossfades through the
 * shared musicFadeMultiplier. switchMusic lowers the multiplier to zero at fadeSpeed per second,
 * stops the old music, starts the new track, and raises the multiplier back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicPlayer : MonoBehaviour
{
    [Header("If nothing, leave unfilled")]
    [SerializeField] Sound firstMusic;

    SoundControllerScript scs;
    [SerializeField] float fadeSpeed = 1f;

    // Start is called before the first frame update
    void Start()
    {
        
        scs = GameObject.FindGameObjectWithTag("Player").GetComponent<SoundControllerScript>();
        
        // Resetting the multiplier makes music start at full fade level, whatever value the
        // controller held before.
        scs.musicFadeMultiplier = 1;

        if (firstMusic != null)
        {
            scs.playSound(firstMusic.name);
        }

            
    }

    public void switchMusic(Sound newMusic)
    {
        StartCoroutine(fadeIntoNew(newMusic));
    }

    IEnumerator fadeIntoNew(Sound newMusic)
    {
        while (scs.musicFadeMultiplier > 0) {
            // With fadeSpeed 1 each half of the crossfade takes about a second; the value can end
            // slightly below 0 or slightly above 1.
            scs.musicFadeMultiplier -= fadeSpeed * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        scs.stopMusic();
        scs.playSound(newMusic.name);
        while (scs.musicFadeMultiplier < 1)
        {
            scs.musicFadeMultiplier += fadeSpeed * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

}
