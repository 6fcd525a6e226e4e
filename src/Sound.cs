/*
 * Asset for one playable sound: its lookup name, whether it counts as effect or music, the clip,
 * looping, base volume and pitch, random pitch spread, and the distance over which panned volume
 * fades.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Sound", menuName = "Sound")]
public class Sound : ScriptableObject
{
    [Header("Name of Audio")]
    public string soundName;

    public enum Type { FX, MUSIC }; 
    [Space]
    [Header("Type of Audio")]
    public Type type;

    [Space]
    [Header("Audio Attributes")]
    public AudioClip clip;
    public bool loop;
    public float volume;


    [Space]
    [Header("In Game Horizontal Range (ONLY APPLIES TO SOUNDS THAT PAN)")]
    public float range;

    public float pitchVariation;
    [Header("Pitch Settings (1 is Normal)")]
    public float pitch = 1f;
}
