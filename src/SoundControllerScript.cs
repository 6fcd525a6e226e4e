using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;


public class SoundControllerScript : MonoBehaviour
{
    /* 
     * Always in scene and handlese all game sounds
     */

    [Header("Volume Multipliers")]
    public float masterVolume;

    public float fxVolumeMultiplier;

    public float musicVolumeMultiplier;

    public float musicFadeMultiplier;

    private GameObject curMusic;

    [Header("Add all the Sounds in the game here")]
    public List<Sound> sounds;

    [HideInInspector]
    public List<GameObject> allAudioSources;

    private GameObject audioPlayer;

    /// <summary>
    /// Parent object that gathers every spawned audio object under this controller.
    /// </summary>
    void Awake()
    {
        audioPlayer = new GameObject();
        audioPlayer.transform.parent = transform;
        audioPlayer.name = "AudioPlayer";

    }

    /// <summary>
    /// Returns the first sound whose name matches exactly, or null if none does.
    /// </summary>
    private Sound findSound(string name)
    {

        foreach (Sound s in sounds)
        {
            if (s.soundName.Equals(name))
            {
                return s;
            }
        }

        return null;
    }

    /// <summary>
    /// Plays a sound with no position, so it is never panned or attenuated by distance. Unknown
    /// names do nothing.
    /// </summary>
    public void playSound(string name)
    {
        // goes through all the sounds and compares to see if sound is avaliable
        Sound sound = findSound(name);
        if (sound != null)
        {
            //creates an audio updater and puts it through AudioPlayer
            GameObject newAudioUpdater = new GameObject();
            newAudioUpdater.transform.parent = audioPlayer.transform;

            newAudioUpdater.name = name + " Audio";

            newAudioUpdater.AddComponent<AudioUpdater>();
            newAudioUpdater.GetComponent<AudioUpdater>().sound = sound;
            newAudioUpdater.GetComponent<AudioUpdater>().source = null;

            if(sound.type == Sound.Type.MUSIC)
            {
                // Only the most recently started music is tracked, so stopMusic stops only that
                // one.
                curMusic = newAudioUpdater;
            }

            allAudioSources.Add(newAudioUpdater);
        }
    }

    /// <summary>
    /// Plays a sound whose volume and pan follow the source's horizontal distance from the player.
    /// </summary>
    public void playSound(string name, GameObject source)
    {
        // goes through all the sounds and compares to see if sound is avaliable
        Sound sound = findSound(name);
        if (sound != null)
        {
            //creates an audio updater and puts it through AudioPlayer
            GameObject newAudioUpdater = new GameObject();
            newAudioUpdater.transform.parent = audioPlayer.transform;

            newAudioUpdater.name = name + " Audio";

            newAudioUpdater.AddComponent<AudioUpdater>();
            newAudioUpdater.GetComponent<AudioUpdater>().sound = sound;
            newAudioUpdater.GetComponent<AudioUpdater>().source = source;

            if (sound.type == Sound.Type.MUSIC)
            {
                curMusic = newAudioUpdater;
            }

            allAudioSources.Add(newAudioUpdater);
        }
    }

    /// <summary>
    /// Stopping lets the AudioUpdater see playback ended and destroy itself.
    /// </summary>
    public void stopMusic()
    {
        if (curMusic != null)
        {
            curMusic.GetComponent<AudioSource>().Stop();
        }
    }
}
