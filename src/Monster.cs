/*
 * Steps a monster along the positions of a MonsterSpawnPath toward the player and tracks whether
 * the flashlight cone overlaps it. Light holds it back: a lit monster cancels its post-move
 * reaction timer, and a move attempt waits up to five seconds for the player to look away.
 * Lighting it after it reaches the first or last step plays one low jumpscare and silences its
 * running sound. SetSpawnPath must be called before TryMove or MoveTo, since both read the path.
 */
using UnityEngine;

public class Monster : MonoBehaviour
{
    private MonsterSpawnPath spawnPath;
    [SerializeField]
    AudioClip[] runningAudioClips;

    int spawnPosIndex;
    bool shouldPlayJumpscare;

    AudioSource audioSource;
    bool coneOverlapping = false;

    BoxCollider boundsCollider;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        boundsCollider = GetComponent<BoxCollider>();
    }
    private void Start()
    {
    }

    private void Update()
    {
    }

    public void SetSpawnPath(MonsterSpawnPath spawnPath)
    {
        this.spawnPath = spawnPath;
        // spawnPosIndex starts at 0, so the monster is placed at the first position without
        // starting a reaction timer.
        MoveTo(spawnPosIndex, false);
    }

    public void TryMove()
    {
        // Each call has an even chance of attempting a move.
        if (Random.value < 0.5f)
            StartCoroutine(CR_TryMove());
    }

    void OnScare()
    {
        // Scares from position 4 onward are louder, 0.7 instead of 0.4.
        GameManager.inst.PlayLowJumpscare(spawnPosIndex < 4 ? 0.4f : 0.7f);
    }

    void PotentialScare()
    {
        if (IsFlashlightOnMonster())
        {
            audioSource.Stop();
            // The flag is consumed, so each arming in MoveTo gives at most one scare.
            if (shouldPlayJumpscare)
            {
                OnScare();
                shouldPlayJumpscare = false;
            }
        }
    }

    System.Collections.IEnumerator CR_TryMove()
    {
        // If the monster is in flashlight view, this gives the players up to five seconds to look away
        if (IsFlashlightOnMonster())
        {
            bool didLookAway = false;
            for (float t = 0f; t < 5f; t += Time.deltaTime)
            {
                if (!IsFlashlightOnMonster())
                {
                    didLookAway = true;
                    break;
                }
                yield return null;
            }
            if (!didLookAway)
            {
                yield break;
            }
        }

        // A monster at the last spawn position stays there.
        if (spawnPosIndex >= spawnPath.SpawnPoses.Length - 1)
        {
            yield break;
        }
        // The pre-increment stores the new index before moving, so MoveTo's scare checks see the
        // step being entered.
        MoveTo(++spawnPosIndex, true);
        PlayRunningSound();
    }

    System.Collections.IEnumerator CR_ReactionTimer()
    {
        // Waits 1 to 10 s after a move. Being lit on any frame ends the timer without moving;
        // otherwise TryMove is attempted, which chains moves while the player looks elsewhere.
        float reactionTime = Random.Range(1f, 10f);
        for (float t = 0f; t < reactionTime; t += Time.deltaTime)
        {
            if (IsFlashlightOnMonster())
            {
                yield break;
            }
            yield return null;
        }
        TryMove();
    }

    public void MoveTo(int index, bool reactionTimer)
    {
        // Arms a scare on reaching the second position and the final one.
        if (index == 1 || index == spawnPath.SpawnPoses.Length - 1)
            shouldPlayJumpscare = true;
        if (reactionTimer)
            StartCoroutine(CR_ReactionTimer());
        transform.position = spawnPath[index].RandomInsideArea();
    }

    public void OnPlayerFlashStart()
    {
        PotentialScare();
    }

    void PlayRunningSound()
    {
        var randomRunningSound = runningAudioClips[Random.Range(0, runningAudioClips.Length)];
        audioSource.pitch = Random.Range(0.7f, 1f);
        audioSource.clip = randomRunningSound;
        audioSource.Play();
    }

    private void OnTriggerEnter(Collider other)
    {
        // The flashlight cone is recognised by its object name.
        if (other.transform.name == "Cone Collider")
        {
            coneOverlapping = true;
        }
        // PotentialScare runs for any collider entering, but it only acts when the flashlight is
        // on and the cone overlaps.
        PotentialScare();
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.transform.name == "Cone Collider")
        {
            coneOverlapping = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.transform.name == "Cone Collider")
        {
            coneOverlapping = false;
        }
    }

    public bool IsFlashlightOnMonster()
    {
        return PlayerController.inst.FlashlightOn && coneOverlapping;
    }
}
