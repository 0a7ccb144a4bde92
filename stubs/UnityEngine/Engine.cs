// Stand-in for Unity's engine API (the engine's inside): scenes, object lifecycle and script messages,
// coroutines, Invoke, 2D triggers and the frame loop on a simulated clock. Driven by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each Frame call applies queued scene loads and unloads, sends Start to live behaviours that
    /// have not started, then runs Update, coroutines, Invoke calls, LateUpdate, trigger checks and
    /// end-of-frame work, and advances Now by the frame's scaled time. Objects created while a
    /// scene builder runs stay deferred until the builder returns; only then do their scripts get
    /// Awake and OnEnable. Script messages are found by reflection and cached per type, name and
    /// argument count. All state is static, so every caller shares one simulated world.
    /// </summary>
    internal sealed class SceneData
    {
        public readonly string Name;
        public readonly List<GameObject> Roots = new List<GameObject>();

        public SceneData(string name)
        {
            Name = name;
        }
    }

    internal static class Engine
    {
        internal sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public MethodInfo Method;
            public double Due;
            public long Order;
        }

        private sealed class SceneOp
        {
            public string Name;
            public bool Unload;
            public bool Single;
            public AsyncOperation Op;
        }

        private const double Eps = 1e-6;
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<SceneData> Loaded = new List<SceneData>();
        internal static readonly SceneData DontDestroy = new SceneData("DontDestroyOnLoad");
        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> Colliders = new List<Collider2D>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
        internal static readonly List<string> Screenshots = new List<string>();
        internal static readonly List<Exception> Exceptions = new List<Exception>();
        private static readonly List<SceneOp> Ops = new List<SceneOp>();
        private static readonly List<KeyValuePair<Object, double>> Destroys = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static HashSet<(Collider2D, Collider2D)> Touching = new HashSet<(Collider2D, Collider2D)>();
        private static SceneData Loading;
        private static List<GameObject> LoadingObjects;

        internal static long FrameCount;
        internal static double Now;
        internal static float DeltaTime = EngineHost.FrameTime;
        internal static float SmoothDeltaTime = EngineHost.FrameTime;
        internal static float TimeScale = 1f;
        internal static long NextOrder;

        internal static Vector3 PointerPosition;
        internal static bool Pressed;
        internal static bool WasPressed;
        internal static bool PressedDown;
        internal static bool PressedUp;

        // ---- the frame loop ----

        internal static void Frame()
        {
            FrameCount++;
            DeltaTime = EngineHost.FrameTime * TimeScale;
            SmoothDeltaTime += (DeltaTime - SmoothDeltaTime) * 0.2f;
            PressedDown = Pressed && !WasPressed;
            PressedUp = !Pressed && WasPressed;
            WasPressed = Pressed;

            ApplySceneOps();
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (mb.m_Live && !mb.m_Started)
                {
                    mb.m_Started = true;
                    // Call discards the method's return value, so a Start declared as IEnumerator
                    // does not run as a coroutine here, unlike Unity, which starts it as one.
                    Send(mb, "Start");
                }
            }
            RunUpdates("Update");
            RunCoroutines();
            RunInvokes();
            RunUpdates("LateUpdate");
            // Trigger messages come after LateUpdate here and only as enter and exit, unlike
            // Unity, which sends 2D physics callbacks during its fixed physics step, before
            // Update, and also sends OnTriggerStay2D each step while the colliders overlap.
            RunTriggers();
            EndOfFrame();
            Now += DeltaTime;
        }

        private static void RunUpdates(string message)
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (mb.m_Live && mb.m_Started)
                {
                    Send(mb, message);
                }
            }
        }

        private static void EndOfFrame()
        {
            foreach (string file in Screenshots)
            {
                // Every requested screenshot is written as a blank image at the current screen
                // size, unlike Unity, which saves what was rendered.
                Png.WriteBlank(file, Screen.width, Screen.height);
            }
            Screenshots.Clear();
            for (int round = 0; round < 100; round++)
            {
                List<Object> due = new List<Object>();
                for (int i = 0; i < Destroys.Count; i++)
                {
                    if (Now + Eps >= Destroys[i].Value)
                    {
                        due.Add(Destroys[i].Key);
                        Destroys.RemoveAt(i--);
                    }
                }
                if (due.Count == 0)
                {
                    break;
                }
                foreach (Object o in due)
                {
                    DestroyNow(o);
                }
            }
        }

        // ---- script messages ----

        // The most derived declaration (any visibility) on the class or a base class below MonoBehaviour,
        // taking args parameters, or none.
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (Methods.TryGetValue((type, name, args), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                MethodInfo none = null;
                foreach (MethodInfo m in t.GetMethods(AnyInstance))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int n = m.GetParameters().Length;
                    if (n == args)
                    {
                        found = m;
                        break;
                    }
                    if (n == 0)
                    {
                        none = m;
                    }
                }
                found = found ?? none;
            }
            Methods[(type, name, args)] = found;
            return found;
        }

        internal static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, 0);
            if (m != null)
            {
                Call(mb, m, null);
            }
        }

        internal static void Send(MonoBehaviour mb, string message, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, 1);
            if (m != null)
            {
                Call(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
        }

        // As Unity: an exception in a script is logged and the engine goes on.
        internal static void Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        // The object's scripts, as a snapshot (messages may add or remove components).
        internal static MonoBehaviour[] Scripts(GameObject go)
        {
            return go.m_Components.FindAll(c => c is MonoBehaviour).ConvertAll(c => (MonoBehaviour)c).ToArray();
        }

        // ---- lifecycle ----

        internal static void Created(GameObject go)
        {
            SceneData scene = Loading ?? ActiveScene();
            go.m_Scene = scene;
            scene.Roots.Add(go);
            if (Loading != null)
            {
                go.m_Deferred = true;
                LoadingObjects.Add(go);
            }
        }

        // Unity's active scene: the first loaded scene still loaded.
        private static SceneData ActiveScene()
        {
            if (Loaded.Count == 0)
            {
                Loaded.Add(new SceneData("Untitled"));
            }
            return Loaded[0];
        }

        internal static void FinishCreation(List<GameObject> made, GameObject root)
        {
            if (Loading != null)
            {
                return;
            }
            foreach (GameObject go in made)
            {
                go.m_Deferred = false;
            }
            Wake(root);
        }

        // Awake (once) and OnEnable, for a behaviour on an active, woken object.
        internal static void Activate(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            if (mb.m_Destroyed || go.m_Deferred || !go.activeInHierarchy)
            {
                return;
            }
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Send(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_Live && !mb.m_Destroyed && go.activeInHierarchy)
            {
                mb.m_Live = true;
                Send(mb, "OnEnable");
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (mb.m_Live)
            {
                mb.m_Live = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void Wake(GameObject go)
        {
            if (go.m_Deferred || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour mb in Scripts(go))
            {
                Activate(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        // The object went inactive: OnDisable, and its coroutines stop.
        internal static void Sleep(GameObject go)
        {
            foreach (MonoBehaviour mb in Scripts(go))
            {
                StopCoroutines(mb);
                Disable(mb);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    Sleep(child.gameObject);
                }
            }
        }

        internal static void ParentChanged(GameObject go)
        {
            foreach (GameObject g in Subtree(go))
            {
                if (!g.activeInHierarchy)
                {
                    continue;
                }
                foreach (MonoBehaviour mb in Scripts(g))
                {
                    if (mb.m_Awoken && !mb.m_Destroyed)
                    {
                        Send(mb, "OnTransformParentChanged");
                    }
                }
            }
        }

        internal static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            AddSubtree(go, list);
            return list;
        }

        private static void AddSubtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.m_Children)
            {
                AddSubtree(child.gameObject, list);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (!Object.IsNull(obj))
            {
                Destroys.Add(new KeyValuePair<Object, double>(obj, t > 0f ? Now + t : double.NegativeInfinity));
            }
        }

        // OnDisable then OnDestroy (children too); afterwards the objects compare equal to null.
        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> tree = Subtree(go);
                foreach (GameObject g in tree)
                {
                    foreach (MonoBehaviour mb in Scripts(g))
                    {
                        Disable(mb);
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (MonoBehaviour mb in Scripts(g))
                    {
                        if (mb.m_Awoken && !mb.m_Destroyed)
                        {
                            Send(mb, "OnDestroy");
                        }
                    }
                }
                foreach (GameObject g in tree)
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.m_Components)
                    {
                        Forget(c);
                    }
                }
                go.transform.Detach();
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name
                    + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.m_Awoken)
                    {
                        Send(mb, "OnDestroy");
                    }
                }
                comp.m_GameObject.m_Components.Remove(comp);
                Forget(comp);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void Forget(Component c)
        {
            c.m_Destroyed = true;
            c.Detached();
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                Invokes.RemoveAll(e => ReferenceEquals(e.Owner, mb));
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in Coroutines)
            {
                if (ReferenceEquals(co.m_Owner, mb))
                {
                    co.m_Done = true;
                }
            }
        }

        // ---- coroutines and Invoke ----

        // Runs the coroutine until it yields something to wait for, or ends.
        internal static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0)
                {
                    co.m_Done = true;
                    break;
                }
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_Done = true;
                    break;
                }
                if (co.m_Done)
                {
                    break;
                }
                if (!more)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = y;
                co.m_WaitFrame = FrameCount;
                co.m_WaitStart = Now;
                return;
            }
            // Routines waiting on this one go on at once.
            foreach (Coroutine waiter in Coroutines.ToArray())
            {
                if (!waiter.m_Done && waiter.m_Wait == co)
                {
                    waiter.m_Wait = null;
                    Step(waiter);
                }
            }
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.m_Wait)
            {
                case WaitForSeconds w:
                    return FrameCount > co.m_WaitFrame && Now + Eps >= co.m_WaitStart + w.m_Seconds;
                case Coroutine c:
                    return c.m_Done;
                case AsyncOperation op:
                    return op.isDone;
                case WWW www:
                    if (FrameCount <= co.m_WaitFrame)
                    {
                        return false;
                    }
                    www.WaitDone();
                    return true;
                default:
                    return FrameCount > co.m_WaitFrame;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in Coroutines.ToArray())
            {
                if (co.m_Done)
                {
                    continue;
                }
                if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy)
                {
                    co.m_Done = true;
                    continue;
                }
                if (Ready(co))
                {
                    Step(co);
                }
            }
            Coroutines.RemoveAll(c => c.m_Done);
        }

        private static void RunInvokes()
        {
            List<InvokeEntry> due = Invokes.FindAll(e => Now + Eps >= e.Due);
            due.Sort((a, b) => a.Due != b.Due ? a.Due.CompareTo(b.Due) : a.Order.CompareTo(b.Order));
            foreach (InvokeEntry e in due)
            {
                if (Invokes.Remove(e) && !e.Owner.m_Destroyed)
                {
                    Call(e.Owner, e.Method, null);
                }
            }
        }

        // ---- 2D triggers ----

        private static void RunTriggers()
        {
            // Every pair of enabled colliders on active objects that Overlaps reports is counted,
            // with no Rigidbody2D check here, unlike Unity, which sends 2D trigger messages only
            // when at least one of the two colliders has a Rigidbody2D.
            List<Collider2D> live = Colliders.FindAll(c => !c.m_Destroyed && c.m_Enabled && c.gameObject.activeInHierarchy);
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    if (live[i].Overlaps(live[j]))
                    {
                        now.Add(live[i].GetInstanceID() < live[j].GetInstanceID() ? (live[i], live[j]) : (live[j], live[i]));
                    }
                }
            }
            HashSet<(Collider2D, Collider2D)> before = Touching;
            Touching = now;
            foreach ((Collider2D a, Collider2D b) in before)
            {
                if (!now.Contains((a, b)))
                {
                    SendTrigger(a, b, "OnTriggerExit2D");
                    SendTrigger(b, a, "OnTriggerExit2D");
                }
            }
            foreach ((Collider2D a, Collider2D b) in now)
            {
                if (!before.Contains((a, b)))
                {
                    SendTrigger(a, b, "OnTriggerEnter2D");
                    SendTrigger(b, a, "OnTriggerEnter2D");
                }
            }
        }

        private static void SendTrigger(Collider2D self, Collider2D other, string message)
        {
            GameObject go = self.m_GameObject;
            if (go.m_Destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour mb in Scripts(go))
            {
                if (mb.m_Awoken && !mb.m_Destroyed)
                {
                    Send(mb, message, other);
                }
            }
        }

        // ---- scenes ----

        internal static void Register(string name, Action build) { Builders[name] = build; }

        internal static AsyncOperation QueueLoad(string name, bool single)
        {
            if (!Builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"
                    + " or the AssetBundle has not been loaded.");
                return null;
            }
            SceneOp op = new SceneOp { Name = name, Single = single, Op = new AsyncOperation() };
            Ops.Add(op);
            return op.Op;
        }

        internal static AsyncOperation QueueUnload(string name)
        {
            if (!Loaded.Exists(s => s.Name == name) && !Ops.Exists(o => o.Name == name && !o.Unload))
            {
                Debug.LogError("Scene to unload is invalid: " + name);
                return null;
            }
            SceneOp op = new SceneOp { Name = name, Unload = true, Op = new AsyncOperation() };
            Ops.Add(op);
            return op.Op;
        }

        private static void ApplySceneOps()
        {
            SceneOp[] ops = Ops.ToArray();
            Ops.Clear();
            foreach (SceneOp op in ops)
            {
                if (op.Unload)
                {
                    SceneData s = Loaded.Find(x => x.Name == op.Name);
                    if (s == null)
                    {
                        Debug.LogError("Scene to unload is invalid: " + op.Name);
                    }
                    else
                    {
                        DestroyScene(s);
                    }
                }
                else
                {
                    if (op.Single)
                    {
                        foreach (SceneData s in Loaded.ToArray())
                        {
                            DestroyScene(s);
                        }
                    }
                    LoadNow(op.Name);
                }
                op.Op.Finish();
            }
        }

        private static void DestroyScene(SceneData s)
        {
            foreach (GameObject root in s.Roots.ToArray())
            {
                DestroyNow(root);
            }
            Loaded.Remove(s);
        }

        // Runs the builder with its scene as the loading scene, then wakes what it made, in creation order.
        private static void LoadNow(string name)
        {
            SceneData scene = new SceneData(name);
            Loaded.Add(scene);
            SceneData outerScene = Loading;
            List<GameObject> outerObjects = LoadingObjects;
            List<GameObject> made = new List<GameObject>();
            Loading = scene;
            LoadingObjects = made;
            try
            {
                Builders[name]();
            }
            finally
            {
                Loading = outerScene;
                LoadingObjects = outerObjects;
                foreach (GameObject go in made)
                {
                    go.m_Deferred = false;
                }
            }
            foreach (GameObject go in made)
            {
                if (go.activeInHierarchy)
                {
                    foreach (MonoBehaviour mb in Scripts(go))
                    {
                        Activate(mb);
                    }
                }
            }
        }

        internal static SceneData RootScene(GameObject go) { return go.transform.Root().gameObject.m_Scene; }

        internal static string SceneOf(GameObject go)
        {
            return Object.IsNull(go) ? null : RootScene(go)?.Name;
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (Object.IsNull(go))
            {
                return;
            }
            if (go.transform.m_Parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            if (go.m_Scene != DontDestroy)
            {
                go.m_Scene?.Roots.Remove(go);
                go.m_Scene = DontDestroy;
                DontDestroy.Roots.Add(go);
            }
        }

        internal static List<GameObject> LiveRoots()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (SceneData s in Loaded)
            {
                list.AddRange(s.Roots);
            }
            list.AddRange(DontDestroy.Roots);
            return list;
        }

        // Objects of the type on active objects of the loaded scenes, in hierarchy order.
        internal static List<Object> FindAll(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject root in LiveRoots())
            {
                foreach (GameObject go in Subtree(root))
                {
                    if (!go.activeInHierarchy)
                    {
                        continue;
                    }
                    if (type.IsInstanceOfType(go))
                    {
                        found.Add(go);
                    }
                    foreach (Component c in go.m_Components)
                    {
                        if (type.IsInstanceOfType(c))
                        {
                            found.Add(c);
                        }
                    }
                }
            }
            return found;
        }

        internal static void SendPause(bool paused)
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (mb.m_Live)
                {
                    Send(mb, "OnApplicationPause", paused);
                }
            }
        }
    }
}
