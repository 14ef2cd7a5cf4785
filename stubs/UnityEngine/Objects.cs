// Stand-in for UnityEngine (engine): Object (Unity null, Instantiate, Destroy, Find), GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        [NonSerialized] internal int m_InstanceId = System.Threading.Interlocked.Increment(ref s_NextId);
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] internal string m_Name;

        public string name
        {
            get { return this is Component c && c.m_GO != null ? c.m_GO.m_Name : m_Name ?? ""; }
            set { if (this is Component c && c.m_GO != null) c.m_GO.m_Name = value; else m_Name = value; }
        }

        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => m_InstanceId;

        internal virtual bool IsAlive => !m_Destroyed;
        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || !o.IsAlive;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive;
        public override int GetHashCode() => m_InstanceId;
        public override string ToString() => IsAlive ? $"{name} ({GetType().FullName})" : "null";

        internal Object ShallowCopy()
        {
            var o = (Object)MemberwiseClone();
            o.m_InstanceId = System.Threading.Interlocked.Increment(ref s_NextId);
            return o;
        }

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Instantiate(original, parent, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Instantiate(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false, position, rotation);

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineHost.s_PendingDestroy.Add((obj, Time.timeAsDouble + Math.Max(0f, t)));
        }

        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
        /// <summary>
        /// The flag is ignored, so assets are destroyed as readily as scene objects. Unity refuses
        /// to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => EngineHost.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GO;
            if (IsNull(go)) return;
            go.m_Transform.root.m_GO.m_KeepOnLoad = true;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => EnumerateSceneObjects(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => EnumerateSceneObjects(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => EnumerateSceneObjects(type).ToArray();

        static IEnumerable<Object> EnumerateSceneObjects(Type type)
        {
            foreach (var go in EngineHost.s_Objects.ToArray())
            {
                if (go.m_Destroyed || !go.InScene || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal RectTransform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_Template;
        internal bool m_KeepOnLoad;
        internal int m_PlaceholderDepth;
        string m_Tag = "Untagged";

        // Stand-in API: a placeholder answers GetComponent/Find/GetChild by adding what is asked for.
        public bool IsPlaceholder { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool template)
        {
            m_Name = name;
            m_Template = template;
            // Every object gets a RectTransform in this stub, where Unity gives a plain Transform
            // to objects outside UI.
            m_Transform = (RectTransform)EngineHost.CreateComponent(this, typeof(RectTransform));
            m_Components.Add(m_Transform);
            EngineHost.s_Objects.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => m_Transform;
        /// <summary>
        /// No range check here. Unity rejects layers outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf => m_ActiveSelf;
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        /// <summary>
        /// A tag that is not defined simply compares false in this stub. Unity reports an error for
        /// it.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GO.m_ActiveSelf) return false;
                return !m_Destroyed;
            }
        }

        internal bool InScene => !m_Destroyed && !m_Transform.root.m_GO.m_Template;
        internal bool IsLive => InScene && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            EngineHost.RefreshTree(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError($"AddComponent asking for invalid type '{componentType}'");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType)) return m_Transform;
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && FindComponent(req) == null) AddComponent(req);
            Component c;
            try
            {
                c = EngineHost.CreateComponent(this, componentType);
            }
            catch (TargetInvocationException e)
            {
                EngineHost.Report(e.InnerException ?? e);
                return null;
            }
            m_Components.Add(c);
            if (c is MonoBehaviour mb) EngineHost.s_Behaviours.Add(mb);
            Placeholders.Fill(c);
            if (c is MonoBehaviour m2) EngineHost.RefreshBehaviour(m2);
            return c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (var c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        bool CanAdd(Type t) => IsPlaceholder && !m_Destroyed && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface;

        public Component GetComponent(Type type)
        {
            var c = FindComponent(type);
            // On a placeholder a missing component is created and returned, unlike Unity, whose
            // GetComponent never adds one. TryGetComponent here does not add.
            if (c == null && CanAdd(type)) c = AddComponent(type);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(string type)
        {
            foreach (var c in m_Components)
                if (!c.m_Destroyed && c.GetType().Name == type) return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = (T)(object)FindComponent(typeof(T));
            return component != null;
        }

        public Component[] GetComponents(Type type) => m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();
        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed && c is T).Cast<T>().ToArray();

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        internal IEnumerable<GameObject> Subtree(bool includeInactive)
        {
            if (!includeInactive && !m_ActiveSelf) yield break;
            yield return this;
            foreach (var child in m_Transform.m_Children.ToArray())
                foreach (var g in child.m_GO.Subtree(includeInactive))
                    yield return g;
        }

        bool Visible(bool includeInactive) => includeInactive || activeInHierarchy;

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            if (Visible(includeInactive))
                foreach (var g in Subtree(includeInactive))
                {
                    var c = g.FindComponent(type);
                    if (c != null) return c;
                }
            return CanAdd(type) ? AddComponent(type) : null;
        }

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            if (!Visible(includeInactive)) return new T[0];
            return Subtree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            if (!Visible(includeInactive)) return new Component[0];
            return Subtree(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GO.activeInHierarchy) continue;
                var c = t.m_GO.FindComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.m_GO.activeInHierarchy) list.AddRange(t.m_GO.GetComponents<T>());
            return list.ToArray();
        }

        // ---- messages ----
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var mb in m_Components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.m_Destroyed) continue;
                var m = EngineHost.FindMethod(mb.GetType(), methodName, value);
                if (m == null) continue;
                received = true;
                EngineHost.Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored, so a broadcast that nobody receives logs nothing.
            // Unity logs an error under RequireReceiver.
            foreach (var g in Subtree(false).ToArray()) g.SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        // ---- static find ----
        static IEnumerable<GameObject> LiveObjects() => EngineHost.s_Objects.ToArray().Where(g => g.IsLive);

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (var g in LiveObjects())
            {
                if (g.m_Name != parts[parts.Length - 1]) continue;
                Transform t = g.m_Transform;
                int i = parts.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.m_Parent;
                    if (t == null || t.m_GO.m_Name != parts[i]) break;
                }
                if (i < 0 && (!rooted || t.m_Parent == null)) return g;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => LiveObjects().FirstOrDefault(g => g.m_Tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => LiveObjects().Where(g => g.m_Tag == tag).ToArray();

        /// <summary>
        /// Only an empty named object is made in this stub, with no mesh, renderer or collider as
        /// Unity adds.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString());
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GO;

        public Component()
        {
            var p = EngineHost.s_PendingComponent;
            if (p.go != null && p.type == GetType())
            {
                m_GO = p.go;
                EngineHost.s_PendingComponent = default;
            }
        }

        internal override bool IsAlive => !m_Destroyed && m_GO != null;

        public GameObject gameObject => m_GO;
        public Transform transform => m_GO?.m_Transform;
        public string tag { get => m_GO.tag; set => m_GO.tag = value; }
        public bool CompareTag(string tag) => m_GO.CompareTag(tag);

        public Component GetComponent(Type type) => m_GO.GetComponent(type);
        public T GetComponent<T>() => m_GO.GetComponent<T>();
        public Component GetComponent(string type) => m_GO.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_GO.TryGetComponent(out component);
        public T[] GetComponents<T>() => m_GO.GetComponents<T>();
        public Component[] GetComponents(Type type) => m_GO.GetComponents(type);
        public void GetComponents<T>(List<T> results) => m_GO.GetComponents(results);
        public Component GetComponentInChildren(Type t, bool includeInactive = false) => m_GO.GetComponentInChildren(t, includeInactive);
        public T GetComponentInChildren<T>() => m_GO.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_GO.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GO.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GO.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) => m_GO.GetComponentsInChildren(t, includeInactive);
        public Component GetComponentInParent(Type t) => m_GO.GetComponentInParent(t);
        public T GetComponentInParent<T>() => m_GO.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GO.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => m_GO.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => m_GO.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => m_GO.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GO.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            m_GO.BroadcastMessage(methodName, parameter, options);
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) EngineHost.RefreshBehaviour(mb);
            }
        }

        public bool isActiveAndEnabled => IsAlive && m_Enabled && m_GO.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_Started, m_EnabledState, m_DestroyCalled;

        public bool useGUILayout { get; set; } = true;

        public static void print(object message) => Debug.Log(message);

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineHost.FindMethod(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            var e = (IEnumerator)EngineHost.Invoke(this, m, m.GetParameters().Length == 0 ? null : new[] { value });
            return e == null ? null : Coroutines.Start(this, e, methodName);
        }

        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, c => c.m_Root == routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) routine.Finish(); }
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.m_MethodName == methodName);
        public void StopAllCoroutines() => Coroutines.Stop(this, c => true);

        // ---- Invoke ----
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.s_Invokes.Add(new EngineHost.InvokeEntry
            {
                owner = this, name = methodName, due = Time.timeAsDouble + Math.Max(0f, time), repeat = repeatRate,
            });
        }

        public void CancelInvoke() { foreach (var e in EngineHost.s_Invokes) if (e.owner == (object)this) e.cancelled = true; }

        public void CancelInvoke(string methodName)
        {
            foreach (var e in EngineHost.s_Invokes)
                if (e.owner == (object)this && e.name == methodName) e.cancelled = true;
        }

        public bool IsInvoking() => EngineHost.s_Invokes.Any(e => e.owner == (object)this && !e.cancelled);
        public bool IsInvoking(string methodName) => EngineHost.s_Invokes.Any(e => e.owner == (object)this && !e.cancelled && e.name == methodName);
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }
}
