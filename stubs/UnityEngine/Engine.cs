// Stand-in of the Unity player loop, which the host example and the tests drive: the scene
// registry and loading, the frame loop with Unity's message order (Awake, OnEnable, Start, Update,
// coroutines, LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationQuit), deferred Destroy,
// Instantiate's copy of a hierarchy, SendMessage, and the log of Debug.Log lines and plug-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<GameObject> suspended = new List<GameObject>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static readonly List<string> log = new List<string>();
        private static int suspend;

        /// <summary>Set by Application.Quit; the host ends when it sees it.</summary>
        public static bool QuitRequested;

        /// <summary>Exceptions thrown by scripts since the last Reset (Unity logs them and goes on).</summary>
        public static int Exceptions;

        /// <summary>The live objects, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        /// <summary>True while a web request or a scene load is in flight.</summary>
        public static bool Busy { get { return WWW.inFlight > 0 || pendingLoads.Count > 0; } }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Destroys every object, scene, input, log and clock: a fresh player, for the tests.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects)
            {
                DestroyNow(go);
            }
            objects.Clear();
            scenes.Clear();
            pendingLoads.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            log.Clear();
            Input.SetTouches();
            Input.SetKeys();
            GUI.labels.Clear();
            Application.logCallback = null;
            Application.platform = RuntimePlatform.LinuxPlayer;
            Time.Reset();
            QuitRequested = false;
            Exceptions = 0;
        }

        /// <summary>Loads a registered scene now: destroys what DontDestroyOnLoad doesn't keep, builds it, then awakes it.</summary>
        public static bool LoadScene(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return false;
            }
            foreach (GameObject go in Objects)
            {
                if (go.transform.parentValue == null && !go.dontDestroyOnLoad)
                {
                    DestroyNow(go);
                }
            }
            Application.loadedLevelName = name;
            Suspend();
            try
            {
                build();
            }
            finally
            {
                Resume();
            }
            FlushDestroyed();
            return true;
        }

        internal static void QueueLoad(AsyncOperation operation) { pendingLoads.Add(operation); }

        // ---- frames ----

        public static void Frame()
        {
            Time.Advance();
            foreach (AsyncOperation operation in pendingLoads.ToArray())
            {
                if (operation.allowSceneActivation)
                {
                    pendingLoads.Remove(operation);
                    LoadScene(operation.sceneName);
                    operation.isDone = true;
                }
            }
            List<MonoBehaviour> scripts = LiveScripts();
            foreach (MonoBehaviour script in scripts)
            {
                if (script.live && !script.started)
                {
                    script.started = true;
                    Call(script, "Start");
                }
            }
            Broadcast("Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                // Each step resumes the routine whatever it yielded, so a routine that yields
                // WaitForSeconds, a web request or another coroutine moves on after one frame
                // here; Unity holds the routine until that wait is over.
                Step(coroutine);
            }
            Broadcast("LateUpdate");
            GUI.labels.Clear();
            // OnGUI is called once per frame here. Unity calls it at least twice a frame, for the
            // layout and repaint events, and again for each input event.
            Broadcast("OnGUI");
            FlushDestroyed();
        }

        /// <summary>Destroys what Destroy was asked for: at the end of a frame, and after a scene's Awake (so those objects never Start).</summary>
        private static void FlushDestroyed()
        {
            foreach (Object obj in pendingDestroy.ToArray())
            {
                DestroyNow(obj);
            }
            pendingDestroy.Clear();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        /// <summary>Runs frames until nothing has been in flight for a second of frames, bounded.</summary>
        public static int Wait(int maxFrames = 6000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            int idle = 0, count = 0;
            while (idle < 60 && count < maxFrames && watch.ElapsedMilliseconds < 20000)
            {
                if (WWW.inFlight > 0)
                {
                    Thread.Sleep(2);
                }
                Frame();
                count++;
                idle = Busy ? 0 : idle + 1;
            }
            return count;
        }

        /// <summary>A tap at a screen point: the touch begins in one frame and ends in the next.</summary>
        public static void Tap(Vector2 position)
        {
            Input.SetTouches(new Touch(position, TouchPhase.Began));
            Frame();
            Input.SetTouches(new Touch(position, TouchPhase.Ended));
            Frame();
            Input.SetTouches();
        }

        /// <summary>
        /// One finger pressed at a point, moved to another over frames (held still when they are the
        /// same point: a long press), then lifted.
        /// </summary>
        public static void Drag(Vector2 from, Vector2 to, int frames)
        {
            Input.SetTouches(new Touch(from, TouchPhase.Began));
            Frame();
            for (int i = 1; i <= frames; i++)
            {
                Input.SetTouches(new Touch(Vector3.Lerp(from, to, (float)i / frames), from.x == to.x && from.y == to.y ? TouchPhase.Stationary : TouchPhase.Moved));
                Frame();
            }
            Input.SetTouches(new Touch(to, TouchPhase.Ended));
            Frame();
            Input.SetTouches();
        }

        /// <summary>Two fingers held at two points for frames, then lifted.</summary>
        public static void Fingers(Vector2 first, Vector2 second, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Stationary;
                Input.SetTouches(new Touch(first, phase), new Touch(second, phase));
                Frame();
            }
            Input.SetTouches(new Touch(first, TouchPhase.Ended), new Touch(second, TouchPhase.Ended));
            Frame();
            Input.SetTouches();
        }

        /// <summary>A key held for one frame.</summary>
        public static void Key(KeyCode key)
        {
            Input.SetKeys(key);
            Frame();
            Input.SetKeys();
        }

        /// <summary>Closes the player: OnApplicationQuit to every script, then every object is destroyed.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour script in LiveScripts())
            {
                Call(script, "OnApplicationQuit");
            }
            foreach (GameObject go in Objects)
            {
                DestroyNow(go);
            }
        }

        private static List<MonoBehaviour> LiveScripts()
        {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components)
                {
                    MonoBehaviour script = c as MonoBehaviour;
                    if (script != null && script.live)
                    {
                        scripts.Add(script);
                    }
                }
            }
            return scripts;
        }

        /// <summary>Calls a frame message on every script that is enabled and has started.</summary>
        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour script in LiveScripts())
            {
                if (script.live && script.started)
                {
                    Call(script, message);
                }
            }
        }

        // ---- lifecycle ----

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (suspend > 0)
            {
                suspended.Add(go);
            }
        }

        private static void Suspend() { suspend++; }

        private static void Resume()
        {
            if (--suspend > 0)
            {
                return;
            }
            GameObject[] made = suspended.ToArray();
            suspended.Clear();
            foreach (GameObject go in made)
            {
                Refresh(go);
            }
        }

        /// <summary>Brings the scripts of an object and its children in line with their activity: Awake, OnEnable, OnDisable.</summary>
        internal static void Refresh(GameObject go)
        {
            if (suspend > 0 || go.destroyed)
            {
                return;
            }
            bool active = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour script = c as MonoBehaviour;
                if (script == null || script.destroyed)
                {
                    continue;
                }
                if (active && !script.awoken)
                {
                    script.awoken = true;
                    Call(script, "Awake");
                }
                bool live = active && script.enabled && !script.destroyed;
                if (live != script.live)
                {
                    script.live = live;
                    Call(script, live ? "OnEnable" : "OnDisable");
                }
            }
            foreach (Transform child in go.transform)
            {
                Refresh(child.gameObject);
            }
        }

        internal static void Destroy(Object obj)
        {
            if ((object)obj != null && !obj.destroyed && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                if (c is Transform)
                {
                    // Asking to destroy a Transform does nothing here. Unity refuses it too, but
                    // logs an error saying so.
                    return;
                }
                Kill(c);
                c.gameObject.components.Remove(c);
                return;
            }
            foreach (Transform child in go.transform)
            {
                DestroyNow(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                Kill(c);
            }
            if (go.transform.parentValue != null)
            {
                go.transform.parentValue.children.Remove(go.transform);
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void Kill(Component c)
        {
            MonoBehaviour script = c as MonoBehaviour;
            if (script != null)
            {
                if (script.live)
                {
                    script.live = false;
                    Call(script, "OnDisable");
                }
                if (script.awoken)
                {
                    Call(script, "OnDestroy");
                }
            }
            c.destroyed = true;
        }

        // ---- coroutines and messages ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void Step(Coroutine coroutine)
        {
            if (!coroutines.Contains(coroutine))
            {
                return;
            }
            bool more = false;
            if (coroutine.owner != null && coroutine.owner.gameObject.activeInHierarchy)
            {
                try
                {
                    more = coroutine.routine.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
            if (!more)
            {
                coroutines.Remove(coroutine);
            }
        }

        /// <summary>Sends a message to the scripts of an object; false when none of them has the method.</summary>
        internal static bool SendMessage(GameObject go, string name, object value, bool hasValue)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour script = c as MonoBehaviour;
                if (script != null && !script.destroyed)
                {
                    received |= Call(script, name, value, hasValue);
                }
            }
            return received;
        }

        /// <summary>The host's click: the message, OnClick when none, as NGUI sends it; false when no script has it.</summary>
        public static bool Send(GameObject go, string message) { return SendMessage(go, message ?? "OnClick", null, false); }

        private static bool Call(MonoBehaviour script, string name, object value = null, bool hasValue = false)
        {
            MethodInfo method = FindMethod(script.GetType(), name, hasValue);
            if (method == null)
            {
                return false;
            }
            try
            {
                // A message such as Start that is declared to return IEnumerator is only invoked
                // here, and the routine it returns is dropped, so its body never runs. Unity
                // starts such a message as a coroutine.
                method.Invoke(script, method.GetParameters().Length == 0 ? null : new object[] { value });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            return true;
        }

        private static MethodInfo FindMethod(Type type, string name, bool hasValue)
        {
            string key = type.FullName + ":" + name + ":" + hasValue;
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo none = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name)
                    {
                        continue;
                    }
                    int count = m.GetParameters().Length;
                    if (count == 1 && hasValue)
                    {
                        found = m;
                    }
                    else if (count == 0)
                    {
                        none = m;
                    }
                }
                found = found ?? none;
            }
            methods[key] = found;
            return found;
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> copied = new List<Component>();
            Suspend();
            GameObject clone;
            try
            {
                clone = CloneTree(source, null, map, copied);
                clone.name = source.name + "(Clone)";
                foreach (Component c in copied)
                {
                    CopyFields(c, map[c], map);
                }
                clone.transform.localPosition = source.transform.position;
                clone.transform.localRotation = source.transform.rotation;
                clone.transform.localScale = source.transform.lossyScale;
            }
            finally
            {
                Resume();
            }
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> copied)
        {
            GameObject go = new GameObject(source.name);
            go.activeSelfValue = source.activeSelfValue;
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            copied.Add(source.transform);
            if (parent != null)
            {
                go.transform.parentValue = parent;
                parent.children.Add(go.transform);
            }
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                copied.Add(c);
            }
            foreach (Transform child in source.transform)
            {
                CloneTree(child.gameObject, go.transform, map, copied);
            }
            return go;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serialized(f.FieldType))
                    {
                        f.SetValue(target, CopyValue(f.GetValue(source), map));
                    }
                }
            }
        }

        /// <summary>The types Unity serializes: simple values, engine objects, [Serializable] classes, arrays and lists of them.</summary>
        private static bool Serialized(Type type)
        {
            // Arrays or lists of arrays or lists, and multidimensional arrays, pass this test by
            // recursion here. Unity serializes neither nested collections nor multidimensional
            // arrays, so Unity's Instantiate would not copy such fields.
            if (type.IsArray)
            {
                return Serialized(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                return type.GetGenericTypeDefinition() == typeof(List<>) && Serialized(type.GetGenericArguments()[0]);
            }
            // Any struct counts as serialized here, so every value-type field is copied. Unity
            // skips custom structs that lack [Serializable], and types such as decimal or
            // DateTime.
            if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            return type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && !(type.Namespace ?? string.Empty).StartsWith("System");
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            // A null field of a [Serializable] class, or a null array or list, stays null in the
            // clone here. Unity's serializer has no null for these, so its clone gets an empty
            // instance or an empty collection instead.
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            Object obj = value as Object;
            if (obj != null)
            {
                Object copy;
                return map.TryGetValue(obj, out copy) ? copy : obj;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            object instance = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, instance, map);
            return instance;
        }

        // ---- log ----

        /// <summary>Keeps a line for the host's log command: Debug.Log lines and the plug-in stand-ins' calls.</summary>
        public static void Record(string line)
        {
            lock (log)
            {
                log.Add(line);
            }
        }

        /// <summary>The lines kept since the last call.</summary>
        public static List<string> TakeLog()
        {
            lock (log)
            {
                List<string> lines = new List<string>(log);
                log.Clear();
                return lines;
            }
        }

        internal static void LogException(Exception e)
        {
            Exceptions++;
            Debug.Write(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);
        }
    }
}
