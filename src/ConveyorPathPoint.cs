/*
 * Shows this path point as a small cyan sphere when selected.
 */
using UnityEngine;

public class ConveyorPathPoint : MonoBehaviour
{
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(transform.position, 0.05f);
    }
}
