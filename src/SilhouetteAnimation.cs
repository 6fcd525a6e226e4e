using UnityEngine;

/// <summary>
/// Copies the player's movement flags into the silhouette's animator each frame.
/// </summary>
public class SilhouetteAnimation : MonoBehaviour
{
    [SerializeField] CharacterControllerScript playerScript;

    Animator myAnim;
    // Start is called before the first frame update
    void Start()
    {
        myAnim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Parameter names must match the animator's parameters exactly.
        myAnim.SetBool("Moving", playerScript.movingHoriz);
        myAnim.SetBool("InAir", playerScript.jumping);
        myAnim.SetBool("Climbing", playerScript.climbingLadder);
        myAnim.SetBool("Pushing", playerScript.pushing);
        myAnim.SetBool("Crawling", playerScript.crouching);
    }
}
