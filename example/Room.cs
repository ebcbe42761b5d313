/*
 * Build assembles the room in code, in the order a scene would hold it, and Run then drives it one
 * Host.Frame at a time. Every game component goes through Add, which writes its serialized fields
 * by name with reflection, so the values are already in place when Host.Frame later calls Awake
 * and Start on the behaviours it has not yet woken. Meat prefabs are built like any other object
 * and then taken out of the running scene with Host.Prefab, so only their clones take part. Build
 * must come before Run, because it begins with Host.Reset.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: builds the conveyor room as its scene holds it, from the game's own
/// components with their serialized fields filled, and runs it at a fixed step of game time.
/// The player starts at the origin facing +z; the belt runs along +x at z = 1, waypoint 5 in front.
/// </summary>
public static class Room
{
    /// <summary>
    /// Length of one frame of game time, so 50 frames make a second and "wait 3" runs 150 frames;
    /// Program also uses one Step as the length of a press or a mouse move.
    /// </summary>
    public const float Step = 0.02f;

    public static void Build()
    {
        // Reset comes first: it clears the previous room's objects and coroutines, sets the clock
        // to 0 and sets loadedScene back to -1, which both Run and Program's loop test before
        // going on.
        Host.Reset();
        // Gives layer 8, which the cone collider gets below, the name Cone Collision.
        LayerMask.layerNames[8] = "Cone Collision";

        var canvas = new GameObject("Canvas");
        var blackScreen = Make("Black Screen", canvas.transform).AddComponent<Image>();
        // The black screen starts hidden, but it is still handed to the CanvasManager.
        blackScreen.gameObject.SetActive(false);
        // Add takes field names and values in alternating pairs after the object.
        Add<CanvasManager>(canvas, "interactText", Make("Prompt", canvas.transform).AddComponent<TextMeshProUGUI>(),
            "messageText", Make("Message", canvas.transform).AddComponent<TextMeshProUGUI>(), "blackScreenImage", blackScreen);

        var player = new GameObject("Player");
        Add<CharacterController>(player, "center", At(0f, 1f, 0f), "size", At(0.6f, 2f, 0.6f));
        // The camera sits at eye height under the player, and the flashlight, its two sounds and
        // the cone collider are children of the camera, so they are placed relative to it.
        var camera = Make("Camera", player.transform, At(0f, 1.6f, 0f));
        var cone = Make("Cone Collider", camera.transform);
        cone.layer = 8;
        // The bobbing curve rises from 0 to 1 at half its time and falls back to 0 at 1; with the
        // stub's straight-line Evaluate, a time of 0.25 gives 0.5.
        Add<PlayerController>(player, "bobbingAnimation", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)),
            "bobbingSpeed", 2f, "bobbingAmount", 0.05f, "cameraSensitivity", 1f, "walkingSpeed", 1.5f, "cameraTransform", camera.transform,
            "cameraFlashLight", Make("Flashlight", camera.transform).AddComponent<Light>(),
            "flashLightOnSound", Sound(Make("Flashlight On", camera.transform), "Click On", 0.2f),
            "flashLightOffSound", Sound(Make("Flashlight Off", camera.transform), "Click Off", 0.2f),
            "coneCollider", Add<MeshCollider>(cone, "isTrigger", true, "center", At(0f, 0f, 4f), "size", At(1.5f, 1.5f, 8f)));

        Add<GameManager>(new GameObject("Game Manager"), "playerObject", player, "scaryAmbience0", Sound(new GameObject("Ambience"), "Low Drone", 60f),
            "jumpscareAudioSource", new GameObject("Jumpscare").AddComponent<AudioSource>(),
            "lowJumpScares", new[] { Clip("Low Scare 1", 2f), Clip("Low Scare 2", 2f) }, "loudJumpScares", new[] { Clip("Loud Scare 1", 2f), Clip("Loud Scare 2", 2f) });

        // These silent clips carry only their lengths, and the stub AudioSource reports isPlaying
        // for exactly that long after Play, so the 12 second welcome keeps the speaker busy for
        // 600 frames.
        var speakerSource = new GameObject("Speaker").AddComponent<AudioSource>();
        var speaker = Add<ConveyorSpeakerManager>(speakerSource.gameObject, "audioSource", speakerSource, "welcome", Clip("Welcome", 12f),
            "canNotGoToSleep", Clip("Can Not Go To Sleep", 3f), "deliverySuccess", Clip("Delivery Success", 3f), "firstDelivery", Clip("First Delivery", 10f),
            "secondDelivery", Clip("Second Delivery", 10f), "deliveryFailed", Clip("Delivery Failed", 8f));

        var tv = Make("TV", null, At(-2f, 2f, 3f));
        var belt = Add<ConveyorPathManager>(new GameObject("Belt"), "speed", 1f);
        // Eight waypoints at x = 2i - 10, all at height 1 and z = 1: from -10 to 4, two units
        // apart, with waypoint 5 at x = 0. ConveyorPathManager reads them in hierarchy order, so
        // creation order is path order; the path is 7 segments of 2, 14 units, which takes 14
        // seconds at speed 1.
        for (int i = 0; i < 8; i++)
        {
            Make("Waypoint " + i, belt.transform, At(2f * i - 10f, 1f, 1f)).AddComponent<ConveyorPathPoint>();
        }
        var warningLight = Make("Warning Light", null, At(0f, 3f, 1f));
        // The warning light starts inactive, so Host.Frame skips it until something activates it.
        warningLight.SetActive(false);
        // The meat spawner gets two ordinary prefabs, the second marked bad, and a separate key
        // prefab; Piece builds all three and keeps them out of the scene.
        Add<ConveyorStateManager>(new GameObject("Conveyor"),
            "meatSpawner", Add<MeatSpawner>(new GameObject("Meat Spawner"), "meatPrefabs", new[] { Piece("Meat", "Pull off the meat", false, false),
                Piece("Rotten Meat", "Pull off the rotten meat", true, false) }, "keyMeatPrefab", Piece("Key", "Pick up the key", false, true)),
            "conveyorAudioSource", Sound(new GameObject("Conveyor Belt"), "Belt Rumble", 300f), "conveyorStartAudioSource", Sound(new GameObject("Conveyor Start"), "Start Horn", 3f),
            "conveyorWarningLight", warningLight, "scaryDoorKnockingSound", Sound(new GameObject("Door Knock 1"), "Knocking", 2f),
            "scaryDoorKnockingSound2", Sound(new GameObject("Door Knock 2"), "Heavy Knocking", 3f), "scaryDoorBreakSound", Sound(new GameObject("Door Break"), "Door Breaking", 3f),
            "conveyorPathManager", belt, "motivationalTV", Add<TV>(tv, "text", Make("TV Screen", tv.transform).AddComponent<TextMeshPro>()),
            "motivationalStrings", new[] { "Every piece counts.", "Quality is our promise.", "Smile, you are being watched.", "A clean belt is a happy belt." },
            "speakerManager", speaker);

        var monsters = new GameObject("Monsters");
        // Two monster paths, one on each side of z = 0: side 1 puts its four positions at z = 7,
        // 5.5, 4 and 3, and side -1 mirrors them to -7 through -3, each path ordered from far to
        // near. The paths and the Monsters object sit at the origin, so these local positions are
        // also world positions.
        foreach (float side in new[] { 1f, -1f })
        {
            var path = Make("Monster Path", monsters.transform).AddComponent<MonsterSpawnPath>();
            foreach (float distance in new[] { 7f, 5.5f, 4f, 3f })
            {
                Add<MonsterSpawnPos>(Make("Monster Position", path.transform, At(0f, 0f, side * distance)), "areaX", 1f, "areaZ", 1f);
            }
        }
        Add<ConveyorMonsterManager>(monsters, "monsters", new[] { Creature("Monster 1"), Creature("Monster 2") });

        // Each Usable gets an Interactable with the prompt text and a solid box. With the player
        // facing +z, the button and the radio stand 1.2 to the right and left, the bed is behind
        // on the right and the locked door is 1.3 behind.
        Usable("Meat Button", "Start the conveyor", At(1.2f, 1.5f, 0f)).AddComponent<MeatButton>();
        Usable("Bed", "Go to sleep", At(0.9f, 1.5f, -0.9f)).AddComponent<Bed>();
        var radio = Usable("Radio", "Use the radio", At(-1.2f, 1.5f, 0f));
        Sound(radio, "Radio Song", 180f);
        radio.AddComponent<Radio>();
        Add<LockedConveyorDoor>(Usable("Locked Door", "Open the door", At(0f, 1.5f, -1.3f)),
            "doorLockedAudioSource", Sound(new GameObject("Door Locked"), "Locked Rattle", 1f), "doorUnlockAudioSource", Sound(new GameObject("Door Unlock"), "Unlock Click", 1f));

        var securityCamera = Make("Security Camera", null, At(3f, 2.5f, 3f));
        Sound(securityCamera, "Camera Motor", 4f);
        Add<SecurityCamera>(securityCamera, "cameraTransform", Make("Camera Head", securityCamera.transform).transform, "minSeconds", 20f, "maxSeconds", 40f);
        var lamp = Make("Blinking Lamp", null, At(0f, 3f, 0f));
        lamp.AddComponent<Light>();
        Add<LightBlinker>(lamp, "onTime", 4f, "offTime", 1f);
        var distantSound = new GameObject("Distant Sound");
        Sound(distantSound, "Metal Clang", 2f);
        Add<OccasionalSound>(distantSound, "minSeconds", 15f, "maxSeconds", 45f);
    }

    /// <summary>
    /// Runs frames for that many seconds with the keys held, the mouse moving in the first, until
    /// another scene is loaded.
    /// </summary>
    public static void Run(float seconds, float mouseX, float mouseY, params KeyCode[] keys)
    {
        // The frame count is seconds / Step rounded, with a minimum of 1: 0.5 s gives 25 frames,
        // and 0.001 s or a negative time still gives one frame. The condition is checked before
        // each frame, so the frame in which LoadScene is called is the last one run.
        for (int frame = 0; frame < Math.Max(1, (int)Math.Round(seconds / Step)) && SceneManager.loadedScene < 0; frame++)
        {
            // Mouse movement goes only into the first frame, as one delta, while the keys are held
            // on every frame. Input.EndFrame copies held to heldBefore, so GetKeyDown is true only
            // in the first frame, and GetKeyUp fires in the first frame of the next command that
            // drops the key.
            Input.Set(frame == 0 ? mouseX : 0f, frame == 0 ? mouseY : 0f, keys);
            Host.Frame(Step);
        }
    }

    static Vector3 At(float x, float y, float z)
    {
        return new Vector3(x, y, z);
    }

    static GameObject Make(string name, Transform parent, Vector3 localPosition = default)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    /// <summary>
    /// Adds the component and fills its fields, private ones too, as Unity's loader does.
    /// </summary>
    static T Add<T>(GameObject gameObject, params object[] fieldsAndValues) where T : Component, new()
    {
        // GetField finds the fields declared on T and the public or protected ones it inherits; a
        // private field of a base class is not found. An unknown name gives null, so SetValue
        // throws NullReferenceException. Each value must fit the field's type, 2f and not 2 for a
        // float, or SetValue throws ArgumentException, and the pairs must be complete.
        T component = gameObject.AddComponent<T>();
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
        {
            typeof(T).GetField((string)fieldsAndValues[i], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                .SetValue(component, fieldsAndValues[i + 1]);
        }
        return component;
    }

    /// <summary>
    /// A silent clip: the art is not here.
    /// </summary>
    static AudioClip Clip(string name, float seconds)
    {
        // The clip has seconds times 44100 samples at 44100 Hz on one channel, so AudioClip.length
        // comes back as the seconds given: 1.5 s is 66150 samples.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    static AudioSource Sound(GameObject gameObject, string clip, float seconds)
    {
        var source = gameObject.AddComponent<AudioSource>();
        source.clip = Clip(clip, seconds);
        return source;
    }

    static GameObject Usable(string name, string actionName, Vector3 position)
    {
        var usable = Make(name, null, position);
        // The usable's box is solid, not a trigger, so Host.SendTriggers reports it only when it
        // overlaps a trigger such as the player's cone.
        Add<Interactable>(usable, "actionName", actionName);
        Add<BoxCollider>(usable, "size", At(0.5f, 0.6f, 0.5f));
        return usable;
    }

    /// <summary>
    /// A meat prefab: a kinematic body riding the belt, with its trigger box on a child piece.
    /// </summary>
    static Meat Piece(string name, string actionName, bool isBad, bool isKey)
    {
        var root = new GameObject(name);
        var piece = Make(name + " Piece", root.transform);
        Add<BoxCollider>(piece, "isTrigger", true, "center", At(0f, 0.1f, 0f), "size", At(0.4f, 0.2f, 0.4f));
        // The body is kinematic, and Host.Frame adds gravity only to bodies that are not, so
        // clones stay where the game places them.
        Add<Rigidbody>(root, "isKinematic", true);
        Add<Interactable>(root, "actionName", actionName);
        var meat = Add<Meat>(root, "meatPieceTransform", piece.transform, "isBad", isBad, "isKey", isKey);
        // Host.Prefab removes the root and its child from the running scene and from the
        // behaviours still to be woken, so the template itself never updates or collides.
        Host.Prefab(root);
        return meat;
    }

    static Monster Creature(string name)
    {
        var creature = new GameObject(name);
        // The creature's AudioSource gets no clip here; Monster is given its running clips as a
        // field.
        creature.AddComponent<AudioSource>();
        Add<BoxCollider>(creature, "center", At(0f, 1f, 0f), "size", At(0.8f, 2f, 0.8f));
        return Add<Monster>(creature, "runningAudioClips", new[] { Clip("Running 1", 1.5f), Clip("Running 2", 1.5f) });
    }
}
