/*
 * Tracks whether the player carries the teddy. Storing it plays the "Get Teddy" sound, and Update
 * shows or hides the icon to match, touching the icon only when its state differs.
 */
using UnityEngine;

public class Pocket : MonoBehaviour
{
    [SerializeField] GameObject teddyIcon;
    public bool hasTeddy;
    

    public void storeTeddy() { gameObject.GetComponent<SoundControllerScript>().playSound("Get Teddy"); hasTeddy = true; }

    public void unstoreTeddy() { hasTeddy = false; }

    // Update is called once per frame
    void Update()
    {
        if (hasTeddy && !teddyIcon.activeSelf) teddyIcon.SetActive(true);
        else if (!hasTeddy && teddyIcon.activeSelf) teddyIcon.SetActive(false); 
             
    }
}
