// Stand-in for the Unity engine: objects, game objects, components and their messages.
// Not Unity's code; written from the game's calls. Messages (Awake, OnEnable, Start, Update, ...)
// are found by name, private or public, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal static int NextId() => ++nextId;
        [NonSerialized] internal int id = NextId();
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }
        public override string ToString() => name + " (" + GetType().Name + ")";
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is null ? destroyed : ReferenceEquals(this, other);

        /// <summary>Unity's rule: a destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Cloner.Clone(original, position, rotation, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, null, null, parent);

        public static void Destroy(Object obj) { if (obj) Host.destroyQueue.Add(obj); }
        public static void DestroyImmediate(Object obj) { if (obj) obj.DestroyNow(); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keepOnLoad = true;
        }

        internal virtual void DestroyNow() { destroyed = true; }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in Host.liveObjects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) list.Add(g);
                foreach (var c in go.components) if (c is T t && !c.destroyed) list.Add(t);
            }
            return list.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true, isPrefab, keepOnLoad;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
        {
            foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.Attach(this);
            components.Add(transform);
            Host.Register(this);
        }

        /// <summary>
        /// A name containing '/' is compared against each object's whole name in this stub. Unity
        /// treats such a name as a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Host.liveObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            // Unlike Unity, this stub ignores RequireComponent attributes on the added type, so
            // required components are not added along with it.
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            if (Host.Live(this) && activeInHierarchy) Host.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool inactive, List<T> list)
        {
            if (!inactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.children.ToArray()) Collect(child.gameObject, inactive, list);
        }
        public T GetComponentInParent<T>()
        {
            // Unlike Unity, which skips inactive objects by default, this stub does not check
            // whether an object in the parent chain is active.
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag) return;
            bool before = activeInHierarchy;
            activeSelfFlag = value;
            if (Host.Live(this) && before != activeInHierarchy) Host.ActivationChanged(this, !before);
        }

        /// <summary>Calls the named message on every enabled MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // This stub skips disabled behaviours but still sends to an inactive object. It also
            // raises no error when nothing receives the message. Unity is the other way round on
            // the first two points: it calls disabled behaviours but sends nothing to inactive
            // objects. By default, Unity also reports an error when no receiver exists.
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) Host.Call(mb, methodName, value);
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            bool wasActive = activeInHierarchy && Host.Live(this);
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour mb && wasActive && mb.enabled && mb.awoken) Host.Call(mb, "OnDisable", null);
                if (c is MonoBehaviour mb2 && mb2.awoken) Host.Call(mb2, "OnDestroy", null);
                c.destroyed = true;
                c.OnDestroyed();
            }
            if (transform.parent != null) transform.parent.children.Remove(transform);
            destroyed = true;
            Host.liveObjects.Remove(this);
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject owner;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public override string name { get => owner.name; set => owner.name = value; }
        public bool CompareTag(string t) => owner.tag == t;

        internal void Attach(GameObject go) { owner = go; OnAttached(); }
        /// <summary>Stand-in hook: runs once the component is on its object.</summary>
        protected internal virtual void OnAttached() { }
        /// <summary>Stand-in hook: runs when the component or its object is destroyed.</summary>
        protected internal virtual void OnDestroyed() { }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();

        internal override void DestroyNow()
        {
            // Asking to destroy a Transform is silently ignored here. Unity also refuses the
            // request, but it logs an error when doing so.
            if (destroyed || this is Transform) return;
            if (this is MonoBehaviour mb && mb.awoken)
            {
                if (mb.enabled && owner.activeInHierarchy) Host.Call(mb, "OnDisable", null);
                Host.Call(mb, "OnDestroy", null);
            }
            destroyed = true;
            owner.components.Remove(this);
            OnDestroyed();
        }
    }

    public class Behaviour : Component
    {
        bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (value == enabledFlag) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb && mb.awoken && !destroyed && gameObject.activeInHierarchy && Host.Live(gameObject))
                    Host.Call(mb, value ? "OnEnable" : "OnDisable", null);
            }
        }
        public bool isActiveAndEnabled => enabledFlag && !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.PendingInvoke { target = this, method = methodName, due = Time.time + time });
        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Host.coroutines.Add(co);
            // The routine runs at once, up to its first yield, even when the object is inactive.
            // Unity refuses to start a coroutine on an inactive object and logs an error.
            Host.Resume(co);
            return co;
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] internal Vector3 localPos, localScl = Vector3.one;
        [NonSerialized] internal Quaternion localRot = Quaternion.identity;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            Vector3 pos = position, scl = lossyScale; Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
            }
            if (Host.Live(gameObject) && wasActive != gameObject.activeInHierarchy) Host.ActivationChanged(gameObject, !wasActive);
        }
        static float Div(float a, float b) => Math.Abs(b) < 1e-9f ? a : a / b;

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Matrix4x4 localToWorldMatrix => parentT == null ? LocalMatrix : parentT.localToWorldMatrix * LocalMatrix;
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;
        Matrix4x4 LocalMatrix => Matrix4x4.TRS(localPos, localRot, localScl);

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value.normalized; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.localToWorldMatrix.MultiplyPoint(localPos);
            set => localPos = parentT == null ? value : parentT.worldToLocalMatrix.MultiplyPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRot : (parentT.rotation * localRot).normalized;
            set => localRot = parentT == null ? value.normalized : (Quaternion.Inverse(parentT.rotation) * value.normalized).normalized;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScl;
                for (var t = parentT; t != null; t = t.parentT) s = Vector3.Scale(s, t.localScl);
                return s;
            }
        }

        public Vector3 right { get => rotation * Vector3.right; }
        public Vector3 up { get => rotation * Vector3.up; }
        public Vector3 forward { get => rotation * Vector3.forward; }

        public Vector3 InverseTransformVector(Vector3 v) => worldToLocalMatrix.MultiplyVector(v);
    }

    /// <summary>UI transform: the anchored position is the local position (anchors are not modelled).</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// This stub centres the rect on the local origin, as if the pivot were always at the
        /// middle. Unity places the rect from the RectTransform's pivot instead.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
    }

    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float waitUntil;
        internal bool done;
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    /// <summary>Copies a hierarchy with its components, remapping references that point inside it.</summary>
    static class Cloner
    {
        internal static T Clone<T>(T original, Vector3? pos, Quaternion? rot, Transform parent) where T : Object
        {
            if (original is GameObject go) return (T)(object)CloneHierarchy(go, pos, rot, parent);
            if (original is Component comp)
            {
                var copy = CloneHierarchy(comp.gameObject, pos, rot, parent);
                int index = comp.gameObject.components.IndexOf(comp);
                return (T)(object)copy.components[index];
            }
            var clone = (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            clone.id = Object.NextId(); clone.destroyed = false; clone.name = original.name + "(Clone)";
            return clone;
        }

        static GameObject CloneHierarchy(GameObject original, Vector3? pos, Quaternion? rot, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            Host.BeginBuild();
            GameObject root;
            try
            {
                root = Copy(original, null, map);
                root.name = original.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component src && !(src is Transform) || pair.Key is RectTransform)
                        CopyFields((Component)pair.Key, (Component)pair.Value, map);
                if (parent != null) root.transform.SetParent(parent, false);
                if (pos.HasValue) root.transform.position = pos.Value;
                if (rot.HasValue) root.transform.rotation = rot.Value;
            }
            finally { Host.EndBuild(); }
            return root;
        }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform) { tag = src.tag, layer = src.layer };
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPos = src.transform.localPos;
            go.transform.localRot = src.transform.localRot;
            go.transform.localScl = src.transform.localScl;
            if (parent != null) { go.transform.parentT = parent; parent.children.Add(go.transform); }
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.Attach(go);
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children) Copy(child.gameObject, go.transform, map);
            return go;
        }

        static bool EngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool serialized = EngineType(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (!serialized || !Serializable(f.FieldType)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return EngineType(t) || t.IsSerializable;
            return t.IsSerializable && !t.IsAbstract;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(Remap(e, map));
                    return nl;
            }
            Type t = v.GetType();
            if (t.IsValueType) return v;
            var copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
