/*
 * Forwards an interaction on this object to the player controller's sleep request.
 */
using UnityEngine;

public class Bed : MonoBehaviour
{
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    private void OnInteract()
    {
        PlayerController.inst.GoToSleep();
    }
}
