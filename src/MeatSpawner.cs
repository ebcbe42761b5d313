/*
 * Spawns a batch of meat at the path start once SpawnAmountOfMeat arms it, counting the good
 * pieces so the delivery can be judged. Intervals come from the base delay scaled by slowly
 * drifting Perlin noise. When the batch count is reached it disarms itself and calls
 * OnMeatSpawnerDone once.
 */
using UnityEngine;

public class MeatSpawner : MonoBehaviour
{
    [SerializeField]
    private Meat[] meatPrefabs;
    [SerializeField]
    private Meat keyMeatPrefab;

    /// <summary>
    /// Reset for each batch and read by ConveyorStateManager when judging the delivery.
    /// </summary>
    public int goodMeatCount = 0;

    float spawnDelay;
    float spawnDelayVariation;
    float spawnCount;

    bool meatSpawnerEnabled;

    float spawnTimer;
    float count;

    private void Awake()
    {
        // spawnDelay is still 0 here, so the first piece of the first batch appears on the first
        // armed frame.
        spawnTimer = spawnDelay;
    }

    void Start()
    {
    }

    void Update()
    {
        if (meatSpawnerEnabled == false)
        {
            return;
        }
        if (count >= spawnCount)
        {
            meatSpawnerEnabled = false;
            ConveyorStateManager.inst.OnMeatSpawnerDone();
        }
        else
        {
            spawnTimer -= Time.deltaTime;
            if (spawnTimer <= 0f)
            {
                // The noise is clamped to [variation, 1] and scales the delay. With delay 1.5 and
                // variation 0.2, noise 0.1 clamps to 0.2 for 0.3 s, and noise 0.6 gives 0.9 s.
                // Time.time × 0.1 makes the rhythm drift slowly.
                float spawnDelayPerlinVariation = Mathf.Clamp(Mathf.PerlinNoise(Time.time * 0.1f, 100f), spawnDelayVariation, 1f);
                spawnTimer += spawnDelay * spawnDelayPerlinVariation;
                // At delivery 5 the batch is the key meat instead of random prefabs.
                if (ConveyorStateManager.inst.DeliveryIndex == 5)
                {
                    SpawnMeat(keyMeatPrefab);
                }
                else
                {
                    SpawnMeat(GetRandomMeatPrefab());
                }
            }
        }
    }

    public void SpawnAmountOfMeat(int spawnCount, float spawnDelay, float spawnDelayVariation)
    {
        count = 0;
        goodMeatCount = 0;
        this.spawnCount = spawnCount;
        this.spawnDelay = spawnDelay;
        this.spawnDelayVariation = spawnDelayVariation;
        meatSpawnerEnabled = true;
    }

    Meat GetRandomMeatPrefab()
    {
        return meatPrefabs[Random.Range(0, meatPrefabs.Length)];
    }

    void SpawnMeat(Meat meatPrefab)
    {
        count++;
        var startTransform = ConveyorStateManager.inst.conveyorPathManager.GetStartTransform();
        var meat = Instantiate(meatPrefab, startTransform.position, Quaternion.identity);
        meat.Init(true);
        // Goodness is read from the spawned instance, so the count matches what actually entered
        // the belt.
        if (!meat.IsBad())
        {
            goodMeatCount++;
        }
    }
}
