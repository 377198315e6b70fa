// Stand-in for Unity's Time, Debug, Application, PlayerPrefs, Input, Screen, Camera, LayerMask and attributes (headless).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledD;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)timeD;
        public static float unscaledTime => (float)unscaledD;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        /// <summary>
        /// Every frame adds a fixed 1/60 s of unscaled time, whatever the wall clock does; Unity
        /// measures the real time elapsed between frames.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = 1 / 60f;
            deltaTime = unscaledDeltaTime * timeScale;
            timeD += deltaTime;
            unscaledD += unscaledDeltaTime;
        }

        internal static void Reset()
        {
            timeD = unscaledD = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        /// <summary>
        /// Prints the exception's type, message and only the first stack-trace line on one line of
        /// standard output; Unity logs the full stack trace.
        /// </summary>
        public static void LogException(Exception e) =>
            Write("Exception", e.GetType().FullName + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
        static void Write(string level, object message) =>
            Console.WriteLine(level + ": " + (message?.ToString() ?? "Null").Replace("\r", "").Replace('\n', ' '));
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(HeadlessHost.BaseDir, "persistent");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>
        /// Always LinuxPlayer, whatever machine runs the code.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Only prints and sets QuitRequested, so frames keep running until the host stops;
        /// OnApplicationQuit is sent by HeadlessHost.Quit, not here.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            HeadlessHost.QuitRequested = true;
        }
        public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL: " + url);
    }

    // Kept in memory and written as JSON to persistentDataPath/playerprefs.json on Save (and on pause and quit).
    public static class PlayerPrefs
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
        static Dictionary<string, object> data;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Dictionary<string, object> Data =>
            data ??= File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath), settings) : new Dictionary<string, object>();

        public static void DeleteAll() => Data.Clear();
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
        internal static void Unload() => data = null;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static float dpi { get; internal set; } = 480;
    }

    // Orthographic, looking along +z from its position; screen pixels map onto 2*size*aspect by 2*size world units.
    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> enabledCameras = new List<Camera>();
        float? aspectSet;
        public static Camera main
        {
            get
            {
                foreach (var c in enabledCameras) if (c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5;
        public float aspect { get => aspectSet ?? (float)pixelWidth / pixelHeight; set => aspectSet = value; }
        public Color backgroundColor { get; set; }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        internal override void OnEngineEnable() => enabledCameras.Add(this);
        internal override void OnEngineDisable() => enabledCameras.Remove(this);

        /// <summary>
        /// Uses only the camera's position: its rotation and the orthographic flag are ignored, so
        /// a rotated or perspective camera maps as an unrotated orthographic one, unlike Unity.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / pixelWidth * 2 - 1) * orthographicSize * aspect, c.y + (p.y / pixelHeight * 2 - 1) * orthographicSize, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / (orthographicSize * aspect) + 1) / 2 * pixelWidth, ((w.y - c.y) / orthographicSize + 1) / 2 * pixelHeight, w.z - c.z);
        }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0.3f)), transform.rotation * Vector3.forward);
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
            { ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["UI"] = 5, ["Board"] = 8, ["Tile"] = 9, ["Bubble"] = 10 };
        /// <summary>
        /// Only the names in the table are known and any other gives -1, which is also what Unity
        /// gives for a layer that is not defined.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName != null && layers.TryGetValue(layerName, out int l) ? l : -1;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public abstract class PropertyAttribute : Attribute { }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public sealed class CreateAssetMenuAttribute : Attribute { }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement { }
    public interface IAchievementDescription { }
}
