using UnityEngine;

public class BullyFear : MonoBehaviour
{
    private GameObject player;
    private FearMeter fm;

    [SerializeField]
    private float radius, increaseBy;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        fm = player.GetComponent<FearMeter>();
    }

    // Update is called once per frame
    void Update()
    {
        // Full distance in every direction, unlike the horizontal distance used for sound.
        float dist = (transform.position - player.transform.position).magnitude;
        print(dist);
        if (dist < radius)
        {
            // Fear rises by increaseBy per second inside the radius, independent of frame rate.
            fm.updateFearBy(increaseBy * Time.deltaTime);
        }
    }
}
