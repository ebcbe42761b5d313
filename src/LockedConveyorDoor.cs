/*
 * Interacting plays a locked sound, or, once the player holds the first key, plays an unlock
 * sound, blacks out the screen and loads build scene 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LockedConveyorDoor : MonoBehaviour
{
    [SerializeField]
    private AudioSource doorLockedAudioSource;
    [SerializeField]
    private AudioSource doorUnlockAudioSource;

    private void OnInteract()
    {
        if(GameManager.inst.PlayerHasFirstKey)
        {
            StartCoroutine(Story1());
        }
        else
        {
            doorLockedAudioSource.Play();
        }
    }

    IEnumerator Story1()
    {
        doorUnlockAudioSource.Play();
        GameManager.inst.SetBlackScreen(true);
        // An unscaled wait, so a zero time scale cannot stall the scene load.
        yield return new WaitForSecondsRealtime(2f);
        SceneManager.LoadScene(1);
    }
}
