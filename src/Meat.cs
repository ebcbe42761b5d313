/*
 * Moves one piece of meat along the conveyor. Each frame it asks ConveyorPathManager for a pose
 * from its waypoint index and the time spent in the current segment. When the path reports
 * finished, the piece tells ConveyorStateManager whether it was bad and destroys itself.
 * Interacting either picks up a key or knocks the piece off the belt as a physics body, which then
 * never reports.
 */
using UnityEngine;

public class Meat : MonoBehaviour
{
    [SerializeField]
    private Transform meatPieceTransform;
    [SerializeField]
    private bool isBad;
    [SerializeField]
    private bool isKey;

    Rigidbody rb;
    Collider meatCollider;

    int index;
    float time;
    bool onConveyor = false;

    private void Awake()
    {
        // Shifts the visible piece sideways by up to 0.3 units so the pieces do not line up.
        meatPieceTransform.localPosition += transform.right * Random.Range(-0.3f, 0.3f);
        rb = GetComponent<Rigidbody>();
        meatCollider = GetComponentInChildren<Collider>();
    }

    void Start()
    {
    }

    void Update()
    {
        if (onConveyor)
        {
            // Key pieces advance at a third of normal speed.
            time += isKey ? Time.deltaTime / 3f : Time.deltaTime;
            (Vector3 position, Quaternion rotation, bool crossedWaypoint, bool finished) = ConveyorStateManager.inst.conveyorPathManager.GetPositionAndRotation(index, time);
            // A key piece stops at waypoint 5 and stays there to be picked up.
            if (isKey && index == 5)
            {
                onConveyor = false;
            }
            else if (finished)
            {
                ConveyorStateManager.inst.OnMeatFinished(this);
                Destroy(gameObject);
            }
            else
            {
                transform.SetPositionAndRotation(position, rotation);
                // Time restarts at each waypoint, so it measures progress within the current
                // segment only.
                if (crossedWaypoint)
                {
                    index++;
                    time = 0f;
                }
            }
        }
    }

    public void Init(bool good)
    {
        onConveyor = true;
    }

    void OnInteract()
    {
        if (isKey)
        {
            CanvasManager.inst.DisplayMessage("You picked up the key.");
            GameManager.inst.PlayerHasFirstKey = true;
            Destroy(gameObject);
        }
        else
        {
            // Leaving the belt turns the piece into a solid dynamic body and throws it with a
            // velocity change of 2 backward and 2 up.
            onConveyor = false;
            meatCollider.isTrigger = false;
            rb.isKinematic = false;
            transform.position += Vector3.up * 0.1f;
            rb.AddForce(Vector3.back * 2f + Vector3.up * 2f, ForceMode.VelocityChange);
        }
    }

    public bool IsBad()
    {
        return isBad;
    }
}
