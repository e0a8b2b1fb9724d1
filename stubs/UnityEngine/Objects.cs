// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model. Each GameObject keeps a component list whose first entry is
    /// the Transform its constructor adds, and components reach their siblings through the owning
    /// GameObject. Engine messages such as OnEnable and SendMessage targets are found by reflection
    /// in Messages and invoked, with any exception logged.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public HideFlags hideFlags { get; set; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original) { return Cloner.Clone(original); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Cloner.Clone(original);
            Transform t = copy is GameObject g ? g.transform : copy is Component c ? c.transform : null;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        public static void Destroy(Object obj) { Engine.DestroyLater(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>
        /// The body is empty, so nothing is kept across scene loads here, whereas Unity keeps the
        /// target alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        // The array is of the asked type, so that "as Camera[]" works.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = Engine.FindLive(type).ToList();
            Object[] array = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(array);
            return array;
        }
        public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }
        public static Object FindObjectOfType(Type type) { return Engine.FindLive(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindLive(typeof(T)).Cast<T>().ToArray(); }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Unity calls Awake and OnEnable on a ScriptableObject made this way; this stub only
        /// constructs it and marks it as an asset.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.isAsset = true;
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeFlag = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool live)
        {
            this.name = name;
            AddComponentInternal(new Transform());
            if (live) Engine.Register(this); else isAsset = true;
        }

        public Transform transform { get { return (Transform)components[0]; } }

        // Old engine: each object's own flag; SetActiveRecursively sets a whole hierarchy.
        public bool active { get { return activeFlag; } set { SetActive(value); } }
        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            activeFlag = value;
            Engine.ActiveChanged(this, value);
        }
        public void SetActiveRecursively(bool state)
        {
            SetActive(state);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component[] GetComponents(Type type)
        {
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public Component GetComponentInChildren(Type type)
        {
            if (!activeFlag) return null;
            Component c = GetComponent(type);
            if (c != null) return c;
            foreach (Transform child in transform.children)
            {
                c = child.gameObject.GetComponentInChildren(type);
                if (c != null) return c;
            }
            return null;
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }
        void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeFlag) return;
            found.AddRange(GetComponents(type));
            foreach (Transform child in transform.children) child.gameObject.CollectInChildren(type, includeInactive, found);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren(typeof(T), false).Cast<T>().ToArray(); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            AddComponentInternal(c);
            if (!isAsset) Engine.AwakeComponent(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal void AddComponentInternal(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
        public static GameObject Find(string name) { return Engine.FindGameObject(name); }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner == null ? null : owner.transform; } }
        public override string name
        {
            get { return owner == null ? base.name : owner.name; }
            set { if (owner == null) base.name = value; else owner.name = value; }
        }

        public Renderer renderer { get { return owner.renderer; } }
        public Camera camera { get { return owner.camera; } }
        public Animation animation { get { return owner.animation; } }
        public Light light { get { return owner.light; } }
        public ParticleEmitter particleEmitter { get { return owner.particleEmitter; } }
        public ParticleSystem particleSystem { get { return owner.particleSystem; } }
        public Rigidbody rigidbody { get { return owner.rigidbody; } }

        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        [NonSerialized] bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (owner != null && owner.activeFlag && this is MonoBehaviour mb && mb.awoken)
                {
                    Messages.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
    }

    // Finds and calls the engine messages (Awake, Update, SendMessage targets...) by reflection.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
                    // A method of a derived class hides the base one with the same parameters.
                    if (list.Any(k => SameParameters(k, m))) continue;
                    list.Add(m);
                }
            }
            found = list.ToArray();
            cache[(type, name)] = found;
            return found;
        }

        static bool SameParameters(MethodInfo a, MethodInfo b)
        {
            return a.GetParameters().Select(p => p.ParameterType).SequenceEqual(b.GetParameters().Select(p => p.ParameterType));
        }

        // Calls the parameterless message if the component has it.
        public static bool Call(Component c, string name)
        {
            foreach (MethodInfo m in Find(c.GetType(), name))
            {
                if (m.GetParameters().Length == 0) { Invoke(m, c, null); return true; }
            }
            return false;
        }

        // Sends to every MonoBehaviour of an active object; true if one had the method.
        public static bool Send(GameObject go, string name, object value)
        {
            bool received = false;
            if (!go.activeFlag) return false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo[] methods = Find(c.GetType(), name);
                MethodInfo pick = methods.FirstOrDefault(m => m.GetParameters().Length == 1 && Accepts(m.GetParameters()[0].ParameterType, value))
                    ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
                if (pick == null) continue;
                received = true;
                Invoke(pick, c, pick.GetParameters().Length == 0 ? null : new[] { value });
            }
            return received;
        }

        static bool Accepts(Type t, object value)
        {
            return value == null ? !t.IsValueType : t.IsInstanceOfType(value);
        }

        // As in the engine, an exception in a message is logged and the caller goes on.
        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }
}
