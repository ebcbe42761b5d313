/*
 * Plays the attached AudioSource at random intervals between minSeconds and maxSeconds. Before
 * each play it moves to a random horizontal point between minRange and maxRange from its starting
 * local position and picks a random pitch.
 */
using UnityEngine;

public class OccasionalSound : MonoBehaviour
{
    [SerializeField]
    private float minSeconds = 10f;
    [SerializeField]
    private float maxSeconds = 120f;
    [SerializeField]
    private float minPitch = 0.8f;
    [SerializeField]
    private float maxPitch = 1.2f;
    [SerializeField]
    private float minRange = 20f;
    [SerializeField]
    private float maxRange = 60f;
    [SerializeField]
    private bool playOnAwake;

    AudioSource audioSource;

    Vector3 initialPosition;

    float timer;
    float seconds;

    void Awake()
    {
        initialPosition = transform.localPosition;
        audioSource = GetComponent<AudioSource>();
        NextRandom();
        if (playOnAwake)
        {
            // Setting the timer to the interval makes the first Update play at once.
            timer = seconds;
        }
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (timer >= seconds)
        {
            // Resetting to zero drops any overshoot, and the next interval is drawn before
            // positioning.
            timer = 0f;
            NextRandom();

            Vector2 randomDirection = Random.insideUnitCircle.normalized;

            // Normalizing a zero vector gives zero. In that case this play is skipped, and the
            // newly drawn interval still applies.
            if (randomDirection.sqrMagnitude == 0)
            {
                Debug.LogWarning("Random Direction was 0!");
                return;
            }

            randomDirection *= Random.Range(minRange, maxRange);

            // The offset is applied in the parent's local space on x and z, keeping the original
            // height.
            transform.localPosition = initialPosition + new Vector3(randomDirection.x, 0f, randomDirection.y);

            audioSource.pitch = Random.Range(minPitch, maxPitch);
            audioSource.Play();
        }
    }

    private void NextRandom()
    {
        seconds = Random.Range(minSeconds, maxSeconds);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        // The two spheres around the current position mark the inner and outer play distances.
        Gizmos.DrawWireSphere(transform.position, minRange);
        Gizmos.DrawWireSphere(transform.position, maxRange);
    }
}
