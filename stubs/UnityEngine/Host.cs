// A stand-in for Unity's engine API: the player loop and the engine's static services (Time, Input, Application,
// Screen, PlayerPrefs, Debug, SceneManager). Host is the part that Unity's editor and player do: the start and the
// tests use it to open a scene, hold keys and run frames. It renders nothing; the sounds it would play are listed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal const float Step = 0.02f;

        /// <summary>The scenes of the build, in order: their place is the scene's build index.</summary>
        public static string[] scenes = new string[0];
        /// <summary>Exceptions thrown by the scripts; Unity logs them and goes on with the next script.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Every clip that an AudioSource started to play.</summary>
        public static readonly List<AudioClip> Sounds = new List<AudioClip>();

        internal static int suspended, frameCount;
        internal static float time, realtime, deltaTime;
        internal static bool inFixed;
        internal static Scene activeScene;
        static bool inFrame;
        static float fixedAccum;
        static string pendingScene;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<MonoBehaviour, string>> invokes = new List<KeyValuePair<MonoBehaviour, string>>();
        static readonly List<float> invokeTimes = new List<float>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> next = new HashSet<string>();
        internal static System.Random random = new System.Random(1);

        /// <summary>Starts a new play session in the named scene: every object is destroyed, time and input start again.</summary>
        public static void Reset(string scene)
        {
            inFrame = true;
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            inFrame = false;
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            invokeTimes.Clear();
            destroys.Clear();
            Errors.Clear();
            Sounds.Clear();
            held.Clear();
            next.Clear();
            down.Clear();
            up.Clear();
            axes.Clear();
            time = realtime = deltaTime = fixedAccum = 0;
            frameCount = 0;
            Time.timeScale = 1;
            random = new System.Random(1);
            pendingScene = null;
            activeScene = new Scene(scene, Array.IndexOf(scenes, scene));
            Physics2D.ResetWorld();
            GUI.color = Color.white;
            PlayerPrefs.values = null;
        }

        /// <summary>Holds a button or key down from the next frame on.</summary>
        public static void Press(string button) { next.Add(button); }
        /// <summary>Lets a button or key go from the next frame on.</summary>
        public static void Release(string button) { next.Remove(button); }
        /// <summary>Sets an input axis, as a stick or the arrow keys would.</summary>
        public static void SetAxis(string axis, float value) { axes[axis] = value; }

        /// <summary>Makes an object an asset (a prefab): out of the scene, to be instantiated.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.asset = true;
            return go;
        }

        /// <summary>Calls a method by name on every script of an object, as an animation or particle event does.</summary>
        public static void Send(GameObject target, string message, object value = null)
        {
            bool outer = inFrame;
            inFrame = true;
            foreach (MonoBehaviour b in Scripts(target)) Call(b, message, value == null ? new object[0] : new[] { value });
            inFrame = outer;
        }

        /// <summary>Runs frames of the game loop, 50 to a second of game time.</summary>
        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++) RunFrame();
        }

        static void RunFrame()
        {
            inFrame = true;
            try
            {
                frameCount++;
                down.Clear();
                up.Clear();
                foreach (string b in next) if (!held.Contains(b)) down.Add(b);
                foreach (string b in held) if (!next.Contains(b)) up.Add(b);
                held.Clear();
                held.UnionWith(next);
                // Every frame here lasts exactly 0.02 seconds of real time, scaled by timeScale
                // for game time; Unity's frames last as long as the device takes to render them.
                deltaTime = Step * Time.timeScale;
                time += deltaTime;
                realtime += Step;
                foreach (GameObject go in objects.ToArray()) SyncObject(go);
                RunStarts();
                fixedAccum += deltaTime;
                while (fixedAccum >= Step * 0.999f)
                {
                    fixedAccum -= Step;
                    inFixed = true;
                    Broadcast("FixedUpdate");
                    Physics2D.Simulate(Step);
                    inFixed = false;
                    RunStarts();
                }
                Broadcast("Update");
                RunInvokes();
                RunCoroutines();
                Broadcast("LateUpdate");
                Broadcast("OnGUI");
                foreach (Object source in LiveObjects(typeof(AudioSource))) ((AudioSource)source).Advance(Step);
                RunDestroys();
                if (pendingScene != null) LoadScene();
            }
            finally
            {
                inFrame = false;
                inFixed = false;
            }
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in objects.ToArray()) if (!go.destroyed) yield return go;
        }

        internal static List<Object> LiveObjects(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in objects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            }
            return found;
        }

        static List<MonoBehaviour> Scripts(GameObject go)
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (Component c in go.components) if (c is MonoBehaviour b && !b.destroyed) found.Add(b);
            return found;
        }

        static List<MonoBehaviour> AllScripts()
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (GameObject go in objects) if (!go.destroyed) found.AddRange(Scripts(go));
            return found;
        }

        internal static void Sync(GameObject go)
        {
            if (!inFrame || suspended > 0 || go.destroyed) return;
            SyncObject(go);
            foreach (Transform child in go.transform.children.ToArray()) Sync(child.gameObject);
        }

        static void SyncObject(GameObject go)
        {
            foreach (MonoBehaviour b in Scripts(go))
            {
                if (b.destroyed) continue;
                if (go.activeInHierarchy && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                bool live = b.isActiveAndEnabled;
                if (live && !b.live)
                {
                    b.live = true;
                    Call(b, "OnEnable");
                }
                else if (!live && b.live)
                {
                    b.live = false;
                    Call(b, "OnDisable");
                }
                if (!go.activeInHierarchy) b.StopAllCoroutines();
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour b in AllScripts())
            {
                if (!b.live || b.started || b.destroyed) continue;
                b.started = true;
                Call(b, "Start");
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in AllScripts()) if (b.live && b.started && !b.destroyed) Call(b, message);
        }

        internal static void SendPhysics(Component receiver, string message, object value)
        {
            foreach (MonoBehaviour b in Scripts(receiver.gameObject)) if (!b.destroyed && b.gameObject.activeInHierarchy) Call(b, message, value);
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + "." + name + "/" + args;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (int pass = 0; pass < 2 && found == null; pass++)
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length == (pass == 0 ? args : 0)) found = m;
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        internal static void Call(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                object result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
                if (result is IEnumerator routine) StartCoroutine(b, routine, null);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, methodName = methodName };
            c.stack.Push(routine);
            owner.coroutines.Add(c);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    c.Stop();
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.Stop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingOn = yielded as Coroutine;
                c.realtime = yielded is WaitForSecondsRealtime;
                c.resumeTime = yielded is WaitForSeconds w ? time + w.seconds : yielded is WaitForSecondsRealtime r ? realtime + r.seconds : -1;
                c.resumeFrame = frameCount;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            if (c.waitingOn != null) return c.waitingOn.done;
            if (c.resumeTime >= 0) return (c.realtime ? realtime : time) >= c.resumeTime - 1e-5f;
            return frameCount > c.resumeFrame;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.owner.destroyed) coroutines.Remove(c);
                else if (c.owner.gameObject.activeInHierarchy && Ready(c)) Advance(c);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float delay)
        {
            invokes.Add(new KeyValuePair<MonoBehaviour, string>(owner, methodName));
            invokeTimes.Add(time + delay);
        }

        static void RunInvokes()
        {
            for (int i = 0; i < invokes.Count; i++)
            {
                if (invokeTimes[i] > time + 1e-5f) continue;
                KeyValuePair<MonoBehaviour, string> due = invokes[i];
                invokes.RemoveAt(i);
                invokeTimes.RemoveAt(i);
                i--;
                if (!due.Key.destroyed) Call(due.Key, due.Value);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, time + delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> d in destroys.ToArray())
            {
                if (d.Value > time + 1e-5f) continue;
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b) Retire(b);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree) foreach (MonoBehaviour b in Scripts(g)) Retire(b);
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component part in g.components) part.destroyed = true;
                objects.Remove(g);
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        static void Retire(MonoBehaviour b)
        {
            if (b.live)
            {
                b.live = false;
                Call(b, "OnDisable");
            }
            b.StopAllCoroutines();
            if (b.awoken) Call(b, "OnDestroy");
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, tree);
        }

        internal static void RequestScene(string name)
        {
            if (Array.IndexOf(scenes, name) < 0)
            {
                // Unity only logs an error for a scene that is not in the build; this stub also
                // records it in Host.Errors, as if a script had thrown.
                Report(new InvalidOperationException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"));
                return;
            }
            pendingScene = name;
        }

        static void LoadScene()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.kept && !go.asset) DestroyNow(go);
            }
            // Only the old scene's unkept root objects are destroyed and the name changes; unlike
            // Unity, no objects of the new scene are created.
            activeScene = new Scene(pendingScene, Array.IndexOf(scenes, pendingScene));
            pendingScene = null;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get { return Host.inFixed ? Host.Step : Host.deltaTime; } }
        /// <summary>
        /// Unity smooths this value over several frames; the stub returns deltaTime unchanged.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        /// <summary>
        /// A fixed 0.02, since the stub's frames have a fixed real length; Unity measures the real
        /// time between frames.
        /// </summary>
        public static float unscaledDeltaTime { get { return Host.Step; } }
    }

    public static class Input
    {
        public static bool anyKeyDown { get { return Host.down.Count > 0; } }
        /// <summary>
        /// Returns the last value given to Host.SetAxis with no smoothing, and 0 for an unknown
        /// name; Unity throws an ArgumentException for an axis that is not set up in the Input
        /// Manager.
        /// </summary>
        public static float GetAxis(string axisName) { return Host.axes.TryGetValue(axisName, out float v) ? v : 0; }
        /// <summary>
        /// Unity's raw value skips the smoothing of GetAxis; here the two are always equal.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        /// <summary>
        /// Any name is accepted here; Unity throws for a button that is not defined.
        /// </summary>
        public static bool GetButton(string buttonName) { return Host.held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return Host.down.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return Host.up.Contains(buttonName); }
        public static bool GetKey(string name) { return Host.held.Contains(name); }
    }

    public static class Application
    {
        public static string dataPath = Directory.GetCurrentDirectory();
        public static event Action quitting;
        /// <summary>
        /// Only raises quitting; the process goes on running, as in Unity's editor, while a Unity
        /// player would exit.
        /// </summary>
        public static void Quit() { if (quitting != null) quitting(); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1920 by 1080; Unity reports the real window or screen size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    /// <summary>Kept, as Unity keeps them, between runs: in PlayerPrefs.txt in Application.dataPath.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values;
        static string FilePath { get { return Path.Combine(Application.dataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, string>();
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                }
            }
            return values;
        }

        public static string GetString(string key) { return Values().TryGetValue(key, out string v) ? v : ""; }

        public static void SetString(string key, string value)
        {
            // The file is rewritten on every set; Unity writes its prefs to disk only on
            // PlayerPrefs.Save or on quit.
            Values()[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in values) lines.Add(kv.Key + "\t" + kv.Value);
            Directory.CreateDirectory(Application.dataPath);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        /// <summary>
        /// Draws nothing; Unity shows the ray in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return Host.activeScene; }
        public static void LoadScene(string sceneName) { Host.RequestScene(sceneName); }
    }
}
