/*
 * Coordinates a fixed set of monsters. At start, each monster gets the spawn path at the same
 * index among this object's children. Once Enable is called, a coin flip every ten seconds decides
 * whether one random monster tries to move. Player flash starts are forwarded to every monster.
 */
using UnityEngine;

public class ConveyorMonsterManager : MonoBehaviour
{
    public static ConveyorMonsterManager inst;

    [SerializeField] Monster[] monsters;

    MonsterSpawnPath[] spawnPaths;

    void Awake()
    {
        inst = this;
        FillSpawnPaths();
    }

    void Start()
    {
        // Pairs by index, so the children must provide at least as many spawn paths as there are
        // monsters.
        int i = 0;
        foreach (Monster monster in monsters)
        {
            monster.SetSpawnPath(spawnPaths[i]);
            i++;
        }
    }

    float moveTimer;
    bool monstersEnabled;

    public void OnPlayerFlashEnd()
    {
        
    }

    public void OnPlayerFlashStart()
    {
        foreach (Monster monster in monsters)
        {
            monster.OnPlayerFlashStart();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!monstersEnabled)
            return;
        
        moveTimer += Time.deltaTime;

        // With the 0.5 chance below, a move is attempted about every 20 seconds on average.
        if (moveTimer > 10)
        {
            moveTimer = 0;
            if (Random.value < 0.5f)
            {
                TryMove();
            }
        }
    }

    public void Enable()
    {
        monstersEnabled = true;
    }

    void TryMove()
    {
        monsters[Random.Range(0, monsters.Length)].TryMove();
    }

    void FillSpawnPaths()
    {
        spawnPaths = GetComponentsInChildren<MonsterSpawnPath>();
    }
}
