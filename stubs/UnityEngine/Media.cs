// Stands in for the Unity engine: sound, lights, text, input, cursor and scenes print a line instead.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    /// <summary>
    /// A silent clip of a given length.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Playing from Play until its clip's length has passed, or Stop or Pause.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        bool playing;
        float startedAt, playedBeforePause;

        /// <summary>
        /// With no clip this throws NullReferenceException, where Unity's isPlaying returns false;
        /// looping is not modeled, so a source stops counting as playing once its clip's length has
        /// passed.
        /// </summary>
        public bool isPlaying => playing && Time.time - startedAt < clip.length;

        public void Play()
        {
            playing = true;
            startedAt = Time.time;
            Host.Print(name + " plays " + clip?.name);
        }

        public void Pause()
        {
            playedBeforePause = Time.time - startedAt;
            playing = false;
            Host.Print(name + " pauses");
        }

        public void UnPause()
        {
            playing = true;
            startedAt = Time.time - playedBeforePause;
            Host.Print($"{name} resumes {clip.name} at {playedBeforePause:0.00} s");
        }

        public void Stop()
        {
            if (isPlaying)
                Host.Print(name + " stops");
            playing = false;
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;

        public new bool enabled
        {
            get => base.enabled;
            set
            {
                if (value != base.enabled)
                    Host.Print(name + (value ? " light on" : " light off"));
                base.enabled = value;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Print(message.ToString());
        public static void LogWarning(object message) => Host.Print("warning: " + message);
        public static void LogError(object message) => Host.Print("error: " + message);
    }

    /// <summary>
    /// Gizmos draw only in Unity's editor: nothing here.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public enum KeyCode { W, A, S, D, E, Escape, Mouse0, Mouse1 }

    /// <summary>
    /// Answers from what the host set for this frame: the keys held and the mouse's movement.
    /// </summary>
    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();
        static float mouseX, mouseY;

        public static void Set(float mouseX, float mouseY, params KeyCode[] keys)
        {
            Input.mouseX = mouseX;
            Input.mouseY = mouseY;
            held = new HashSet<KeyCode>(keys);
        }

        internal static void EndFrame()
        {
            heldBefore = held;
            mouseX = mouseY = 0f;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldBefore.Contains(key);
        /// <summary>
        /// Unity throws ArgumentException for an axis name its input settings lack; here any such
        /// name gives 0.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouseX : axisName == "Mouse Y" ? mouseY : 0f;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        static CursorLockMode mode;
        public static bool visible = true;

        public static CursorLockMode lockState
        {
            get => mode;
            set
            {
                if (value != mode)
                    Host.Print(value == CursorLockMode.Locked ? "cursor locked" : "cursor released");
                mode = value;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The build index of the scene last loaded, -1 before any; the host reads it back.
        /// </summary>
        public static int loadedScene = -1;

        /// <summary>
        /// Nothing is loaded or unloaded here: the current objects stay as they are, and the host
        /// only reads the index back.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            loadedScene = sceneBuildIndex;
            Host.Print("scene " + sceneBuildIndex + " loaded");
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        string shown;

        public string text
        {
            get => shown;
            set
            {
                if (value != shown)
                    Host.Print(name + " says \"" + value + "\"");
                shown = value;
            }
        }
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }
}
