// Stand-in for Unity's device services: Application, Screen, Input, SystemInfo, PlayerPrefs, Resources, layers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static partial class Application
    {
        /// <summary>
        /// These are fixed answers (always Android, always playing, always version 1.0), whereas
        /// Unity reports the platform it runs on and the project's version.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get { return "1.0"; } }
        public static int targetFrameRate { get; set; }
        public static NetworkReachability internetReachability { get { return Engine.Reachability; } }
        public static SystemLanguage systemLanguage { get { return Engine.Language; } }
        public static string dataPath { get { return Engine.AppFolder; } }
        public static string persistentDataPath { get { return DeviceDir("files"); } }
        public static string temporaryCachePath { get { return DeviceDir("cache"); } }
        public static string loadedLevelName { get { return Engine.activeScene; } }

        static string DeviceDir(string name)
        {
            string dir = Path.Combine(Engine.DeviceFolder, name);
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The address is only logged, whereas Unity opens it in the device's browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.Quit();
        }

        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return Engine.RequestLoad(name);
        }
    }

    public static partial class Screen
    {
        public static int width { get { return Engine.ScreenWidth; } }
        public static int height { get { return Engine.ScreenHeight; } }
        public static int sleepTimeout { get; set; }
    }

    public sealed partial class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public partial struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    // Input for one frame, set by the host before the frame runs.
    public static partial class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static Touch[] frameTouches = new Touch[0];
        static bool mouseDown;
        static bool mouseUp;

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return frameTouches.Length; } }
        public static Touch[] touches { get { return frameTouches; } }

        public static Touch GetTouch(int index) { return frameTouches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// GetKey answers like GetKeyDown, so a key counts only in the frame the host pressed it,
        /// because EndFrame clears the set. In Unity, GetKey stays true for as long as the key is
        /// held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Only button 0 is reported, and any other button reads false, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        public static void HostKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void HostMouse(Vector3 position, bool down, bool up)
        {
            mousePosition = position;
            mouseDown = down;
            mouseUp = up;
        }

        public static void HostTouches(params Touch[] touches)
        {
            frameTouches = touches;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            frameTouches = new Touch[0];
            mouseDown = false;
            mouseUp = false;
        }
    }

    public static partial class SystemInfo
    {
        public static string deviceModel { get { return Engine.DeviceModel; } }
        /// <summary>
        /// A fixed name, whereas Unity gives the device's own name.
        /// </summary>
        public static string deviceName { get { return "stand-in"; } }

        public static string deviceUniqueIdentifier
        {
            get
            {
                // The identifier is the MD5 of the device folder's full path as lower-case hex, so
                // the same folder always gives the same 32-character value; Unity derives it from
                // the device itself.
                byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(Path.GetFullPath(Engine.DeviceFolder)));
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }
    }

    // Preferences kept in a plain text file in the device folder, one "type<TAB>key<TAB>value" a line.
    public static partial class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Engine.DeviceFolder, "prefs.txt"); } }

        internal static void Reload()
        {
            values = null;
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length != 3)
                            {
                                continue;
                            }
                            string key = Unescape(parts[1]);
                            string v = Unescape(parts[2]);
                            if (parts[0] == "i")
                            {
                                values[key] = int.Parse(v);
                            }
                            else
                            {
                                values[key] = v;
                            }
                        }
                    }
                }
                return values;
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i] == 'r' ? '\r' : s[i]);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // Every set writes the whole file at once, whereas Unity keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Engine.DeviceFolder);
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string type = pair.Value is int ? "i" : "s";
                string v = pair.Value.ToString();
                sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

    }

    public partial class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes, string name)
        {
            data = bytes;
            this.name = name;
        }

        public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return data; } }

        public override string ToString()
        {
            return text;
        }
    }

    // Resources.Load reads the Resources folder beside the program; a .wav file is an AudioClip of its
    // length, any other file a TextAsset.
    public static partial class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(Engine.ResourcesFolder, Path.GetDirectoryName(path) ?? "");
            string file = Path.GetFileName(path);
            if (Directory.Exists(dir))
            {
                foreach (string f in Directory.GetFiles(dir))
                {
                    if (Path.GetFileNameWithoutExtension(f) == file && f.EndsWith(".wav") && (type == typeof(Object) || type == typeof(AudioClip)))
                    {
                        byte[] wav = File.ReadAllBytes(f);
                        // The length skips a 44-byte header and divides by the byte rate read at
                        // offset 28, so 88244 bytes at 88200 bytes a second give 1 second; Unity
                        // decodes the actual audio data.
                        return new AudioClip(file, (wav.Length - 44) / (float)BitConverter.ToInt32(wav, 28));
                    }
                    if (Path.GetFileNameWithoutExtension(f) == file && (type == typeof(Object) || type == typeof(TextAsset)))
                    {
                        return new TextAsset(File.ReadAllBytes(f), file);
                    }
                }
            }
            // Unity returns null for a missing asset without logging anything.
            Debug.Log("Resources.Load: nothing at " + path);
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unloads nothing and returns an operation that is already done.
            return new AsyncOperation(true);
        }
    }

    public partial struct LayerMask
    {
        /// <summary>
        /// Only these ten layers carry names here, whereas Unity has 32 layers named in the project
        /// settings.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "floor", "animal" };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string layerName)
        {
            int i = Array.IndexOf(names, layerName);
            return string.IsNullOrEmpty(layerName) ? -1 : i;
        }

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < names.Length ? names[layer] : "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed partial class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed partial class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public partial class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public partial class SpaceAttribute : Attribute
    {
        public readonly float height;

        public SpaceAttribute() : this(8)
        {
        }

        public SpaceAttribute(float height)
        {
            this.height = height;
        }
    }



    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6,
        Czech = 7, Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13,
        French = 14, German = 15, Greek = 16, Hebrew = 17, Icelandic = 19, Indonesian = 20, Italian = 21,
        Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27,
        Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33,
        Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39,
        ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42, Hungarian = 18
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107,
        L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117,
        V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Mouse0 = 323,
        Mouse1 = 324
    }
}
