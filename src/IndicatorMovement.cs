/*
 * Bobs the object up and down: adding cos(time·speed)·height per second makes its offset a sine
 * wave with amplitude height/speed.
 */
using UnityEngine;

public class IndicatorMovement : MonoBehaviour
{
    [SerializeField] float height;
    [SerializeField] float speed;
    private float time;
    // Update is called once per frame
    void Update()
    {
        time += Time.deltaTime;

        transform.position += new Vector3(0, Mathf.Cos(time * speed) * height * Time.deltaTime, 0);
    }
}
