/*
 * Interacting with this object starts the conveyor gameplay through its state manager.
 */
using UnityEngine;

public class MeatButton : MonoBehaviour
{
    private void OnInteract()
    {
        ConveyorStateManager.inst.StartConveyorGameplay();
    }
}
