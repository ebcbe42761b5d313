/*
 * Interaction pauses the AudioSource while it plays, and otherwise resumes it or starts it.
 */
using UnityEngine;

public class Radio : MonoBehaviour
{
    private AudioSource audioSource;
    /// <summary>
    /// Set after the first start, so later presses resume from the pause point instead of
    /// restarting.
    /// </summary>
    private bool unpaused = false;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void OnInteract()
    {
        if(audioSource.isPlaying)
        {
            audioSource.Pause();
        } else
        {
            if(unpaused)
            {
                audioSource.UnPause();
            } else
            {
                audioSource.Play();
            }

            unpaused = true;
        }
    }
}
