/*
 * Blinks the attached Light, staying on for onTime and off for offTime seconds, starting from
 * whatever enabled state it had.
 */
using UnityEngine;

public class LightBlinker : MonoBehaviour
{
    private new Light light;

    [SerializeField]
    private float onTime = 1f;
    [SerializeField]
    private float offTime = 1f;

    private float timer;
    private bool on;

    private void Awake()
    {
        light = GetComponent<Light>();
        // The phase starts from the light's current state, so a disabled light begins with its off
        // time.
        on = light.enabled;
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (on)
        {
            if (timer >= onTime)
            {
                on = !on;
                light.enabled = on;
                // Subtracting instead of zeroing carries the overshoot into the next phase: with
                // onTime 1 and timer 1.02, the off phase starts at 0.02, so the cycle does not
                // drift.
                timer -= onTime;
            }
        }
        else
        {
            if (timer >= offTime)
            {
                on = !on;
                light.enabled = on;
                timer -= offTime;
            }
        }
    }
}
