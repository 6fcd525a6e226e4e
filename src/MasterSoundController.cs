/*
 * Copies the three UI slider values into the player's SoundControllerScript when UpdateSoundFX is
 * called. Start must run first, since it finds the controller and resets every slider to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class MasterSoundController : MonoBehaviour
{
    public Slider masterVolume;
    public Slider musicVolume;
    public Slider fxVolume;

    SoundControllerScript sc;
    // Start is called before the first frame update
    void Start()
    {
        sc = GameObject.FindGameObjectWithTag("Player").GetComponent<SoundControllerScript>();
        masterVolume.value = 1;
        musicVolume.value = 1;
        fxVolume.value = 1;
    }

    public void UpdateSoundFX()
    {
        sc.masterVolume = masterVolume.value;
        sc.musicVolumeMultiplier = musicVolume.value;
        sc.fxVolumeMultiplier = fxVolume.value;
    }
}
