/*
 * Plays one Sound on an AudioSource that it adds to its own object. Every frame it sets the volume
 * and stereo pan from the controller's volume settings and from the player's horizontal distance
 * to an optional source object. It removes itself from the controller's list and destroys its
 * object once playback stops. The sound and source fields must be set before Start runs, because
 * Start reads the clip, loop and pitch from sound.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioUpdater : MonoBehaviour
{
    /*
     * created in SoundControllerScript when sound is played
     * destroyed when sound is done playing
     * handles stero on sound affects
     */

    //assigned in soundController
    [HideInInspector]
    public Sound sound;
    [HideInInspector]
    public GameObject source;
    private bool started;

    private SoundControllerScript soundController;
    private AudioSource audioSource;

    void Start()
    {
        soundController = GameObject.FindGameObjectWithTag("Player").GetComponent<SoundControllerScript>();

        audioSource = gameObject.AddComponent<AudioSource>();

        audioSource.clip = sound.clip;


        
        //sound adjustment
        if (sound.type == Sound.Type.FX)
        {
            audioSource.volume = sound.volume * soundController.fxVolumeMultiplier;
        }
        else
        {
            audioSource.volume = sound.volume * soundController.musicVolumeMultiplier;
        }

        audioSource.volume *= soundController.masterVolume;

        audioSource.loop = sound.loop;
        audioSource.pitch = sound.pitch;

        // The random spread is centred on the base pitch: pitch 1 with variation 0.2 lands between
        // 0.9 and 1.1.
        audioSource.pitch += Random.Range((-sound.pitchVariation / 2f), (sound.pitchVariation / 2f));

        // updateSound overwrites the volume set above, so the fade multiplier and distance falloff
        // apply from the first frame of playback.
        updateSound();

        audioSource.Play();
        started = true;
    }

    void Update()
    {
        if (!audioSource.isPlaying && started)
        {
            // The entry is removed before destruction so the controller's list does not keep a
            // destroyed object.
            soundController.allAudioSources.Remove(this.gameObject);
            Destroy(this.gameObject);
        }

        updateSound();
    }

    private void updateSound()
    {
        float volume;
        float stereo = 0f;
        float playerDistance = 0f;

        if (sound.type == Sound.Type.FX)
        {
            volume = sound.volume * soundController.fxVolumeMultiplier;
        }
        else
        {
            volume = sound.volume * soundController.musicFadeMultiplier * soundController.musicVolumeMultiplier;
        }

        volume *= soundController.masterVolume;

        if (source != null)
        {
            playerDistance = GameObject.FindGameObjectWithTag("Player").transform.position.x - source.transform.position.x;
            // Volume falls off linearly with horizontal distance: range 10 and distance 4 keep 60%
            // of the base volume; past the range the value turns negative and is zeroed below.
            volume = volume * (1 - (Mathf.Abs(playerDistance) / sound.range));

            if (volume > 1f)
            {
                volume = 1f;
            }

            // Pan is opposite the player's offset and reaches 0.9 at the edge of the range: a
            // player 5 units right of the source with range 10 pans to -0.45.
            stereo = (-1) * (playerDistance / sound.range) * 0.9f;

        }

        if (volume < 0)
        {
            volume = 0f;
            stereo = 0f;
        }

        audioSource.volume = volume;
        audioSource.panStereo = stereo;
    }
}
