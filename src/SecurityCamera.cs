/*
 * Turns a camera toward the player at random intervals. Update adds frame time and, once it
 * reaches an interval drawn between minSeconds and maxSeconds, draws the next interval and starts
 * a coroutine that rotates the camera while the attached AudioSource plays. The coroutine resets
 * the shared timer every frame, so the next interval counts from the end of the turn.
 */
using System.Collections;
using UnityEngine;

public class SecurityCamera : MonoBehaviour
{
    [SerializeField]
    private Transform cameraTransform;
    [SerializeField]
    private float minSeconds;
    [SerializeField]
    private float maxSeconds;

    private float moveTimer = 0f;
    private float seconds = 0f;

    private AudioSource moveAudioSource;


    void Awake()
    {
        moveAudioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        NextRandom();

    }

    void Update()
    {
        moveTimer += Time.deltaTime;
        if (moveTimer >= seconds)
        {
            moveTimer = 0f;
            NextRandom();

            LookAtPlayer();
        }
    }

    void LookAtPlayer()
    {
        StartCoroutine(CR_LookAtPlayer());
    }
    IEnumerator CR_LookAtPlayer()
    {
        moveAudioSource.Play();

        // The turn stops 0.2 seconds before the clip ends, or earlier once the camera is within 5
        // degrees of the target.
        for (float t = 0; t < moveAudioSource.clip.length - 0.2f; t += Time.deltaTime)
        {
            moveTimer = 0f;

            Vector3 direction = (GameManager.inst.playerObject.transform.position - cameraTransform.position).normalized;
            Vector2 direction2 = new Vector2(direction.x, direction.z).normalized;
            // Turns the Atan2 angle into a clockwise heading from +z: a player straight along +z
            // gives Atan2 of 90, so -90 + 90 = 0.
            float angle = Mathf.Atan2(direction2.y, direction2.x) * Mathf.Rad2Deg * -1f + 90f;

            var targetRotation = Quaternion.AngleAxis(angle, cameraTransform.up);
            // Limits the turn to 40 degrees per second.
            var rotation = Quaternion.RotateTowards(cameraTransform.rotation, targetRotation, Time.deltaTime * 40f);

            cameraTransform.rotation = rotation;

            if (Quaternion.Angle(cameraTransform.rotation, targetRotation) < 5)
            {
                break;
            }
            yield return null;
        }
        moveAudioSource.Stop();

    }

    void NextRandom()
    {
        seconds = Random.Range(minSeconds, maxSeconds);

    }
}
