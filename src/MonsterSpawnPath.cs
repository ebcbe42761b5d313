/*
 * Collects the MonsterSpawnPos of each child in hierarchy order during Awake, so the child order
 * defines the route a Monster walks. The indexer returns the position for a step.
 */
using UnityEngine;

public class MonsterSpawnPath : MonoBehaviour
{
    private MonsterSpawnPos[] spawnPoses;
    public MonsterSpawnPos[] SpawnPoses { get => spawnPoses; private set => spawnPoses = value; }

    private void Awake()
    {
        FillSpawnPoses();
    }

    void Update()
    {
    }

    private void FillSpawnPoses()
    {
        spawnPoses = new MonsterSpawnPos[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            // A child without a MonsterSpawnPos leaves a null entry at its index.
            spawnPoses[i] = transform.GetChild(i).GetComponent<MonsterSpawnPos>();
        }
    }

    public MonsterSpawnPos this[int key]
    {
        get => spawnPoses[key];
    }
}
