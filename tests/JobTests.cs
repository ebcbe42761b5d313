/*
 * Plays the room through Play's helpers, one fact per job: each test builds a seeded room, drives
 * it with waits, mouse turns and key presses, then checks the time-stamped lines the host printed
 * and private fields read by reflection. Timings are checked as windows, often by waiting just
 * short of an event and then just past it.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;

/// <summary>
/// One test a job of ../shared/JOBS.md, played in the room as the example builds it.
/// </summary>
public class JobTests
{
    [Fact]
    public void TheRoomStarts()
    {
        Build();
        Wait(5f);
        Assert.True(Printed("cursor locked") && Printed("Prompt hidden") && Printed("Message hidden") && Printed("Speaker plays Welcome"));
        Assert.InRange(Field<AudioSource>(GameManager.inst, "scaryAmbience0").volume, 0.45f, 0.55f);
        // Advancing one step at a time until the horn line appears keeps the time read by When
        // within a step of when it was printed.
        while (!Printed("Conveyor Start plays Start Horn"))
            Wait(Room.Step);
        Assert.InRange(When("Conveyor Start plays Start Horn"), 17f, 27f);
        // Waits of 9.9 and then 0.2 seconds bracket the monsters switching on about ten seconds
        // after the loop saw the horn.
        Wait(9.9f);
        Assert.False(Field<bool>(ConveyorMonsterManager.inst, "monstersEnabled"));
        Wait(0.2f);
        Assert.True(Field<bool>(ConveyorMonsterManager.inst, "monstersEnabled"));

        Build(skipWelcome: true);
        Wait(Room.Step);
        Assert.True(Printed("Conveyor Start plays Start Horn") && !Printed("Speaker plays Welcome"));
    }

    [Fact]
    public void LookAndWalk()
    {
        Build();
        // Mouse x of 90 turns the player to face +x; a camera forward y of 0.33 to 0.35 matches
        // sin 20° ≈ 0.342, so mouse y of 20 tilts the view up about 20 degrees.
        Turn(90f, 20f);
        Transform player = PlayerController.inst.transform, camera = Field<Transform>(PlayerController.inst, "cameraTransform");
        Assert.True(Vector3.Distance(Vector3.right, player.forward) < 1e-3f);
        Assert.InRange(camera.forward.y, 0.33f, 0.35f);
        // Half a second holding W must carry the player 0.7 to 0.8 along x, roughly 1.5 units a
        // second, with the camera's local height near 1.65.
        Wait(0.5f, KeyCode.W);
        Assert.InRange(player.position.x, 0.7f, 0.8f);
        Assert.InRange(camera.localPosition.y, 1.64f, 1.66f);
    }

    [Fact]
    public void AimAndUse()
    {
        Build();
        Turn(-90f, 0f);
        Assert.Equal("Use the radio", GameManager.inst.currentInteractable.actionName);
        Assert.True(Printed("Prompt shown") && Printed("Prompt says \"Use the radio\""));
        Press(KeyCode.Mouse0);
        Assert.True(Printed("Radio plays Radio Song"));
        Turn(90f, 0f);
        Assert.Null(GameManager.inst.currentInteractable);
        Assert.EndsWith("Prompt hidden", Host.lines.Last(l => l.Contains("Prompt")));
        Turn(-90f, 0f);
        Wait(0.6f, KeyCode.S);
        Assert.Null(GameManager.inst.currentInteractable);
    }

    [Fact]
    public void DeliveriesRideTheBeltAndAGoodOneLeadsToTheNext()
    {
        Build(skipWelcome: true);
        Wait(3.06f);
        Assert.True(Printed("Conveyor Start plays Start Horn") && Printed("Warning Light shown") && Printed("Warning Light hidden") && Printed("Conveyor Belt plays Belt Rumble"));
        Transform piece = (GameObject.Find("Meat(Clone)") ?? GameObject.Find("Rotten Meat(Clone)")).transform;
        // The piece is expected at x -10 after 3.06 seconds and at -7.5 after 2.5 more, so the
        // belt carries it 1 unit per second toward +x while it faces +x.
        Assert.Equal(-10f, piece.position.x, 1);
        Wait(2.5f);
        Assert.Equal(-7.5f, piece.position.x, 1);
        Assert.True(Vector3.Distance(Vector3.right, piece.forward) < 1e-3f);
        WorkDelivery(0, 0);
        float judged = When("Speaker plays Delivery Success");
        Wait(2.1f);
        Assert.True(Printed("Speaker plays First Delivery"));
        var spawner = GameObject.Find("Meat Spawner").GetComponent<MeatSpawner>();
        while (Field<float>(spawner, "spawnCount") == 90f)
            Wait(Room.Step);
        // The spawn count must leave 90 between 25 and 45 seconds after the judgment, written as 2
        // + 10 + 10 + 3 and 2 + 10 + 30 + 3, then read 130 with a 1.3 second delay.
        Assert.InRange(Time.time - judged, 2f + 10f + 10f + 3f, 2f + 10f + 30f + 3f);
        Assert.Equal(130f, Field<float>(spawner, "spawnCount"));
        Assert.Equal(1.3f, Field<float>(spawner, "spawnDelay"), 4);
    }

    [Fact]
    public void APulledPieceFallsAndIsNeverCounted()
    {
        Build(skipWelcome: true);
        Wait(3.1f);
        // Looking 25 down aims at the belt; the loop waits for the first piece to come into sight
        // before pulling it with E.
        Turn(0f, -25f);
        while (GameManager.inst.currentInteractable == null)
            Wait(Room.Step);
        var meat = GameManager.inst.currentInteractable.GetComponent<Meat>();
        Press(KeyCode.E);
        Wait(2f);
        Assert.False(Field<bool>(meat, "onConveyor"));
        Assert.False(meat.GetComponent<Rigidbody>().isKinematic);
        Assert.True(meat.transform.position.y < 0f);
        // Leaving every other piece on counts 89, one fewer than the 90 the first delivery spawns
        // in TheMeatButtonStartsADelivery, so the pulled piece is never counted.
        WorkDelivery(int.MaxValue, 0);
        Assert.Equal(89, Field<int>(ConveyorStateManager.inst, "goodMeatCountThisDelivery") + Field<int>(ConveyorStateManager.inst, "badMeatCountThisDelivery"));
    }

    [Fact]
    public void AFailedDeliveryEndsTheGame()
    {
        Build(skipWelcome: true);
        WorkDelivery(int.MaxValue, 0);
        Assert.True(Printed("TV Screen says \"I'm so sorry.\"") && Printed("Speaker plays Delivery Failed"));
        Assert.Equal(2, Host.lines.Count(l => l.EndsWith("Ambience plays Low Drone")));
        // Within 40 seconds the ending must run in order: knocking, heavy knocking, then the black
        // screen, with the door breaking.
        Wait(40f);
        Assert.True(When("Door Knock 1 plays Knocking") < When("Door Knock 2 plays Heavy Knocking"));
        Assert.True(When("Door Knock 2 plays Heavy Knocking") < When("Black Screen shown"));
        Assert.True(Printed("Door Break plays Door Breaking") && GameManager.inst.IsBlackScreen);
        Turn(90f, 0f);
        Assert.Equal(Quaternion.identity, PlayerController.inst.transform.rotation);
        Assert.EndsWith("TV Screen says \"I'm so sorry.\"", Host.lines.Last(l => l.Contains("TV Screen")));
    }

    [Fact]
    public void TheKeyDeliveryBringsTheKey()
    {
        ConveyorStateManager conveyor = Build(skipWelcome: true);
        SetField(conveyor, "deliveryIndex", 5);
        Wait(3f + 25f);
        // After 28 seconds the key is expected 1.4 to 2 units short of x 0, and 10 seconds later
        // at x 0, where looking down aims at it.
        Assert.InRange(GameObject.Find("Key(Clone)").transform.position.x, -2f, -1.4f);
        Wait(10f);
        Turn(0f, -25f);
        Assert.Equal("Pick up the key", GameManager.inst.currentInteractable.actionName);
        Assert.Equal(0f, GameManager.inst.currentInteractable.transform.position.x, 4);
        Press(KeyCode.E);
        Assert.True(Printed("Message says \"You picked up the key.\"") && GameManager.inst.PlayerHasFirstKey);
        Assert.Null(GameManager.inst.currentInteractable);
    }

    [Fact]
    public void TheLockedDoorOpensOnlyWithTheKey()
    {
        Build();
        Turn(180f, 0f);
        Press(KeyCode.E);
        Assert.True(Printed("Door Locked plays Locked Rattle") && !Printed("Door Unlock plays Unlock Click"));
        GameManager.inst.PlayerHasFirstKey = true;
        Press(KeyCode.E);
        Assert.True(Printed("Door Unlock plays Unlock Click") && Printed("Black Screen shown"));
        // The next scene loads about two seconds after the unlock: none is loaded 1.9 seconds
        // later, scene 1 after 0.2 seconds more.
        Wait(1.9f);
        Assert.Equal(-1, SceneManager.loadedScene);
        Wait(0.2f);
        Assert.Equal(1, SceneManager.loadedScene);
    }

    [Fact]
    public void TheMeatButtonStartsADelivery()
    {
        Build();
        Turn(90f, 0f);
        Press(KeyCode.E);
        Assert.True(Printed("Conveyor Start plays Start Horn"));
        Wait(3f);
        Assert.Equal(90f, Field<float>(Field<MeatSpawner>(ConveyorStateManager.inst, "meatSpawner"), "spawnCount"));
    }

    [Fact]
    public void TheBedRefusesSleep()
    {
        Build();
        Turn(135f, 0f);
        Press(KeyCode.E);
        Assert.True(Printed("Speaker plays Can Not Go To Sleep"));
    }

    [Fact]
    public void TheRadioPlaysPausesAndResumes()
    {
        Build();
        Turn(-90f, 0f);
        Press(KeyCode.E);
        // Playing two seconds, pausing one, then resuming must continue the clip at 2.04 s rather
        // than restart it, since only one plays line is allowed.
        Wait(2f);
        Press(KeyCode.E);
        Wait(1f);
        Press(KeyCode.E);
        Assert.True(Printed("Radio plays Radio Song") && Printed("Radio pauses") && Printed("Radio resumes Radio Song at 2.04 s"));
        Assert.Single(Host.lines, l => l.EndsWith("Radio plays Radio Song"));
    }

    [Fact]
    public void TheTVChangesItsTextEvery24Seconds()
    {
        Build();
        Wait(80f);
        float[] times = Times("TV Screen says");
        // Every TV change must fall within 0.1 seconds of a multiple of 24, such as 47.95 or
        // 72.05, with at least two changes in 80 seconds.
        Assert.True(times.Length >= 2 && times.All(t => t % 24f < 0.1f || t % 24f > 23.9f));
        var strings = Field<string[]>(ConveyorStateManager.inst, "motivationalStrings");
        Assert.Contains(GameObject.Find("TV Screen").GetComponent<TextMeshPro>().text, strings);
    }

    [Fact]
    public void TheFlashlightShinesWhileTheRightButtonIsHeld()
    {
        Build();
        Wait(Room.Step);
        // Holding the right button half a second lights the flashlight and makes the first monster
        // report it; one step after release it is off and its object hidden.
        Wait(0.5f, KeyCode.Mouse1);
        Assert.True(PlayerController.inst.FlashlightOn && Printed("Flashlight On plays Click On") && Printed("Flashlight shown"));
        Assert.True(Monsters()[0].IsFlashlightOnMonster());
        Wait(Room.Step);
        Assert.True(!PlayerController.inst.FlashlightOn && Printed("Flashlight Off plays Click Off"));
        Assert.False(GameObject.Find("Flashlight").activeSelf);
    }

    [Fact]
    public void MonstersCreepCloser()
    {
        Build(skipWelcome: true);
        Wait(Room.Step);
        foreach (Monster monster in Monsters())
            Assert.InRange(Mathf.Abs(monster.transform.position.z), 6.5f, 7.5f);
        Wait(60f);
        // After a minute some monster must be past spawn index 0, and its distance in z must match
        // the table: index 2 gives 4, so 3.5 to 4.5.
        Monster moved = Monsters().First(m => Field<int>(m, "spawnPosIndex") > 0);
        Assert.True(Printed(moved.name + " plays Running 1") || Printed(moved.name + " plays Running 2"));
        float distance = new[] { 7f, 5.5f, 4f, 3f }[Field<int>(moved, "spawnPosIndex")];
        Assert.InRange(Mathf.Abs(moved.transform.position.z), distance - 0.5f, distance + 0.5f);
    }

    [Fact]
    public void TheSecurityCameraTurnsTowardThePlayer()
    {
        Build();
        Wait(40f);
        Assert.True(Printed("Security Camera plays Camera Motor") && Printed("Security Camera stops"));
        Vector3 head = GameObject.Find("Camera Head").transform.forward;
        // A dot product above 0.99 with the diagonal toward -x and -z allows about 8 degrees of
        // error.
        Assert.True(Vector3.Dot(head, new Vector3(-1f, 0f, -1f).normalized) > 0.99f);
    }

    [Fact]
    public void TheLampBlinks()
    {
        Build();
        Wait(10.02f);
        var switches = Host.lines.Where(l => l.Contains("Blinking Lamp")).Take(4).ToArray();
        // The first four lamp lines fix the cycle: off at 4.02, on a second later, off again four
        // seconds after that.
        Assert.Equal(new[] { "[4.02] Blinking Lamp light off", "[5.02] Blinking Lamp light on", "[9.02] Blinking Lamp light off", "[10.02] Blinking Lamp light on" }, switches);
    }

    [Fact]
    public void AnOccasionalSoundPlaysFromARingAroundItsStart()
    {
        Build();
        Wait(46f);
        Assert.True(Printed("Distant Sound plays Metal Clang"));
        Assert.InRange(When("Distant Sound plays Metal Clang"), 15f, 45.1f);
        var sound = GameObject.Find("Distant Sound");
        // Comparing squared lengths checks the horizontal distance lies between 20 and 60 units
        // without a square root; the pitch must be varied, not left at 1.
        Assert.InRange(new Vector2(sound.transform.position.x, sound.transform.position.z).sqrMagnitude, 20f * 20f, 60f * 60f);
        Assert.Equal(0f, sound.transform.position.y);
        Assert.InRange(sound.GetComponent<AudioSource>().pitch, 0.8f, 1.2f);
        Assert.NotEqual(1f, sound.GetComponent<AudioSource>().pitch);
    }

    [Fact]
    public void MessagesHideAfterFourSecondsPer25Characters()
    {
        Build();
        Wait(Room.Step);
        // At four seconds per 25 characters, 50 characters stay shown 8 seconds, so the message
        // remains at 7.9 and is gone by 8.1.
        CanvasManager.inst.DisplayMessage(new string('x', 50));
        Assert.True(Printed("Message shown"));
        Wait(7.9f);
        Assert.EndsWith("Message says \"" + new string('x', 50) + "\"", Host.lines.Last(l => l.Contains("Message")));
        Wait(0.2f);
        Assert.EndsWith("Message hidden", Host.lines.Last());
    }

    [Fact]
    public void EscapeReleasesTheCursorAndAClickLocksIt()
    {
        Build();
        Press(KeyCode.Escape);
        Assert.True(Cursor.visible && Cursor.lockState == CursorLockMode.None);
        Press(KeyCode.Mouse0);
        Assert.True(!Cursor.visible && Cursor.lockState == CursorLockMode.Locked);
    }
}
