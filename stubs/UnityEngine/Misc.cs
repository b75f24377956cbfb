// Part of the engine stand-in: small engine services and markers: Debug (log to standard output),
// Application, QualitySettings, Screen, GUI (draws nothing), Resources, the inspector attributes,
// RuntimePlatform, ForceMode, Camera and ParticleSystem (no rendering).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Warnings and errors are written to standard output exactly like Log, with no severity
        /// attached. Unity marks them as warnings or errors.
        /// </summary>
        public static void LogWarning(object message) { Log(message); }
        public static void LogError(object message) { Log(message); }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public static partial class Application
    {
        static string dataFolder;
        public static bool quitRequested;

        // Setting it makes PlayerPrefs load from (and save to) a file in that folder.
        public static string persistentDataPath
        {
            get { return dataFolder; }
            set { dataFolder = value; PlayerPrefs.Load(value); }
        }
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static bool isPlaying => true;
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer :
            OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Only the flag is set, and nothing exits. Unity's Quit ends the player.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// These are writable fields fixed at 1280 by 720. Unity's Screen.width and Screen.height
        /// are read-only and report the actual window size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static void DrawTexture(Rect position, Texture image) { }
    }

    public static class Resources
    {
        // The first file named <path>.* under Resources/ beside the program, as a TextAsset; null if none.
        public static Object Load(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            string[] found = Directory.GetFiles(dir, file + ".*");
            Array.Sort(found, StringComparer.Ordinal);
            foreach (string f in found)
                if (!f.EndsWith(".meta")) return new TextAsset(File.ReadAllText(f)) { name = file };
            return null;
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public readonly float height;
        public SpaceAttribute() { height = 8; }
        public SpaceAttribute(float height) { this.height = height; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    // AddComponent adds these types first (CoreObject.cs reads the fields).
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
            : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Camera : Behaviour
    {
        // The first enabled Camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // No projection here: the point comes back unchanged.
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying => playing;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }
}
