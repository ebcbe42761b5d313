using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the room as the example builds it: a seeded build, frames with a player's input, and what
/// the stand-in printed.
/// </summary>
static class Play
{
    public const string Good = "Pull off the meat", Rotten = "Pull off the rotten meat";

    public static ConveyorStateManager Build(bool skipWelcome = false)
    {
        Random.InitState(7);
        Room.Build();
        var conveyor = GameObject.Find("Conveyor").GetComponent<ConveyorStateManager>();
        conveyor.skipWelcome = skipWelcome;
        return conveyor;
    }

    public static void Wait(float seconds, params KeyCode[] keys) => Room.Run(seconds, 0f, 0f, keys);

    public static void Press(KeyCode key)
    {
        Room.Run(Room.Step, 0f, 0f, key);
        Wait(Room.Step);
    }

    public static void Turn(float mouseX, float mouseY, params KeyCode[] keys) => Room.Run(Room.Step, mouseX, mouseY, keys);

    public static bool Printed(string text) => Host.lines.Any(l => l.EndsWith("] " + text));

    /// <summary>
    /// The game times of the printed lines that hold the text.
    /// </summary>
    public static float[] Times(string text)
    {
        return Host.lines.Where(l => l.Contains(text)).Select(l => float.Parse(l.Substring(1, l.IndexOf(']') - 1), CultureInfo.InvariantCulture)).ToArray();
    }

    public static float When(string text) => Times("] " + text)[0];

    public static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    public static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Looks down at the belt and, once for each piece in sight, pulls it off: every rotten one but
    /// the first leaveRotten, and the first pullGood good ones; until the delivery is judged.
    /// </summary>
    public static void WorkDelivery(int leaveRotten, int pullGood)
    {
        Turn(0f, -25f);
        var seen = new HashSet<Interactable>();
        int delivery = ConveyorStateManager.inst.DeliveryIndex;
        while (ConveyorStateManager.inst.DeliveryIndex == delivery)
        {
            Interactable aimed = GameManager.inst.currentInteractable;
            if (aimed != null && seen.Add(aimed) && (aimed.actionName == Rotten ? leaveRotten-- <= 0 : aimed.actionName == Good && pullGood-- > 0))
                Press(KeyCode.E);
            else
                Wait(Room.Step);
        }
        Turn(0f, 25f);
    }

    /// <summary>
    /// Starts a behaviour's private coroutine, as the behaviour itself would.
    /// </summary>
    public static void StartRoutine(MonoBehaviour behaviour, string routine)
    {
        behaviour.StartCoroutine((System.Collections.IEnumerator)behaviour.GetType().GetMethod(routine, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(behaviour, null));
    }

    public static Monster[] Monsters() => Field<Monster[]>(ConveyorMonsterManager.inst, "monsters");
}
