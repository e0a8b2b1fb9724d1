// Stand-in for the Unity engine (UnityEngine): the player loop, driven by the host (Engine.Frame), and the live objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> pendingDestroys = new List<Object>();

        // One frame: Start (once), Update, LateUpdate, a GUI pass, then the destroys of this frame.
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;

            foreach (MonoBehaviour mb in Running())
            {
                if (mb.started) continue;
                mb.started = true;
                Call(mb, "Start");
            }
            foreach (MonoBehaviour mb in Running())
            {
                if (mb.started) Call(mb, "Update");
            }
            foreach (MonoBehaviour mb in Running())
            {
                if (mb.started) Call(mb, "LateUpdate");
            }

            GUI.BeginPass();
            foreach (MonoBehaviour mb in Running())
            {
                if (mb.started) Call(mb, "OnGUI");
            }
            GUI.EndPass();

            ProcessDestroys();
            Input.EndFrame();
        }

        // OnApplicationQuit on every live behaviour; then the player preferences are written, as the engine does.
        public static void Quit()
        {
            foreach (MonoBehaviour mb in AllBehaviours()) Call(mb, "OnApplicationQuit");
            PlayerPrefs.SaveIfUsed();
        }

        // Forgets every live object, registered resource and GUI/input state.
        public static void Reset()
        {
            objects.Clear();
            pendingDestroys.Clear();
            Resources.Clear();
            GUI.Clear();
            Input.Clear();
            PlayerPrefs.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
            Time.frameCount = 0;
        }

        static void Call(MonoBehaviour mb, string message)
        {
            if (!mb.destroyed) Messages.Call(mb, message);
        }

        // Enabled behaviours on active, live objects, in creation order.
        static List<MonoBehaviour> Running()
        {
            return AllBehaviours().Where(mb => mb.enabled && mb.awoken && mb.gameObject.activeFlag).ToList();
        }

        static List<MonoBehaviour> AllBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
                }
            }
            return list;
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed).ToArray(); }

        // Turns a live hierarchy into an asset: out of the scene, no more frames.
        internal static void MakeAsset(GameObject go)
        {
            objects.Remove(go);
            go.isAsset = true;
            foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
        }

        internal static void AwakeComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken || !c.gameObject.activeFlag) return;
            mb.awoken = true;
            Messages.Call(mb, "Awake");
            if (mb.enabled) Messages.Call(mb, "OnEnable");
        }

        // Awakes what was never awake, and sends OnEnable / OnDisable to the rest.
        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (go.isAsset) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                if (!mb.awoken) AwakeComponent(mb);
                else if (mb.enabled) Messages.Call(mb, active ? "OnEnable" : "OnDisable");
            }
        }

        // Active objects whose components (or themselves) are of the type.
        internal static IEnumerable<Object> FindLive(Type type)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeFlag) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        // By name, or by a path "a/b/c" from a root object.
        internal static GameObject FindGameObject(string name)
        {
            string trimmed = name.TrimStart('/');
            string[] parts = trimmed.Split('/');
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeFlag || go.name != parts[0]) continue;
                if (parts.Length == 1)
                {
                    if (!name.StartsWith("/") || go.transform.parent == null) return go;
                    continue;
                }
                if (name.StartsWith("/") && go.transform.parent != null) continue;
                Transform t = go.transform.Find(trimmed.Substring(parts[0].Length + 1));
                if (t != null && t.gameObject.activeFlag) return t.gameObject;
            }
            return null;
        }

        internal static void DestroyLater(Object obj)
        {
            if (!Object.IsNull(obj) && !pendingDestroys.Contains(obj)) pendingDestroys.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (pendingDestroys.Count > 0)
            {
                Object obj = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
                go.destroyed = true;
            }
            else if (obj is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.awoken)
            {
                if (mb.enabled && mb.gameObject.activeFlag) Messages.Call(mb, "OnDisable");
                Messages.Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static int frameCount;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1024 by 768 unless the host assigns them, where in Unity these report the size
        /// of the real screen or window in pixels.
        /// </summary>
        public static int width = 1024;
        public static int height = 768;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
        public static bool isEditor;
        public static bool isWebPlayer;
        /// <summary>
        /// Always true in this stub, where in Unity it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        /// <summary>
        /// Only logs the address here, where Unity opens it in a browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        /// <summary>
        /// Only logs the call here, where Unity's web player calls the named JavaScript function of
        /// its page with these arguments.
        /// </summary>
        public static void ExternalCall(string functionName, params object[] args)
        {
            Debug.Log("Application.ExternalCall: " + functionName + "(" + string.Join(", ", args.Select(a => "" + a)) + ")");
        }
        /// <summary>
        /// Only logs the script, where Unity's web player runs it in its page.
        /// </summary>
        public static void ExternalEval(string script) { Debug.Log("Application.ExternalEval: " + script); }
    }

    public static class Debug
    {
        // Cheats and debug screens show only in a debug build; the host may set it.
        public static bool isDebugBuild = false;

        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        // The exception and the game's part of its stack (the engine's reflection calls left out).
        public static void LogException(Exception exception)
        {
            string stack = string.Join("\n", (exception.StackTrace ?? "").Split('\n')
                .Where(l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_")));
            Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message + "\n" + stack.TrimEnd());
        }
    }
}
