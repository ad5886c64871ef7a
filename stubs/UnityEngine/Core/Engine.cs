// Stand-in for the Unity player loop: the host's entry points (scenes, frames, device), lifecycle messages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static string pendingScene;
        static AsyncOperation pendingOperation;
        internal static int suspend;
        internal static string activeScene = "";
        internal static double time;
        internal static int frameCount;

        public static int FrameRate = 30;
        public static string DeviceFolder = Path.Combine(Path.GetTempPath(), "arcards-device");
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage Language = SystemLanguage.English;
        public static string DeviceModel = "Stand-in Phone";
        public static int ScreenWidth = 1920;
        public static int ScreenHeight = 1080;
        public static bool QuitRequested;

        internal static event Action TweenStep;
        internal static event Action AnimationStep;
        internal static event Action PostRender;
        internal static event Action EndOfFrame;
        internal static event Action Resetting;

        internal static bool InEndOfFrame { get; private set; }

        static string resourcesFolder;

        // The Resources folder beside the program; a test may point it elsewhere until the next Reset.
        public static string ResourcesFolder
        {
            get { return resourcesFolder ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set { resourcesFolder = value; }
        }

        public static string AppFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "base.apk"); }
        }

        // Clears every object, scene and clock, and points the device at a folder.
        public static void Reset(string deviceFolder)
        {
            // Everything goes, components too, so each old object equals null from now on.
            foreach (GameObject root in roots.ToArray())
            {
                foreach (GameObject go in root.transform.Subtree())
                {
                    go.destroyed = true;
                    go.components.ForEach(c => c.destroyed = true);
                }
            }
            roots.Clear();
            scenes.Clear();
            destroys.Clear();
            pendingScene = null;
            pendingOperation = null;
            suspend = 0;
            activeScene = "";
            time = 0;
            frameCount = 0;
            Time.timeScale = 1;
            QuitRequested = false;
            DeviceFolder = deviceFolder;
            Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Language = SystemLanguage.English;
            DeviceModel = "Stand-in Phone";
            ScreenWidth = 1920;
            ScreenHeight = 1080;
            resourcesFolder = null;
            PlayerPrefs.Reload();
            Input.EndFrame();
            if (Resetting != null)
            {
                Resetting();
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        // Loads a scene at once, as the player does for the first scene.
        public static void LoadScene(string name)
        {
            DoLoad(name);
        }

        // Builds objects outside any scene load (tests), then wakes them as a loaded scene would be.
        public static void Build(Action build)
        {
            suspend++;
            try
            {
                build();
            }
            finally
            {
                suspend--;
            }
            foreach (GameObject go in roots.ToArray())
            {
                Activate(go);
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * FrameRate);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            frameCount++;
            time += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started && b.awoken && b.isActiveAndEnabled)
                {
                    b.started = true;
                    CallMessage(b, "Start", null);
                }
            }
            Broadcast("Update");
            RunCoroutines(false);
            Raise(TweenStep);
            Broadcast("LateUpdate");
            Raise(AnimationStep);
            Raise(PostRender);
            foreach (Camera cam in Camera.allCameras)
            {
                foreach (MonoBehaviour b in cam.GetComponents<MonoBehaviour>())
                {
                    if (b.isActiveAndEnabled)
                    {
                        CallMessage(b, "OnPostRender", null);
                    }
                }
            }
            Broadcast("OnGUI");
            InEndOfFrame = true;
            RunCoroutines(true);
            Raise(EndOfFrame);
            InEndOfFrame = false;
            Input.EndFrame();
            ProcessDestroys();
            if (pendingScene != null)
            {
                string name = pendingScene;
                AsyncOperation op = pendingOperation;
                pendingScene = null;
                pendingOperation = null;
                DoLoad(name);
                if (op != null)
                {
                    op.Complete();
                }
            }
        }

        static void Raise(Action a)
        {
            if (a != null)
            {
                a();
            }
        }

        internal static AsyncOperation RequestLoad(string name)
        {
            pendingScene = name;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        static void DoLoad(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in roots.ToArray())
            {
                if (!go.keepOnLoad)
                {
                    go.DestroyNow();
                }
            }
            activeScene = name;
            Debug.Log("Loaded scene " + name);
            Build(scenes[name]);
        }

        static void ProcessDestroys()
        {
            foreach (KeyValuePair<Object, double> d in destroys.ToArray())
            {
                if (d.Value <= time + 1e-6)
                {
                    destroys.Remove(d);
                    d.Key.DestroyNow();
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroys.Add(new KeyValuePair<Object, double>(obj, time + t));
        }

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go))
            {
                roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
        }

        // Every live object, roots in order and each one's children after it (the host's view).
        public static GameObject[] AllObjects()
        {
            return AllGameObjects().ToArray();
        }

        internal static List<GameObject> AllGameObjects()
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject root in roots)
            {
                if (!root.destroyed)
                {
                    result.AddRange(root.transform.Subtree());
                }
            }
            return result;
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> result = new List<MonoBehaviour>();
            foreach (GameObject go in AllGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && !b.destroyed)
                    {
                        result.Add(b);
                    }
                }
            }
            return result;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    CallMessage(b, message, null);
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                foreach (Coroutine c in b.coroutines.ToArray())
                {
                    if (c.WaitsForEndOfFrame == endOfFrame && !b.destroyed && b.gameObject.activeInHierarchy && c.Ready())
                    {
                        c.Step();
                    }
                }
            }
        }

        // Wakes what has become active under go: Awake once, then OnEnable for enabled behaviours.
        internal static void Activate(GameObject go)
        {
            if (suspend > 0 || !go.activeInHierarchy)
            {
                return;
            }
            foreach (GameObject g in go.transform.Subtree())
            {
                if (!g.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in g.components.ToArray())
                {
                    Activate(c);
                }
            }
        }

        internal static void Activate(Component c)
        {
            Behaviour b = c as Behaviour;
            if (suspend > 0 || b == null || b.destroyed || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                CallMessage(b, "Awake", null);
            }
            CallEnable(b);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (GameObject g in go.transform.Subtree())
            {
                foreach (Component c in g.components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null)
                    {
                        CallDisable(b);
                    }
                    MonoBehaviour m = c as MonoBehaviour;
                    if (m != null && !g.activeInHierarchy)
                    {
                        m.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void CallEnable(Behaviour b)
        {
            if (b.awoken && !b.enableCalled && b.isActiveAndEnabled)
            {
                b.enableCalled = true;
                CallMessage(b, "OnEnable", null);
            }
        }

        internal static void CallDisable(Behaviour b)
        {
            if (b.enableCalled)
            {
                b.enableCalled = false;
                CallMessage(b, "OnDisable", null);
            }
        }

        internal static void CallDestroy(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.awoken)
            {
                CallDisable(b);
                CallMessage(b, "OnDestroy", null);
            }
        }

        public static void Quit()
        {
            QuitRequested = true;
            foreach (MonoBehaviour b in Behaviours())
            {
                CallMessage(b, "OnApplicationQuit", null);
            }
        }

        static MethodInfo[] Find(Type type, string name)
        {
            (Type, string) key = (type, name);
            MethodInfo[] found;
            if (!methods.TryGetValue(key, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name)
                        {
                            list.Add(m);
                        }
                    }
                    if (list.Count > 0)
                    {
                        break;
                    }
                }
                found = list.ToArray();
                methods[key] = found;
            }
            return found;
        }

        // Calls a message method by name; returns whether the component has one.
        internal static bool CallMessage(Component c, string name, object value)
        {
            if (!(c is MonoBehaviour))
            {
                return false;
            }
            MethodInfo[] found = Find(c.GetType(), name);
            if (found.Length == 0)
            {
                return false;
            }
            Invoke(c, name, value);
            return true;
        }

        internal static object Invoke(Component c, string name, object value)
        {
            MethodInfo[] found = Find(c.GetType(), name);
            MethodInfo method = null;
            foreach (MethodInfo m in found)
            {
                int n = m.GetParameters().Length;
                if (n == 1 && value != null || n == 0 && method == null)
                {
                    method = m;
                }
            }
            if (method == null && found.Length > 0)
            {
                method = found[0];
            }
            if (method == null)
            {
                Debug.LogError("Trying to Invoke method: " + c.GetType().Name + "." + name + " couldn't be called.");
                return null;
            }
            object[] args = method.GetParameters().Length == 1 ? new object[] { value } : new object[0];
            object result = null;
            try
            {
                result = method.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            // Awake and OnEnable methods that return an IEnumerator are also started as coroutines
            // here, whereas Unity runs only Start this way.
            if (result is System.Collections.IEnumerator && mb != null && (name == "Start" || name == "Awake" || name == "OnEnable") && mb.gameObject.activeInHierarchy)
            {
                mb.StartCoroutine((System.Collections.IEnumerator)result);
            }
            return result;
        }
    }

    public static partial class Time
    {
        static float scale = 1;

        /// <summary>
        /// Each frame advances a fixed timeScale / FrameRate seconds (1/30 at the defaults), unlike
        /// Unity, where deltaTime is the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return scale / Engine.FrameRate; } }
        public static float time { get { return (float)Engine.time; } }
        public static double timeAsDouble { get { return Engine.time; } }
        public static int frameCount { get { return Engine.frameCount; } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }
    }

    public static partial class Debug
    {

        static void Write(string line)
        {
            lock (Console.Out)
            {
                Console.Out.WriteLine(line);
            }
        }

        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// The context object is dropped in this stub, while Unity uses it to point at that object
        /// from the console entry.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Write("Exception: " + exception); }
        /// <summary>
        /// These Draw methods draw nothing in this stub, while Unity draws the lines in the
        /// editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        bool done;

        public bool isDone { get { return done; } }
        /// <summary>
        /// Progress only jumps from 0 to 1 here, unlike Unity, which reports fractions of the load
        /// while it runs.
        /// </summary>
        public float progress { get { return done ? 1 : 0; } }
        /// <summary>
        /// This flag is stored but nothing here reads it, so the pending scene loads at the end of
        /// the frame either way, whereas Unity holds a load whose flag is false at 0.9 progress.
        /// </summary>
        public bool allowSceneActivation { get; set; }

        internal AsyncOperation()
        {
            allowSceneActivation = true;
        }

        internal AsyncOperation(bool done) : this()
        {
            this.done = done;
        }

        internal void Complete()
        {
            done = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        public string name { get; internal set; }
    }

    public static partial class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }

        public static void LoadScene(string sceneName)
        {
            Engine.RequestLoad(sceneName);
        }

    }
}
