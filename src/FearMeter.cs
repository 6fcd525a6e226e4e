using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Experimental.Rendering.Universal;

/// <summary>
/// Holds the player's fear value and turns it into the bar, light intensity and heartbeat and tone
/// volumes.
/// </summary>
public class FearMeter : MonoBehaviour
{
    public float fear;
    [SerializeField] private Slider fearBar;

    [SerializeField] private float lightMultiplier = 1;

    public Light2D globalLight;
    public Light2D globalLightFG;

    public List<FearBuildup> enemyScripts;

    [SerializeField] private float fearDecreaseRate;
    public float hitEnemyAmount = 999;

    [SerializeField] private float heartbeatMaxVol = 1;
    [SerializeField] private float horrorToneMaxVol = 1;

    [SerializeField] private Sound heartbeat;
    [SerializeField] private Sound horrorTone;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<SoundControllerScript>().playSound(heartbeat.name);
        GetComponent<SoundControllerScript>().playSound(horrorTone.name);

        // Only enemies tagged Enemy at Start are tracked, so enemies spawned later never block the
        // drain.
        GameObject[] fearEnemies = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject enemy in fearEnemies)
        {
            if (enemy.GetComponent<FearBuildup>() != null) enemyScripts.Add(enemy.GetComponent<FearBuildup>());
        }
    }

    // Update is called once per frame
    void Update()
    { 
        fearBar.value = fear;
        // Clamped only at the bottom; fear has no upper limit here.
        if (fear <= 0)
        {
            fear = 0;
        }

        considerDecreaseFear();        

        // The curves read fear up to 100: past it the quadratic turns back up and the lights go negative.
        float curveFear = Mathf.Min(fear, 100);
        // Volume is the inverse of the light curve: at fear 0 the curve gives about 0.989, so
        // volume is near 0.
        heartbeat.volume = heartbeatMaxVol - (heartbeatMaxVol * ((0.00006285714f * curveFear * curveFear) - (0.01608571f * curveFear) + 0.9885714f)); //take the inverse of the y-value used for lights
        horrorTone.volume = horrorToneMaxVol - (horrorToneMaxVol * ((0.00006285714f * curveFear * curveFear) - (0.01608571f * curveFear) + 0.9885714f));

        //global light gets darker the more fear you have
        //don't set to 0, because the gameplay light should always exist
        //but not negative, because then lights come out of the ground
        globalLight.intensity = (0.00006285714f * curveFear * curveFear) - (0.01608571f * curveFear) + 0.9885714f;
        globalLight.intensity *= lightMultiplier;
        // Gives 1.2 at fear 0 and 0.2 at fear 100 and above.
        globalLightFG.intensity = 1.2f - (curveFear/100);
    }

    void considerDecreaseFear()
    {
        // Stays true only while no tracked enemy reports itself as near.
        bool areAnyEnemiesNearPlayer = true;

        foreach (FearBuildup fb in enemyScripts)
        {
            if (fb.nearPlayer == true) areAnyEnemiesNearPlayer = false;
        }

        if (areAnyEnemiesNearPlayer == true)
        {
            // Drains only while every enemy is away, at fearDecreaseRate per second.
            updateFearBy(- fearDecreaseRate * Time.deltaTime);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Instadeath"))
        {
            updateFearTo(hitEnemyAmount);
        }

    }

    public void updateFearBy(float amount)
    {
        fear += amount;
    }

    public void updateFearTo(float amount)
    {
        fear = amount;
    }

}
