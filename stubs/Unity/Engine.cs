// Stand-in for Unity's player loop and scene manager: game time advances a fixed step per frame,
// lifecycle messages, invokes, coroutines and tweens run in Unity's order, destroys and scene loads
// happen at the end of the frame. The host (the start or a test) drives it through UnityStandIn.Host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static bool composing;
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int activeScene = -1;
        internal static AsyncOperation pendingLoad;
        internal static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        internal static readonly List<(Task task, Action done)> inFlight = new List<(Task, Action)>();
        internal static readonly List<Action<float>> tweens = new List<Action<float>>();

        internal static IEnumerable<GameObject> AllObjects() =>
            roots.ToList().SelectMany(r => r.transform.SelfAndDescendants()).Select(t => t.gameObject).Where(g => !g.destroyed);

        static IEnumerable<GameObject> ActiveBranch(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToList())
                if (c.gameObject.active)
                    foreach (GameObject d in ActiveBranch(c.gameObject)) yield return d;
        }

        internal static void Activate(GameObject go)
        {
            if (composing) return;
            foreach (GameObject g in ActiveBranch(go).ToList())
                foreach (Component c in g.components.ToList())
                    if (g.activeInHierarchy) Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Send(mb, "OnEnable");
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (GameObject g in ActiveBranch(go).ToList())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                    if (mb.awoken && mb.enabled) { mb.StopAllCoroutines(); Send(mb, "OnDisable"); }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static void Send(MonoBehaviour mb, string message)
        {
            Type type = mb.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, message)] = m;
            }
            if (m == null) return;
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            pendingDestroy.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (Transform t in go.transform.SelfAndDescendants().ToList())
                {
                    foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>())
                        if (mb.awoken) Send(mb, "OnDestroy");
                    foreach (Component c in t.gameObject.components) c.destroyed = true;
                    t.gameObject.destroyed = true;
                }
                go.transform.SetParent(null);
                roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    mb.StopAllCoroutines();
                    if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                    Send(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static List<MonoBehaviour> Live() =>
            AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static void WaitForRequests()
        {
            while (inFlight.Count > 0)
            {
                var batch = inFlight.ToList();
                inFlight.Clear();
                foreach (var (task, done) in batch)
                {
                    try { task.Wait(); } catch (Exception) { }
                    done();
                }
            }
        }

        internal static void Frame()
        {
            WaitForRequests();
            // Time advances by the fixed deltaTime of 1/60 second each frame, and timeScale is not
            // used. Unity measures real frame time and scales both time and deltaTime by
            // timeScale.
            Time.time += Time.deltaTime;
            Time.frameCount++;

            foreach (MonoBehaviour mb in Live())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed) { mb.started = true; Send(mb, "Start"); }
            foreach (MonoBehaviour mb in Live())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Send(mb, "Update");

            foreach (MonoBehaviour mb in AllObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                foreach (var inv in mb.invokes.Where(i => i.at <= Time.time).ToList())
                {
                    if (mb.destroyed) break;
                    mb.invokes.Remove(inv);
                    CallByName(mb, inv.method);
                }

            RunCoroutines(false);
            foreach (Action<float> tween in tweens.ToList())
            {
                try { tween(Time.time); }
                catch (Exception e) { Debug.LogException(e); }
            }
            foreach (MonoBehaviour mb in Live())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Send(mb, "LateUpdate");
            RunCoroutines(true);

            Input.EndFrame();
            foreach (var d in pendingDestroy.Where(d => d.at <= Time.time).ToList())
            {
                pendingDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            if (pendingLoad != null) pendingLoad.Advance();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in Live())
                foreach (Coroutine co in mb.coroutines.ToList())
                {
                    if (co.done || (co.waitingOn is WaitForEndOfFrame) != endOfFrame) continue;
                    if (co.Ready()) co.Step();
                }
        }

        static void CallByName(MonoBehaviour mb, string method)
        {
            for (Type t = mb.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try { m.Invoke(mb, null); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                return;
            }
            Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called.");
        }

        internal static void LoadNow(int index)
        {
            if (!scenes.TryGetValue(index, out Action compose)) { Debug.LogError("Scene with build index " + index + " couldn't be loaded"); return; }
            foreach (GameObject go in roots.Where(r => !r.keep).ToList()) DestroyNow(go);
            activeScene = index;
            var before = new HashSet<GameObject>(roots);
            composing = true;
            try { compose(); }
            finally { composing = false; }
            foreach (GameObject go in roots.Where(r => !before.Contains(r)).ToList())
                if (go.activeInHierarchy) Activate(go);
        }

        internal static void Reset()
        {
            foreach (GameObject go in AllObjects().ToList())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            roots.Clear();
            pendingDestroy.Clear();
            inFlight.Clear();
            tweens.Clear();
            pendingLoad = null;
            activeScene = -1;
            Time.time = 0;
            Time.frameCount = 0;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 1f / 60f;
        /// <summary>
        /// Setting this has no effect anywhere in this stub. In Unity, 0 pauses scaled time and
        /// other values speed it up or slow it down.
        /// </summary>
        public static float timeScale = 1f;
        public static int frameCount { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingLoad = new AsyncOperation(sceneBuildIndex, true);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.pendingLoad = new AsyncOperation(sceneBuildIndex, false);
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}

namespace UnityEngine
{
    /// <summary>A scene load in progress: LoadScene completes at the end of this frame, LoadSceneAsync
    /// reports progress over a few frames up to 0.9, then loads and is done.</summary>
    public class AsyncOperation : YieldInstruction
    {
        readonly int scene;
        readonly bool immediate;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }

        internal AsyncOperation() { }
        internal AsyncOperation(int scene, bool immediate) { this.scene = scene; this.immediate = immediate; }

        /// <summary>
        /// Progress climbs 0.15 per frame to 0.9, reaching it after six frames, and the scene loads
        /// on the seventh. This stub has no allowSceneActivation, so nothing can hold the load at
        /// 0.9 the way Unity allows.
        /// </summary>
        internal virtual void Advance()
        {
            if (!immediate && progress < 0.9f) { progress = Math.Min(0.9f, progress + 0.15f); return; }
            Engine.pendingLoad = null;
            Engine.LoadNow(scene);
            progress = 1f;
            isDone = true;
        }
    }
}
