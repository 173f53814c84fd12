// Stand-in for Unity's object model (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour): hierarchy, activation, lifecycle messages, coroutines, Invoke, Instantiate and
// deferred Destroy. It runs the game's scripts here, where Unity does not run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        /// <summary>
        /// Gives only the name, where Unity's ToString adds the type in brackets, as in "Player
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
        /// <summary>
        /// Marks the root of whatever hierarchy the target sits in. Unity acts only on root objects
        /// and only warns when given a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) go.transform.Root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (typeof(T) == typeof(GameObject)) return go as T;
                foreach (Component c in go.components)
                    if (c is T t && !c.destroyed) return t;
            }
            return null;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            GameObject copy = Cloner.Clone(source, parent);
            if (original is Component oc) return copy.components[source.components.IndexOf(oc)] as T;
            return copy as T;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keep;
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            transform.name = name;
            this.components.Add(transform);
            Engine.roots.Add(this);
            foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed);
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            // From here on, each component keeps its own copy of the name, so renaming the
            // GameObject later does not rename it. In Unity, a component's name is its
            // GameObject's name.
            c.name = name;
            components.Add(c);
            if (activeInHierarchy && !Engine.composing) Engine.Wake(c);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get => parentT; set => SetParent(value); }
        internal Transform Root => parentT == null ? this : parentT.Root;
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];

        public Vector3 position
        {
            // Only parent positions are added up. Unity also applies each parent's rotation and
            // scale, so world positions differ under a rotated or scaled parent.
            get => parentT == null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT == null ? value : value - parentT.position;
        }

        /// <summary>
        /// The local position is kept, so the world position moves, unlike Unity's SetParent, which
        /// keeps the world position by default. No OnEnable or OnDisable is sent when the new
        /// parent changes whether the object is active in the hierarchy, as Unity would send.
        /// </summary>
        public void SetParent(Transform p)
        {
            if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(gameObject);
            parentT = p;
            if (p != null) p.children.Add(this); else Engine.roots.Add(gameObject);
        }

        /// <summary>
        /// The angles are added to localEulerAngles. Unity composes a rotation in local space,
        /// which gives other angles when more than one axis turns.
        /// </summary>
        public void Rotate(float x, float y, float z) => localEulerAngles += new Vector3(x, y, z);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in children.ToList())
                foreach (Transform d in c.SelfAndDescendants()) yield return d;
        }

        public new T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (Transform t in SelfAndDescendants())
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.awoken)
                {
                    // Disabling stops the behaviour's coroutines here. In Unity, coroutines keep
                    // running when only the behaviour is disabled.
                    if (value) Engine.Send(mb, "OnEnable"); else { mb.StopAllCoroutines(); Engine.Send(mb, "OnDisable"); }
                }
            }
        }
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal List<(string method, float at)> invokes = new List<(string, float)>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            // A disabled behaviour on an active object cannot start a coroutine here, though Unity
            // lets it.
            if (!isActiveAndEnabled) { Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return co; }
            coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines) co.done = true;
            coroutines.Clear();
        }

        public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.time + time));
        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal bool Ready()
        {
            switch (waitingOn)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time >= w.until;
                // Real time is read from game time here, so it moves only as frames advance,
                // unlike Unity's, which follows the clock.
                case WaitForSecondsRealtime w: return Time.time >= w.until;
                case WaitForEndOfFrame _: return true;
                case Coroutine c: return c.done;
                case AsyncOperation a: return a.isDone;
                case CustomYieldInstruction c: return !c.keepWaiting;
                default: return true;
            }
        }

        internal void Step()
        {
            while (!done && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; break; }
                if (!moved) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                if (y is WaitForSeconds ws) ws.until = Time.time + ws.seconds;
                if (y is WaitForSecondsRealtime wr) wr.until = Time.time + wr.seconds;
                waitingOn = y;
                return;
            }
            done = true;
            owner.coroutines.Remove(this);
        }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds; internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal readonly float seconds; internal float until;
        public WaitForSecondsRealtime(float time) { seconds = time; }
        public override bool keepWaiting => Time.time < until;
    }
    public class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    /// <summary>Copies a hierarchy as Unity's Instantiate does: serialized state is copied, references
    /// that point inside the original point at the copy, runtime listeners are not copied.</summary>
    static class Cloner
    {
        public static GameObject Clone(GameObject source, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy(source, parent, map, source.name + "(Clone)");
            foreach (object o in map.Values.ToList())
                if (o is Component c) Remap(c, c.GetType(), map, typeof(Component));
            if (copy.activeInHierarchy) Engine.Activate(copy);
            return copy;
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<object, object> map, string name)
        {
            bool was = Engine.composing;
            Engine.composing = true;
            var go = new GameObject(name, source.transform.GetType()) { active = source.active };
            Engine.composing = was;
            go.transform.SetParent(parent);
            map[source] = go;
            map[source.transform] = go.transform;
            CopyFields(source.transform, go.transform, typeof(Transform));
            foreach (Component c in source.components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType());
                nc.gameObject = go;
                nc.name = go.name;
                CopyFields(c, nc, typeof(Component));
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, go.transform, map, child.name);
            return go;
        }

        /// <summary>
        /// Every instance field is copied, private and unserialized ones too. Unity's Instantiate
        /// copies only serialized fields and leaves the rest as the new instance sets them.
        /// </summary>
        static void CopyFields(object from, object to, Type stop)
        {
            for (Type t = from.GetType(); t != null && t != stop.BaseType; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name.Contains("k__BackingField") && f.Name.Contains("gameObject")) continue;
                    if (f.Name == "parentT" || f.Name == "children") continue;
                    if (f.FieldType == typeof(List<Coroutine>) || f.Name == "invokes" || f.Name == "awoken" || f.Name == "started") continue;
                    f.SetValue(to, f.GetValue(from));
                }
        }

        static void Remap(object target, Type type, Dictionary<object, object> map, Type stop)
        {
            for (Type t = type; t != null && t != stop; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "children" || f.Name == "parentT" || f.Name == "components") continue;
                    object v = f.GetValue(target);
                    object nv = Map(v, map, 0);
                    if (!ReferenceEquals(v, nv)) f.SetValue(target, nv);
                }
        }

        static object Map(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || depth > 8) return v;
            if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
            if (v is Events.UnityEventBase e) return Activator.CreateInstance(e.GetType());
            Type t = v.GetType();
            if (v is Array arr && !t.GetElementType().IsPrimitive)
            {
                var na = (Array)arr.Clone();
                for (int i = 0; i < na.Length; i++) na.SetValue(Map(na.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IList list && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object o in list) nl.Add(Map(o, map, depth + 1));
                return nl;
            }
            if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t != typeof(string))
            {
                object copy = Activator.CreateInstance(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, Map(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }
    }
}
