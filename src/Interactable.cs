/*
 * Interact sends OnInteract to the object's scripts; actionName is the prompt text.
 */
using UnityEngine;

public class Interactable : MonoBehaviour
{
    public string actionName;

    public void Interact()
    {
        SendMessage("OnInteract");
    }
}
