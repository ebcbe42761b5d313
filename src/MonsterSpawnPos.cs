/*
 * Defines an areaX by areaZ rectangle centred on the object, returns random points inside it, and
 * draws the rectangle in red when the object is selected.
 */
using UnityEngine;

public class MonsterSpawnPos : MonoBehaviour
{
    [SerializeField]
    private float areaX;
    [SerializeField]
    private float areaZ;

    private void Awake()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public Vector3 RandomInsideArea()
    {
        // The rectangle follows world axes and ignores rotation; points keep the object's height.
        return new Vector3(Random.Range(-areaX / 2f, areaX / 2f), 0f, Random.Range(-areaZ / 2f, areaZ / 2f)) + transform.position;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(transform.position, new Vector3(areaX, 0f, areaZ));
    }
}
