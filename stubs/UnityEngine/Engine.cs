// Stand-in control of the Unity engine (not a Unity type): runs frames, the MonoBehaviour lifecycle, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Unity also sends messages that are not listed here, such as FixedUpdate, OnGUI and
        /// OnApplicationPause, so scripts that define them never get those calls.
        /// </summary>
        internal enum Message
        {
            Awake,
            OnEnable,
            Start,
            Update,
            LateUpdate,
            OnDisable,
            OnDestroy,
            OnApplicationQuit,
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
        internal static int suspended;
        static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();
        static bool initialized;

        public static float Step { get; set; } = 1f / 30f;
        public static bool QuitRequested { get; set; }

        public static IEnumerable<GameObject> SceneObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject root in roots.ToList())
            {
                if (root.scene.loaded)
                {
                    list.AddRange(Subtree(root));
                }
            }
            return list;
        }

        internal static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject>();
            AddSubtree(go, list);
            return list;
        }

        static void AddSubtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform.children)
            {
                AddSubtree(child.gameObject, list);
            }
        }

        public static GameObject NewPrefab(string name, params Type[] components) => new GameObject(name, (SceneData)null, components);

        public static bool LoadFirstScene(string name)
        {
            if (!initialized)
            {
                initialized = true;
                RunInitializers();
            }
            if (!SceneManager.IsRegistered(name))
            {
                Debug.LogError("No scene named '" + name + "' is registered");
                return false;
            }
            SceneManager.Load(name, LoadSceneMode.Single);
            return true;
        }

        // Runs every static [RuntimeInitializeOnLoadMethod] method of the assemblies built against the stand-ins.
        static void RunInitializers()
        {
            try
            {
                Assembly.Load("Game");
            }
            catch (Exception)
            {
            }
            Assembly stubs = typeof(Engine).Assembly;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a != stubs && a.GetReferencedAssemblies().All(n => n.Name != stubs.GetName().Name))
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type t in types.Where(t => !t.ContainsGenericParameters))
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false) && m.GetParameters().Length == 0)
                        {
                            try
                            {
                                m.Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null);
                            }
                            catch (Exception e)
                            {
                                Debug.LogException(e);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike Unity's player loop, a frame here has no FixedUpdate, physics or rendering step,
        /// and game time moves by the fixed Step scaled by timeScale rather than by measured real
        /// time.
        /// </summary>
        public static void RunFrame()
        {
            List<MonoBehaviour> behaviours = SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.live && !mb.started)
                {
                    mb.started = true;
                    Send(mb, Message.Start);
                }
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.live && mb.started)
                {
                    Send(mb, Message.Update);
                }
            }
            Coroutine.ResumeAll();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.live && mb.started)
                {
                    Send(mb, Message.LateUpdate);
                }
            }
            foreach (Component c in SceneObjects().Where(g => g.Runs).SelectMany(g => g.components).ToList())
            {
                if (!c.destroyed && c.gameObject.Runs)
                {
                    try
                    {
                        c.EngineFrame();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            for (int i = 0; i < pendingDestroys.Count; i++)
            {
                if (pendingDestroys[i].time <= Time.time)
                {
                    Object obj = pendingDestroys[i].obj;
                    pendingDestroys.RemoveAt(i--);
                    DestroyNow(obj);
                }
            }
            SceneManager.LoadPending();
            Time.scaledClock += Step * Time.timeScale;
            Time.unscaledClock += Step;
            Time.frameCount++;
        }

        public static void Run(float seconds)
        {
            double end = Time.unscaledClock + seconds - Step / 2;
            while (Time.unscaledClock < end && !QuitRequested)
            {
                RunFrame();
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in roots.SelectMany(Subtree).ToList())
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            roots.Clear();
            pendingDestroys.Clear();
            Coroutine.running.Clear();
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            suspended = 0;
            QuitRequested = false;
        }

        // Brings a component's lifecycle in line with its object's state: Awake once, then OnEnable/OnDisable.
        internal static void Refresh(Component c)
        {
            if (suspended > 0 || c is not MonoBehaviour mb)
            {
                return;
            }
            if (!mb.destroyed && mb.gameObject.Runs)
            {
                if (!mb.awoken)
                {
                    mb.awoken = true;
                    Send(mb, Message.Awake);
                }
                if (mb.enabled && !mb.live && !mb.destroyed && mb.gameObject.Runs)
                {
                    mb.live = true;
                    Send(mb, Message.OnEnable);
                }
            }
            if (mb.live && (!mb.enabled || mb.destroyed || !mb.gameObject.Runs))
            {
                mb.live = false;
                if (mb.destroyed || !mb.gameObject.Runs)
                {
                    Coroutine.StopAll(mb, null);
                }
                Send(mb, Message.OnDisable);
            }
        }

        internal static void Refresh(GameObject go)
        {
            if (suspended > 0)
            {
                return;
            }
            foreach (GameObject g in Subtree(go))
            {
                foreach (Component c in g.components.ToList())
                {
                    Refresh(c);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (obj is Component component)
            {
                Dispose(new List<Component> { component });
                component.gameObject.components.Remove(component);
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> all = Subtree(go);
                Dispose(all.SelectMany(g => g.components).ToList());
                Transform parent = go.transform.parent;
                if (parent != null)
                {
                    parent.children.Remove(go.transform);
                }
                roots.Remove(go);
                all.ForEach(g => g.destroyed = true);
                return;
            }
            obj.destroyed = true;
        }

        // OnDisable for the live ones, then OnDestroy for the awoken ones; the objects read as null afterwards.
        static void Dispose(List<Component> components)
        {
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>())
            {
                Coroutine.StopAll(mb, null);
                if (mb.live)
                {
                    mb.live = false;
                    Send(mb, Message.OnDisable);
                }
            }
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>())
            {
                if (mb.awoken)
                {
                    Send(mb, Message.OnDestroy);
                }
            }
            components.ForEach(c => c.destroyed = true);
        }

        internal static void Send(MonoBehaviour mb, Message message)
        {
            MethodInfo method = Messages(mb.GetType())[(int)message];
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
                if (result is IEnumerator routine && message == Message.Start)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Message methods are found by name on the script's class and its bases, whatever their visibility.
        static MethodInfo[] Messages(Type type)
        {
            if (!messages.TryGetValue(type, out MethodInfo[] found))
            {
                found = new MethodInfo[Enum.GetValues<Message>().Length];
                foreach (Message m in Enum.GetValues<Message>())
                {
                    for (Type t = type; found[(int)m] == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        found[(int)m] = t.GetMethod(m.ToString(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    }
                }
                messages[type] = found;
            }
            return found;
        }
    }
}
