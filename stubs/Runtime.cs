// Stand-in for Unity's runtime services (UnityEngine: Time, Input, KeyCode, Debug, PlayerPrefs, Screen,
// Application, the coroutine yield instructions, Animator, AudioSource, AudioClip, SpriteRenderer), written for
// the scripts in src/. Not Unity's code: no audio device and no renderer; sounds keep time by frames.
using System;
using System.Collections.Generic;
using UnityEngine.PlayerLoop;

namespace UnityEngine
{
    public static class Time
    {
        // A frame is 0.02 s.
        public static float deltaTime => 0.02f * timeScale;
        public static float fixedDeltaTime => 0.02f;
        public static float time => (float)Engine.time;
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode
    {
        Space,
        E,
        S,
        W,
        Escape,
        UpArrow,
        DownArrow,
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKey(KeyCode key) => held.Contains(key);

        // True only in the first frame after a press.
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool anyKeyDown => down.Count > 0;

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;

        public static void Press(KeyCode key)
        {
            if (held.Add(key)) pressed.Add(key);
        }

        public static void Release(KeyCode key) => held.Remove(key);

        public static void SetAxis(string axis, float value) => axes[axis] = value;

        internal static void BeginFrame()
        {
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame() => down.Clear();

        internal static void Clear()
        {
            held.Clear();
            pressed.Clear();
            down.Clear();
            axes.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);

        // No renderer: nothing to draw.
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values stay in memory for this run only, unlike Unity, which saves them between
        /// sessions.
        /// </summary>
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static void SetString(string key, string value) => values[key] = value;

        public static string GetString(string key) => values.TryGetValue(key, out string value) ? value : "";

        public static bool HasKey(string key) => values.ContainsKey(key);

        internal static void Clear() => values.Clear();
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1080, whereas Unity reports the current screen or window height.
        /// </summary>
        public static int height => 1080;
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();

        internal static void ClearHandlers() => quitting = null;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class WaitForFixedUpdate
    {
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class AudioClip : Object
    {
        internal float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays from Play() until Stop() or, unless loop, until its clip's length has passed.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, panStereo;
        public bool loop;
        private bool playing;
        private double startedAt;

        public bool isPlaying => playing && (loop || Engine.unscaledTime - startedAt < clip.length - 1e-6);

        public void Play()
        {
            playing = clip != null;
            startedAt = Engine.unscaledTime;
        }

        public void Stop() => playing = false;
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1, 1);
        public bool flipX;
    }
}
