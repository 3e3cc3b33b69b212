// Stand-in for Unity's engine services (UnityEngine): console, application, screen, settings
// storage, resources, input, camera, audio and maths. Not Unity's code. The output devices (screen,
// vSync, frame rate, audio) only print a line each when set; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public static class Application
    {
        static int frameRate = -1;

        public static bool isPlaying { get; private set; } = true;

        public static bool runInBackground { get; set; }

        public static int targetFrameRate
        {
            get => frameRate;
            set => Debug.Log("Application.targetFrameRate " + (frameRate = value));
        }

        /// <summary>
        /// Quit only clears isPlaying in this stub, whereas Unity's Quit closes the player.
        /// </summary>
        public static void Quit() => isPlaying = false;
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    public struct RefreshRate
    {
        public uint numerator;
        public uint denominator;

        public double value => (double)numerator / denominator;
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public RefreshRate refreshRateRatio;
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1920x1080 at 60 Hz here, while Unity reports the display's real mode.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 } };

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode) =>
            Debug.Log($"Screen.SetResolution {width}x{height} {fullscreenMode}");
    }

    public static class QualitySettings
    {
        static int vSync = 1;

        public static int vSyncCount
        {
            get => vSync;
            set => Debug.Log("QualitySettings.vSyncCount " + (vSync = value));
        }
    }

    /// <summary>
    /// Kept in one JSON file: PLAYERPREFS_FILE if set, else PlayerPrefs.json in the working folder.
    /// Each change is written at once.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly string file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.json";
        static readonly Dictionary<string, object> values = File.Exists(file)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file))
            : new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static int GetInt(string key) => values.TryGetValue(key, out object value) ? Convert.ToInt32(value) : 0;

        public static float GetFloat(string key) => values.TryGetValue(key, out object value) ? Convert.ToSingle(value) : 0;

        public static string GetString(string key) => values.TryGetValue(key, out object value) ? value.ToString() : "";

        public static void SetInt(string key, int value) => Set(key, value);

        public static void SetFloat(string key, float value) => Set(key, value);

        public static void SetString(string key, string value) => Set(key, value);

        static void Set(string key, object value)
        {
            values[key] = value;
            Save();
        }

        public static void Save() => File.WriteAllText(file, JsonConvert.SerializeObject(values));
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }

    public class Canvas : Component
    {
        /// <summary>
        /// Empty in this stub. In Unity it forces a layout update of all canvases.
        /// </summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    /// <summary>
    /// Reads the Resources folder next to the program: a TextAsset from .json or .txt, a Sprite from
    /// .png or .jpg; null when there is none.
    /// </summary>
    public static class Resources
    {
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            string full = Path.Combine(Root, path);
            string folder = Path.GetDirectoryName(full);
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
            string name = Path.GetFileName(path);
            switch (Path.GetExtension(file ?? ""))
            {
                case ".json":
                case ".txt":
                    return new TextAsset { name = name, text = File.ReadAllText(file) } as T;
                case ".png":
                case ".jpg":
                    return new Sprite { name = name } as T;
                default:
                    return null;
            }
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Root, path);
            return !Directory.Exists(folder) ? new T[0] : Directory.GetFiles(folder)
                .Select(f => Load<T>(Path.Combine(path, Path.GetFileNameWithoutExtension(f))))
                .Where(asset => asset != null).ToArray();
        }
    }

    public static class Input
    {
        /// <summary>
        /// Set by the host program from the pointer.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
    }

    public class Camera : Component
    {
        /// <summary>
        /// Takes the first Camera on any object, active or not and whatever its tag. Unity returns
        /// the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Objects.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// Screen and world coincide, one unit a pixel.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) => Debug.Log("AudioSource.PlayOneShot " + clip);
    }

    public static class Mathf
    {
        public static float Log10(float f) => (float)Math.Log10(f);
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static float Distance(Vector2 a, Vector2 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);

        /// <summary>
        /// No clamp to 0..1 before scaling, unlike Unity, so a channel outside that range gives an
        /// unspecified byte instead of 0 or 255.
        /// </summary>
        public static implicit operator Color32(Color c) =>
            new Color32((byte)Math.Round(c.r * 255), (byte)Math.Round(c.g * 255), (byte)Math.Round(c.b * 255), (byte)Math.Round(c.a * 255));
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

        /// <summary>
        /// Gives "r,g,b" without alpha, unlike Unity's "RGBA(r, g, b, a)".
        /// </summary>
        public override string ToString() => $"{r},{g},{b}";
    }
}
