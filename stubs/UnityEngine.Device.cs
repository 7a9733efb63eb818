// Stand-in for the Unity engine (UnityEngine): the device that the game's scripts reach (input,
// screen, sound, vibration, addresses, saved data, effects). What a phone would show or do is
// printed on standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape
    }

    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended, Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    /// <summary>
    /// The host sets the touches of each frame and presses keys; a key is down for one frame.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount => touches.Length;

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static void PressKey(KeyCode key) => keysDown.Add(key);

        internal static void EndFrame() => keysDown.Clear();
    }

    public static class Screen
    {
        public static int width { get; private set; } = 680;
        public static int height { get; private set; } = 1280;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        public static bool isQuitRequested { get; internal set; }

        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        public static void Quit() => isQuitRequested = true;
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("Vibrate");
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        public float volume = 1f;
        public AudioClip clip;
        public bool loop;

        public bool isPlaying => playing && isActiveAndEnabled;

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            playing = true;
            Console.WriteLine("Music: " + clip.name);
        }

        public void Stop()
        {
            if (!isPlaying) return;
            playing = false;
            Console.WriteLine("Music stopped");
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (isActiveAndEnabled) Console.WriteLine("Sound: " + oneShot.name);
        }

        internal override void Disable()
        {
            Stop();
            base.Disable();
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor;
        public bool isPlaying;
        Gradient lifetimeColor;

        public void Play() => isPlaying = true;

        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule { system = this };

        public struct ColorOverLifetimeModule
        {
            internal ParticleSystem system;

            public Gradient color
            {
                get => system.lifetimeColor;
                set => system.lifetimeColor = value;
            }
        }
    }

    public class LineRenderer : Behaviour
    {
        public Gradient colorGradient;
    }

    /// <summary>
    /// Saved values, kept in a small text file (key=value a line) that BALLGAME_PREFS names, else
    /// .ballgame_prefs in the user's home.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath => Environment.GetEnvironmentVariable("BALLGAME_PREFS") is string path && path != ""
            ? path : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ballgame_prefs");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => HasKey(key) ? int.Parse(Values[key], CultureInfo.InvariantCulture) : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);

        public static void Save() => File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));

        /// <summary>
        /// Reads the file again, as a new start of the program would.
        /// </summary>
        public static void Reload() => values = null;
    }
}
