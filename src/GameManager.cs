/*
 * Holds game-wide state and services that other scripts reach through the static inst. These are
 * the interactable under aim, the first-key flag, the black-screen flag, jumpscare playback and
 * cursor locking. Interaction prompts and the black screen are forwarded to CanvasManager. The
 * scary ambience fades in on Awake and again each time a delivery fails.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager inst;

    [SerializeField]
    public GameObject playerObject;
    [SerializeField]
    private AudioSource scaryAmbience0;
    [HideInInspector]
    public Interactable currentInteractable;
    [SerializeField]
    private AudioSource jumpscareAudioSource;
    [SerializeField]
    private AudioClip[] loudJumpScares;
    [SerializeField]
    private AudioClip[] lowJumpScares;

    [SerializeField]
    private bool playerHasFirstKey = false;
    public bool PlayerHasFirstKey { get => playerHasFirstKey; set => playerHasFirstKey = value; }

    public bool IsBlackScreen { get => isBlackScreen; set => isBlackScreen = value; }
    private bool isBlackScreen = false;

    private void Awake()
    {
        inst = this;
        // The ambience starts its ten-second fade as soon as the manager wakes.
        FadeInScaryAmbience0();
    }

    private void Update()
    {
        // Every left click re-locks the cursor, so a click after ReleaseCursor grabs it again.
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            GrabCursor();
        }
    }

    public void SetInteractable(Interactable interactable)
    {
        currentInteractable = interactable;
        // A null interactable hides the prompt; otherwise the prompt shows its actionName.
        if (interactable != null)
            CanvasManager.inst.SetInteraction(true, interactable.actionName);
        else CanvasManager.inst.SetInteraction(false);
    }

    public void PlayLowJumpscare(float volume)
    {
        // Both jumpscare kinds share one source, so starting one cuts off any that is playing. Low
        // scares vary pitch by ±10%, loud ones by ±20%.
        jumpscareAudioSource.clip = lowJumpScares[Random.Range(0, lowJumpScares.Length)];
        jumpscareAudioSource.volume = volume;
        jumpscareAudioSource.pitch = Random.Range(0.9f, 1.1f);
        jumpscareAudioSource.Play();
    }

    public void PlayLoudJumpscare(float volume)
    {
        jumpscareAudioSource.clip = loudJumpScares[Random.Range(0, loudJumpScares.Length)];
        jumpscareAudioSource.volume = volume;
        jumpscareAudioSource.pitch = Random.Range(0.8f, 1.2f);
        jumpscareAudioSource.Play();
    }

    public void FadeInScaryAmbience0()
    {
        StartCoroutine(FadeInAudioSource(scaryAmbience0, 10f));
    }

    System.Collections.IEnumerator FadeInAudioSource(AudioSource audioSource, float duration)
    {
        // The target is the ambience source's volume when the fade starts. It ramps linearly from
        // zero: with duration 10 and target 0.5, the volume is 0.25 at t = 5.
        float targetVolume = scaryAmbience0.volume;
        scaryAmbience0.volume = 0f;
        scaryAmbience0.Play();
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            scaryAmbience0.volume = t / duration * targetVolume;
            yield return null;
        }
        // Snaps to the exact target, since the loop exits before t reaches the duration.
        scaryAmbience0.volume = targetVolume;
    }

    public void GrabCursor()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    public void ReleaseCursor()
    {
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    public void SetBlackScreen(bool blackScreen)
    {
        // Keeps the flag and the canvas overlay in step.
        IsBlackScreen = blackScreen;
        CanvasManager.inst.SetBlackScreen(blackScreen);
    }
}
