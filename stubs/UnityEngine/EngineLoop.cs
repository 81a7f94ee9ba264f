// Stand-in for the Unity engine's player loop: the live objects, scene loading, the frame loop
// (Awake, Start, Update, coroutines, deferred Destroy) and the blank placeholders that stand for
// scene and prefab content, which cannot be had here. The start (example/) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private const int MAXPLACEHOLDERDEPTH = 2;
        private const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<string> sceneNames = new List<string>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static double lastFrameAt;
        private static string pendingScene;
        private static bool sceneLoadedOnce;
        private static int placeholderDepth;
        private static List<Component> building;

        internal static string activeScene = string.Empty;
        internal static float time;
        internal static int frameCount;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>Exceptions thrown by the game's scripts, logged and passed over as the engine does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>The live scene objects, kept ones included.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed).ToArray(); } }

        /// <summary>Names what a scene holds: the action builds its objects when the scene loads.</summary>
        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name)) sceneNames.Add(name);
            scenes[name] = build;
        }

        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        /// <summary>The application loses or regains the focus.</summary>
        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.destroyed && b.awoken) Call(b, "OnApplicationFocus", focus);
            }
        }

        /// <summary>One frame with the real time since the last one.</summary>
        public static void Frame()
        {
            double now = clock.Elapsed.TotalSeconds;
            float delta = (float)Math.Min(now - lastFrameAt, 0.333);
            Frame(frameCount == 0 ? 0.02f : delta);
        }

        public static void Frame(float deltaTime)
        {
            lastFrameAt = clock.Elapsed.TotalSeconds;
            if (pendingScene != null) LoadPendingScene();
            frameCount++;
            Time.deltaTime = deltaTime;
            time += deltaTime;

            MonoBehaviour[] live = Behaviours();
            foreach (MonoBehaviour b in live)
            {
                if (b.destroyed || b.started || !b.awoken || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                Call(b, "Start");
            }
            // Only Update is sent each frame here. Unity also calls FixedUpdate and LateUpdate,
            // which this loop never sends.
            foreach (MonoBehaviour b in live)
            {
                if (b.destroyed || !b.started || !b.gameObject.activeInHierarchy) continue;
                Call(b, "Update");
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.startFrame != frameCount) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            keysDown.Clear();
            if (pendingScene != null) LoadPendingScene();
        }

        internal static void LoadScene(string name)
        {
            pendingScene = name;
        }

        private static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.kept) DestroyNow(go);
            }
            activeScene = name;
            Action build;
            if (scenes.TryGetValue(name, out build))
            {
                // As the engine does, every object of the scene is made and wired before any wakes.
                building = new List<Component>();
                build();
                List<Component> made = building;
                building = null;
                foreach (Component c in made) Wake(c);
            }
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            if (sceneLoadedOnce)
            {
                foreach (MonoBehaviour b in Behaviours())
                {
                    if (!b.destroyed && b.awoken) Call(b, "OnLevelWasLoaded", sceneNames.IndexOf(name));
                }
            }
            sceneLoadedOnce = true;
        }

        private static MonoBehaviour[] Behaviours()
        {
            return objects.Where(o => !o.destroyed).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
        }

        /// <summary>Calls one of the engine's messages (Awake, Start, Update, ...) if the script has it.</summary>
        public static void Call(MonoBehaviour b, string message, params object[] args)
        {
            for (Type t = b.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, ANY);
                if (m == null || m.GetParameters().Length != args.Length) continue;
                try
                {
                    m.Invoke(b, args);
                }
                catch (TargetInvocationException e)
                {
                    LogException(e.InnerException);
                }
                return;
            }
        }

        public static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        // ---- Awake and the placeholders of serialized fields ----

        internal static void Wake(Component c)
        {
            if (building != null)
            {
                building.Add(c);
                return;
            }
            if (c.destroyed) return;
            placeholderDepth++;
            try
            {
                FillFields(c);
            }
            finally
            {
                placeholderDepth--;
            }
            // Awake is the only wake-up message sent here. Unity follows it with OnEnable on an
            // active, enabled script, which this stub never calls.
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && c.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        internal static void AwakePending(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && !b.awoken && !b.destroyed && !go.asset)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) AwakePending(child.gameObject);
        }

        /// <summary>
        /// A serialized or public GameObject/Component field left null stands for scene content:
        /// it gets a blank placeholder inside two blank parents (board links, a script's own type, are left alone).
        /// </summary>
        private static void FillFields(Component c)
        {
            if (placeholderDepth > MAXPLACEHOLDERDEPTH) return;
            for (Type t = c.GetType(); t != null && t.Assembly == typeof(EngineLoop).Assembly && t.Namespace == null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(ANY))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    Type ft = f.FieldType;
                    if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) continue;
                    if (ft.IsAssignableFrom(c.GetType()) || ft.IsAbstract) continue;
                    if (f.GetValue(c) as Object) continue;
                    // Unity leaves an unassigned reference field equal to null. Here, unless
                    // nesting is too deep, it gets a blank object, so a null check on such a field
                    // sees a value.
                    Transform grandParent = Blank("(blank)", c.transform).transform;
                    GameObject holder = Blank(f.Name, Blank("(blank)", grandParent).transform);
                    if (ft == typeof(GameObject)) f.SetValue(c, holder);
                    else if (typeof(Transform).IsAssignableFrom(ft)) f.SetValue(c, holder.transform);
                    else f.SetValue(c, holder.AddComponent(ft));
                }
            }
        }

        internal static GameObject Blank(string name, Transform parent)
        {
            GameObject go = new GameObject(name, parent != null && parent.gameObject.asset);
            go.placeholder = true;
            go.transform.SetParent(parent, false);
            return go;
        }

        // ---- Prefabs and Instantiate ----

        /// <summary>A blank prefab named after the path, carrying the script of that name where the game has one.</summary>
        internal static GameObject Prefab(string path)
        {
            GameObject prefab;
            if (prefabs.TryGetValue(path, out prefab)) return prefab;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            prefab = new GameObject(name, true);
            prefab.placeholder = true;
            Type script = typeof(EngineLoop).Assembly.GetType(name);
            if (script != null && typeof(Component).IsAssignableFrom(script)) prefab.AddComponent(script);
            prefabs[path] = prefab;
            return prefab;
        }

        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> made = new List<Component>();
            GameObject copy = CloneTree(original, null, map, made);
            copy.name = original.name + "(Clone)";
            foreach (Component c in made) CopyFields(c, map);
            foreach (Component c in made) Wake(c);
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map, List<Component> made)
        {
            GameObject copy = new GameObject(original.name);
            copy.placeholder = original.placeholder;
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            Transform from = original.transform, to = copy.transform;
            map[from] = to;
            to.SetParent(parent, false);
            to.position = parent == null ? from.position : from.position - from.parent.position + parent.position;
            to.rotation = from.rotation;
            to.localScale = from.localScale;
            foreach (Component c in original.components.Skip(1))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType());
                cc.go = copy;
                copy.components.Add(cc);
                map[c] = cc;
                made.Add(cc);
            }
            foreach (Transform child in from.children) CloneTree(child.gameObject, to, map, made);
            return copy;
        }

        private static void CopyFields(Component copy, Dictionary<Object, Object> map)
        {
            Component original = map.First(p => p.Value == (Object)copy).Key as Component;
            for (Type t = copy.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(ANY))
                {
                    if (t.Namespace == null && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsInitOnly || f.Name == "awoken" || f.Name == "started") continue;
                    object v = f.GetValue(original);
                    Object o = v as Object;
                    Object mapped;
                    // Only Objects, strings, value types and nulls are copied for these fields. A
                    // list, array or other class value keeps whatever the new instance's own
                    // initializer made, whereas Unity's Instantiate copies serialized lists,
                    // arrays and serializable classes.
                    if (o != null && map.TryGetValue(o, out mapped)) f.SetValue(copy, mapped);
                    else if (v == null || f.FieldType.IsValueType || v is string || o != null) f.SetValue(copy, v);
                }
            }
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object obj)
        {
            if (obj != null) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = obj as Component;
                // A Transform is passed over silently, where Unity refuses with an error message.
                if (c is Transform) return;
                obj.destroyed = true;
                if (c != null) c.go.components.Remove(c);
                return;
            }
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            // No OnDisable or OnDestroy is sent to the scripts destroyed here, unlike Unity.
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            objects.Remove(go);
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine, startFrame = frameCount };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            if (co.done) return;
            if (!co.owner || !co.owner.gameObject.activeInHierarchy)
            {
                co.done = true;
                return;
            }
            if (co.waitingOn is WaitForSeconds && time < co.resumeAt) return;
            if (co.waitingOn is Coroutine && !((Coroutine)co.waitingOn).done) return;
            if (co.waitingOn is WWW && !((WWW)co.waitingOn).isDone) return;
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                LogException(e);
                return;
            }
            co.waitingOn = co.routine.Current;
            WaitForSeconds wait = co.waitingOn as WaitForSeconds;
            if (wait != null) co.resumeAt = time + wait.seconds;
        }
    }
}
