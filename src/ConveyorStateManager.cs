/*
 * Runs the conveyor work as a chain of deliveries. After an optional welcome clip it arms the meat
 * spawner and waits for the spawner to report done. It then waits for the last piece to travel the
 * path and judges the delivery from the counts that each finished piece reports. A passed delivery
 * plays dialog and restarts the spawner after a pause; a failed one freezes the motivational TV
 * and plays a timed scare sequence ending in a black screen. Meat and MeatSpawner reach it through
 * the static inst set in Awake.
 */
using TMPro;
using UnityEngine;

public class ConveyorStateManager : MonoBehaviour
{
    public static ConveyorStateManager inst;

    public int DeliveryIndex { get => deliveryIndex; }
    [SerializeField]
    private MeatSpawner meatSpawner;
    [SerializeField]
    private AudioSource conveyorAudioSource;
    [SerializeField]
    private AudioSource conveyorStartAudioSource;
    [SerializeField]
    private GameObject conveyorWarningLight;
    [SerializeField]
    private AudioSource scaryDoorKnockingSound;
    [SerializeField]
    private AudioSource scaryDoorKnockingSound2;
    [SerializeField]
    private AudioSource scaryDoorBreakSound;
    public ConveyorPathManager conveyorPathManager;
    [SerializeField]
    private TV motivationalTV;
    [SerializeField]
    private string[] motivationalStrings;
    /// <summary>
    /// Seconds between motivational text changes on the TV.
    /// </summary>
    private float motivationalStringChangeDelay = 24f;

    public ConveyorSpeakerManager speakerManager;
    [Header("Debug")]
    public bool skipWelcome;
    public bool skipFirstDelivery, skipSecondDelivery, skipDeliveryDialog;

    private float motivationalStringTimer;

    private int deliveryIndex = 0;

    private int goodMeatCountThisDelivery = 0, badMeatCountThisDelivery = 0;

    private bool deliveryFailed = false;

    private void Awake()
    {
        inst = this;
        // Starting at zero makes the first Update pick a string at once.
        motivationalStringTimer = 0f;
    }

    private void Start()
    {
        if (skipWelcome)
        {
            StartConveyorGameplay();
            ConveyorMonsterManager.inst.Enable();
        }
        else
        {
            speakerManager.PlayClip(speakerManager.welcome);
            StartCoroutine(WaitForWelcomeSpeechFinish());
        }
    }

    private System.Collections.IEnumerator WaitForWelcomeSpeechFinish()
    {
        // The welcome clip is waited out in real time, then 5 to 14 seconds pass (the int overload
        // of Random.Range excludes its maximum). The monster is enabled 10 seconds after the
        // conveyor starts.
        yield return new WaitForSecondsRealtime(speakerManager.welcome.length);
        yield return new WaitForSeconds(Random.Range(5, 15));
        StartConveyorGameplay();
        yield return new WaitForSeconds(10f);
        ConveyorMonsterManager.inst.Enable();
    }

    void Update()
    {
        motivationalStringTimer -= Time.deltaTime;
        // Adding the delay back, rather than setting it, keeps the cadence even when a frame
        // overshoots. After a failed delivery the TV keeps its apology text.
        if (!deliveryFailed && motivationalStringTimer <= 0f)
        {
            motivationalStringTimer += motivationalStringChangeDelay;
            motivationalTV.SetText(motivationalStrings[Random.Range(0, motivationalStrings.Length)]);
        }
    }

    public bool IsPlayerTired()
    {
        return false;
    }

    public void OnPlayerSleep()
    {
    }

    /// <summary>
    /// Index 5 gets a single piece, which MeatSpawner turns into the key meat. Otherwise the count
    /// grows by 40 per delivery: index 0 gives 90, index 2 gives 170. The check reads the
    /// DeliveryIndex property, and the only caller passes the same value.
    /// </summary>
    int GetMeatAmountForDelivery(int deliveryCount)
    {
        if (DeliveryIndex == 5) return 1;
        else return 90 + deliveryCount * 40;
    }

    void RestartMeatSpawner()
    {
        // Counters are cleared before spawning so that OnMeatFinished tallies only this delivery.
        badMeatCountThisDelivery = 0;
        goodMeatCountThisDelivery = 0;
        StartCoroutine(_RestartMeatSpawner());
    }

