/*
 * Holds the announcement clips and plays a requested clip through the assigned audio source.
 */
using UnityEngine;

public class ConveyorSpeakerManager : MonoBehaviour
{
    public AudioClip welcome;
    public AudioClip canNotGoToSleep;
    public AudioClip deliverySuccess;
    public AudioClip firstDelivery;
    public AudioClip secondDelivery;
    public AudioClip deliveryFailed;

    [SerializeField] AudioSource audioSource;

    public void PlayClip(AudioClip clip)
    {
        // A null clip only logs a warning and leaves any current playback untouched.
        if (clip == null)
        {
            Debug.LogWarning("Clip is null!");
            return;
        }
        
        audioSource.clip = clip;
        audioSource.Play();
    }
}
