// Stand-in for Unity's player loop: lifecycle messages by reflection, coroutines, deferred destruction, one simulated frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        internal static readonly List<Task> pendingTasks = new List<Task>();
        static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();

        internal static GameObject constructingFor;   // GameObject whose component is being constructed
        internal static SceneData building;           // scene (or asset container) whose builder is running

        internal static SceneData NewObjectScene() => building ?? SceneManager.ActiveOrDefault();

        // Objects of a scene being built (and prefab prototypes) get no messages until the build ends.
        static bool Deferred(GameObject g) => g.sceneData == null || g.sceneData.isAsset || g.sceneData == building;

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
                if (m != null) break;
            }
            return methods[key] = m;
        }

        internal static object Send(MonoBehaviour mb, string name, params object[] args)
        {
            var m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(mb, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        static int Order(Type t)
        {
            if (!orders.TryGetValue(t, out int o))
                orders[t] = o = (t.GetCustomAttributes(typeof(DefaultExecutionOrder), true).FirstOrDefault() as DefaultExecutionOrder)?.order ?? 0;
            return o;
        }

        // ---- activation ----

        internal static void Activate(GameObject g) { if (!Deferred(g)) Refresh(new[] { g }); }

        // Brings every MonoBehaviour under the roots in line with its active/enabled state: Awake + OnEnable, or OnDisable.
        internal static void Refresh(IEnumerable<GameObject> roots)
        {
            var wake = new List<MonoBehaviour>();
            var sleep = new List<MonoBehaviour>();
            foreach (var g in roots.SelectMany(r => r.Subtree()).ToList())
            {
                bool act = g.activeInHierarchy;
                foreach (var mb in g.components.OfType<MonoBehaviour>())
                {
                    if (act && (!mb.awoken || (mb.enabledFlag && !mb.isLive))) wake.Add(mb);
                    else if (!act) sleep.Add(mb);
                }
            }
            foreach (var mb in sleep)
            {
                if (mb.isLive && !mb.go.activeInHierarchy) Disable(mb);
                if (!mb.go.activeInHierarchy) StopAllCoroutines(mb);
            }
            foreach (var mb in wake.OrderBy(m => Order(m.GetType()))) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.go.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.destroyed || mb.isLive || !mb.enabledFlag || !mb.go.activeInHierarchy) return;
            mb.isLive = true;
            live.Add(mb);
            if (!mb.started && !startQueue.Contains(mb)) startQueue.Add(mb);
            Send(mb, "OnEnable");
        }

        static void Disable(MonoBehaviour mb)
        {
            mb.isLive = false;
            live.Remove(mb);
            Send(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || mb.destroyed || mb.go == null || Deferred(mb.go) || !mb.go.components.Contains(mb)) return;
            if (mb.enabledFlag) Wake(mb);
            else if (mb.isLive) Disable(mb);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, method = method };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co) { co.done = true; coroutines.Remove(co); }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToList()) StopCoroutine(co);
        }

        // A finished coroutine resumes, in the same frame, the coroutines that yielded it.
        static void Finish(Coroutine co)
        {
            StopCoroutine(co);
            foreach (var w in coroutines.Where(c => c.wait == co && !c.done).ToList()) Step(w);
        }

        // Runs the coroutine until it yields something to wait for; nested IEnumerators run in place.
        static void Step(Coroutine co)
        {
            co.wait = null;
            co.endOfFrame = false;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); StopCoroutine(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.waitUntil = Time.timeNow + w.seconds;
                co.wait = y;
                co.endOfFrame = y is WaitForEndOfFrame;
                co.waitFrame = Time.frameCount;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.endOfFrame != endOfFrame) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { StopCoroutine(co); continue; }
                if (!endOfFrame)
                {
                    if (co.waitFrame >= Time.frameCount) continue;
                    if (co.wait is Coroutine c && !c.done) continue;
                    if (co.wait is AsyncOperation a && !a.isDone) continue;
                    if (co.wait is WaitForSeconds && Time.timeNow < co.waitUntil) continue;
                }
                Step(co);
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object o, double due) => pendingDestroy.Add(new KeyValuePair<Object, double>(o, due));

        static void ProcessDestroys()
        {
            var now = Time.timeNow;
            var ready = pendingDestroy.Where(p => p.Value <= now).ToList();
            pendingDestroy.RemoveAll(p => p.Value <= now);
            foreach (var p in ready) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject g) DestroyTree(g);
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c) DestroyComponent(c);
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.isLive) Disable(mb);
                StopAllCoroutines(mb);
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
            c.go?.components.Remove(c);
        }

        internal static void DestroyTree(GameObject g)
        {
            if (g.destroying || g.destroyed) return;
            var all = g.Subtree().ToList();
            foreach (var x in all) x.destroying = true;
            foreach (var mb in all.SelectMany(x => x.components.OfType<MonoBehaviour>()).ToList())
                if (mb.isLive) Disable(mb);
            foreach (var mb in all.SelectMany(x => x.components.OfType<MonoBehaviour>()).ToList())
            {
                StopAllCoroutines(mb);
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            foreach (var x in all)
            {
                foreach (var c in x.components) c.destroyed = true;
                x.destroyed = true;
            }
            g.transform.parentT?.children.Remove(g.transform);
            objects.RemoveAll(x => x.destroyed);
        }

        // ---- the frame ----

        static void RunStarts()
        {
            var batch = startQueue.OrderBy(m => Order(m.GetType())).ToList();
            startQueue.Clear();
            foreach (var mb in batch)
            {
                if (mb.destroyed || !mb.isLive || mb.started) continue;
                mb.started = true;
                if (Send(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
            }
        }

        static void CallAll(string message)
        {
            var list = live.Where(m => FindMethod(m.GetType(), message, 0) != null).OrderBy(m => Order(m.GetType())).ToList();
            foreach (var mb in list) if (mb.isLive && mb.started && !mb.destroyed) Send(mb, message);
        }

        internal static void Frame()
        {
            Time.Advance();
            foreach (var t in pendingTasks.ToList()) { try { t.Wait(TimeSpan.FromSeconds(60)); } catch (Exception) { } }
            pendingTasks.Clear();
            Input.BeginFrame();
            foreach (var a in nextFrame.ToList()) { nextFrame.Remove(a); a(); }
            SceneManager.ProcessPending();
            // Physics advances once per frame by deltaTime, and only Update and LateUpdate are
            // sent below. Unity's loop steps physics at a fixed timestep, zero or more times per
            // frame, and sends FixedUpdate with each step.
            Rigidbody.StepAll(Time.deltaTime);
            RunStarts();
            CallAll("Update");
            RunCoroutines(false);
            CallAll("LateUpdate");
            try { DG.Tweening.DOTween.Tick(Time.deltaTime); }
            catch (Exception e) { Debug.LogException(e); }
            ProcessDestroys();
            RunCoroutines(true);
            ProcessDestroys();
            Input.EndFrame();
        }

        internal static void ApplicationQuit()
        {
            // Only OnApplicationQuit is sent here. When Unity quits, it also sends OnDisable and
            // OnDestroy to the scene's objects afterwards.
            foreach (var mb in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.awoken).ToList())
                Send(mb, "OnApplicationQuit");
        }

        internal static void Reset()
        {
            foreach (var g in objects.Where(g => g.transform.parentT == null).ToList()) DestroyTree(g);
            objects.Clear();
            live.Clear();
            startQueue.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            nextFrame.Clear();
            pendingTasks.Clear();
            building = null;
        }
    }
}