    System.Collections.IEnumerator _RestartMeatSpawner()
    {
        conveyorStartAudioSource.Play();
        conveyorWarningLight.SetActive(true);
        // The warning light stays on for exactly the length of the start sound before meat begins.
        yield return new WaitForSecondsRealtime(conveyorStartAudioSource.clip.length);
        conveyorWarningLight.SetActive(false);
        // Each delivery shortens the spawn delay by 0.2 s: index 0 spawns every 1.5 s, index 3
        // every 0.9 s.
        meatSpawner.SpawnAmountOfMeat(GetMeatAmountForDelivery(DeliveryIndex), 1.5f - DeliveryIndex * 0.2f, 0.2f);
        conveyorAudioSource.Play();
    }

    public void OnMeatSpawnerDone()
    {
        StartCoroutine(WaitForLastMeatFinish());
    }

    public void OnMeatFinished(Meat meat)
    {
        if (meat.IsBad())
            badMeatCountThisDelivery++;
        else goodMeatCountThisDelivery++;
    }

    bool IsDeliveryValid()
    {
        // Pieces thrown off the belt never report, so the player must remove bad meat while
        // letting good meat through. With 80 good spawned, at least 71 good must arrive and at
        // most 2 bad.
        return badMeatCountThisDelivery < 3 && goodMeatCountThisDelivery > meatSpawner.goodMeatCount - 10;
    }

    System.Collections.IEnumerator WaitForLastMeatFinish()
    {
        // Waiting for the full path travel time plus one second lets the last spawned piece reach
        // the end and report before judging.
        yield return new WaitForSeconds(conveyorPathManager.GetLengthOfPath() / conveyorPathManager.speed + 1f);
        OnDeliveryFinish();
    }

    void OnDeliveryFinish()
    {
        // The index is raised before judging, so after the first delivery AnyDeliveryFinished sees
        // 1.
        deliveryIndex++;
        conveyorAudioSource.Stop();

        if (IsDeliveryValid())
        {
            StartCoroutine(AnyDeliveryFinished());
        }
        else
        {
            StartCoroutine(AnyDeliveryFailed());
        }
    }

    System.Collections.IEnumerator AnyDeliveryFinished()
    {
        speakerManager.PlayClip(speakerManager.deliverySuccess);
        yield return new WaitForSeconds(2f);
        // Delivery 1 plays the first dialog and delivery 2 the second. With dialog skipped,
        // delivery 2 restarts at once without the random pause.
        if (DeliveryIndex == 1)
        {
            if (!skipDeliveryDialog)
            {
                speakerManager.PlayClip(speakerManager.firstDelivery);
                yield return new WaitForSeconds(speakerManager.firstDelivery.length);
            }
        }
        else if (DeliveryIndex == 2)
        {
            if (!skipDeliveryDialog)
            {
                speakerManager.PlayClip(speakerManager.secondDelivery);
                yield return new WaitForSeconds(speakerManager.secondDelivery.length);
            }
            else
            {
                RestartMeatSpawner();
                yield break;
            }
        }
        else if (DeliveryIndex == 3)
        {

        }
        // 10 to 29 seconds of quiet before the next delivery.
        yield return new WaitForSeconds(Random.Range(10, 30));
        RestartMeatSpawner();
    }

    System.Collections.IEnumerator AnyDeliveryFailed()
    {
        GameManager.inst.FadeInScaryAmbience0();
        // Nothing in this class clears the flag, so the TV stops rotating for the rest of the
        // session.
        deliveryFailed = true;
        motivationalTV.SetText("I'm so sorry.");
        speakerManager.PlayClip(speakerManager.deliveryFailed);
        yield return new WaitForSeconds(speakerManager.deliveryFailed.length);
        // The scare runs as failure clip, 6 to 11 s, first knock, 3 to 5 s, second knock, 6 to 11
        // s, then black screen with the door break.
        yield return new WaitForSeconds(Random.Range(6, 12));
        scaryDoorKnockingSound.Play();
        yield return new WaitForSeconds(Random.Range(3, 6));
        scaryDoorKnockingSound2.Play();
        yield return new WaitForSeconds(Random.Range(6, 12));
        GameManager.inst.SetBlackScreen(true);
        scaryDoorBreakSound.Play();
    }

    public void StartConveyorGameplay()
    {
        // With skipFirstDelivery, OnDeliveryFinish runs with zero counts, which passes (0 bad, 0
        // good > 0 − 10) and raises the index to 1. skipSecondDelivery first sets it to 1 so it
        // becomes 2.
        if (skipFirstDelivery)
        {
            if (skipSecondDelivery)
                deliveryIndex = 1;
            OnDeliveryFinish();
        }
        else RestartMeatSpawner();
    }
}
