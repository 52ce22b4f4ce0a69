// Stand-in for the Unity engine's player loop (UnityEngine): Host is the host-facing part (not Unity
// API) that builds, steps and resets the world; it sends the messages (Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy) by name as Unity does, runs coroutines and
// Invoke, clones objects and loads scenes. Time, Screen, Input, Debug, Application, PlayerPrefs
// and SceneManager stand in for their Unity namesakes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();
        static int loading;
        static bool inFrame, inEndOfFrame;
        static string pendingScene;

        /// <summary>Exceptions thrown by messages and coroutines; Unity logs them and goes on.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        /// <summary>Raised by Reset so the other stand-ins can drop their static state.</summary>
        public static event Action resetting;

        // ---------------------------------------------------------------- host-facing calls

        /// <summary>A game object kept out of the scene: it gets no messages and is not found;
        /// Instantiate and the pools make live clones of it.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            loading++;
            try
            {
                var prefab = new GameObject(name, components);
                prefab.m_IsPrefab = true;
                return prefab;
            }
            finally
            {
                loading--;
            }
        }

        /// <summary>Builds objects as a scene file holds them: Awake and OnEnable run once the build
        /// is done and every reference is set.</summary>
        public static void Build(Action build)
        {
            loading++;
            try
            {
                build();
            }
            finally
            {
                loading--;
            }
            if (loading == 0)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (go.activeInHierarchy) AwakeEnable(go);
                }
            }
        }

        public static void Press(KeyCode key) => Input.keys.Add(key);
        public static void PressButton(string buttonName) => Input.buttons.Add(buttonName);

        /// <summary>Advances one frame of deltaTime real seconds (scaled by Time.timeScale).</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            LoadPendingScene();
            inFrame = true;
            Time.Advance(deltaTime);
            foreach (MonoBehaviour behaviour in Running())
            {
                if (behaviour.m_Started || !Runs(behaviour)) continue;
                behaviour.m_Started = true;
                Call(behaviour, "Start");
            }
            // There is no Time.maximumDeltaTime cap. A single 1 s frame runs 50 FixedUpdates at
            // the default 0.02 step, and Update sees a deltaTime of 1. Unity clamps such a frame's
            // delta, to a third of a second by default.
            Time.fixedAccumulator += Time.deltaTime;
            while (Time.fixedAccumulator >= Time.fixedDeltaTime - 1E-5)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Send("FixedUpdate");
                Time.inFixedStep = false;
            }
            Send("Update");
            foreach (var invoke in invokes.Where(i => i.due <= Time.timeAsDouble + 1E-4).ToArray())
            {
                invokes.Remove(invoke);
                if (!invoke.owner.m_Destroyed) Call(invoke.owner, invoke.method);
            }
            ResumeCoroutines();
            Send("LateUpdate");
            inEndOfFrame = true;
            ResumeCoroutines();
            inEndOfFrame = false;
            foreach (var entry in destroys.Where(d => d.due <= Time.timeAsDouble + 1E-4).ToArray())
            {
                destroys.Remove(entry);
                DestroyNow(entry.target);
            }
            Input.keys.Clear();
            Input.buttons.Clear();
            inFrame = false;
            LoadPendingScene();
        }

        /// <summary>Runs frames until the given real time has passed.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (float passed = 0; passed < seconds - 1E-4f; passed += deltaTime) Frame(deltaTime);
        }

        /// <summary>Empties the world and the engine's static state for the next test.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.m_Destroyed = true;
                foreach (Component component in go.m_Components) component.m_Destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            errors.Clear();
            loading = 0;
            inFrame = inEndOfFrame = false;
            pendingScene = null;
            Time.Reset();
            Input.keys.Clear();
            Input.buttons.Clear();
            Screen.SetResolution(1920, 1080, true);
            PlayerPrefs.DeleteAll();
            SceneManager.Reset();
            Application.Reset();
            Social.Reset();
            Advertisements.Advertisement.Reset();
            Purchasing.UnityPurchasing.Reset();
            Random.InitState(0);
            resetting?.Invoke();
        }

        // ---------------------------------------------------------------- life cycle

        internal static void Register(GameObject go) => objects.Add(go);

        internal static IEnumerable<GameObject> SceneObjects() => objects.ToArray();

        static MonoBehaviour[] Running() =>
            objects.Where(go => go.activeInHierarchy).SelectMany(go => go.m_Components.OfType<MonoBehaviour>()).ToArray();

        static bool Runs(MonoBehaviour behaviour) =>
            !behaviour.m_Destroyed && behaviour.m_Awoken && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        static void Send(string message)
        {
            foreach (MonoBehaviour behaviour in Running())
            {
                if (behaviour.m_Started && Runs(behaviour)) Call(behaviour, message);
            }
        }

        internal static void Added(MonoBehaviour behaviour)
        {
            if (loading == 0 && behaviour.gameObject.activeInHierarchy) AwakeEnable(behaviour);
        }

        static void AwakeEnable(GameObject go)
        {
            foreach (MonoBehaviour behaviour in go.m_Components.OfType<MonoBehaviour>().ToArray())
            {
                if (!go.activeInHierarchy) return;
                AwakeEnable(behaviour);
            }
        }

        static void AwakeEnable(MonoBehaviour behaviour)
        {
            if (behaviour.m_Destroyed) return;
            if (!behaviour.m_Awoken)
            {
                behaviour.m_Awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.m_EnableCalled && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.m_EnableCalled = true;
                Call(behaviour, "OnEnable");
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (loading > 0 || !go.activeInHierarchy) return;
            AwakeEnable(go);
            foreach (Transform child in go.transform.m_Children.ToArray()) ActivateTree(child.gameObject);
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (MonoBehaviour behaviour in go.m_Components.OfType<MonoBehaviour>().ToArray())
            {
                StopCoroutines(behaviour);
                if (!behaviour.m_EnableCalled) continue;
                behaviour.m_EnableCalled = false;
                Call(behaviour, "OnDisable");
            }
            foreach (Transform child in go.transform.m_Children.ToArray()) DeactivateTree(child.gameObject);
        }

        internal static void EnabledChanged(MonoBehaviour behaviour)
        {
            if (loading > 0 || !behaviour.gameObject.activeInHierarchy) return;
            if (behaviour.enabled)
            {
                AwakeEnable(behaviour);
            }
            else if (behaviour.m_EnableCalled)
            {
                behaviour.m_EnableCalled = false;
                Call(behaviour, "OnDisable");
            }
        }

        /// <summary>Calls a message on the most derived class that declares it, private or not.</summary>
        internal static object Call(MonoBehaviour behaviour, string name, params object[] args)
        {
            MethodInfo method = FindMessage(behaviour.GetType(), name, args.Length);
            if (method == null) return null;
            try
            {
                object result = method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator routine) StartCoroutine(behaviour, routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        static MethodInfo FindMessage(Type type, string name, int argCount)
        {
            if (messages.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo[] declared = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == name && !m.IsGenericMethod).ToArray();
                if (declared.Length == 0) continue;
                found = declared.FirstOrDefault(m => m.GetParameters().Length == argCount)
                        ?? declared.FirstOrDefault(m => m.GetParameters().Length == 0);
                break;
            }
            messages[(type, name, argCount)] = found;
            return found;
        }

        static void Report(Exception e)
        {
            errors.Add(e);
            Debug.LogException(e);
        }

        // ---------------------------------------------------------------- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                coroutine.done = true;
                Report(e);
                return;
            }
            object wait = coroutine.routine.Current;
            coroutine.waitingFor = wait;
            coroutine.yieldedFrame = Time.frameCount;
            coroutine.yieldedAtEnd = inEndOfFrame;
            if (wait is WaitForSeconds seconds) coroutine.resumeAt = Time.timeAsDouble + seconds.seconds;
            else if (wait is WaitForSecondsRealtime realtime) coroutine.resumeAt = Time.unscaledTimeAsDouble + realtime.seconds;
        }

        static void ResumeCoroutines()
        {
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.done) continue;
                if (coroutine.owner.m_Destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.done = true;
                    continue;
                }
                bool ready;
                switch (coroutine.waitingFor)
                {
                    case WaitForEndOfFrame _:
                        ready = inEndOfFrame && (coroutine.yieldedFrame < Time.frameCount || !coroutine.yieldedAtEnd);
                        break;
                    case WaitForSeconds _:
                        ready = !inEndOfFrame && coroutine.yieldedFrame < Time.frameCount && Time.timeAsDouble >= coroutine.resumeAt - 1E-4;
                        break;
                    case WaitForSecondsRealtime _:
                        ready = !inEndOfFrame && coroutine.yieldedFrame < Time.frameCount && Time.unscaledTimeAsDouble >= coroutine.resumeAt - 1E-4;
                        break;
                    // Any other yield, null or not, resumes on the next frame's pass. Unity
                    // instead waits for a yielded Coroutine or nested IEnumerator to finish, and
                    // resumes after the fixed step for WaitForFixedUpdate.
                    default:
                        ready = !inEndOfFrame && coroutine.yieldedFrame < Time.frameCount;
                        break;
                }
                if (ready) Step(coroutine);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => c.owner == owner)) coroutine.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay) =>
            invokes.Add((owner, method, Time.timeAsDouble + delay));

        // ---------------------------------------------------------------- destroy, clone, scenes

        internal static void Destroy(Object target, float delay)
        {
            if (target == null) return;
            destroys.Add((target, Time.timeAsDouble + delay));
        }

        static void DestroyNow(Object target)
        {
            if (target == null) return;
            switch (target)
            {
                case GameObject go:
                    DestroyObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component component:
                    DestroyComponent(component);
                    component.gameObject.m_Components.Remove(component);
                    break;
                default:
                    target.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                if (behaviour.m_EnableCalled)
                {
                    behaviour.m_EnableCalled = false;
                    Call(behaviour, "OnDisable");
                }
                StopCoroutines(behaviour);
                if (behaviour.m_Awoken) Call(behaviour, "OnDestroy");
            }
            component.m_Destroyed = true;
        }

        static void DestroyObject(GameObject go)
        {
            foreach (Transform child in go.transform.m_Children.ToArray()) DestroyObject(child.gameObject);
            foreach (Component component in go.m_Components.ToArray()) DestroyComponent(component);
            go.m_Destroyed = true;
            go.transform.m_Parent?.m_Children.Remove(go.transform);
            objects.Remove(go);
        }

        /// <summary>Instantiate: clones the object with its children and components, copying the
        /// serialized fields (public or [SerializeField]); references inside the clone point at the
        /// clone. The clone is placed at the given position, or where the original is.</summary>
        internal static Object Clone(Object original, Transform parent, Vector3? position = null, Quaternion? rotation = null)
        {
            if (original is ScriptableObject asset)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(asset.GetType(), true);
                CopyFields(asset, copy, null);
                // The copy keeps the asset's name, while Unity's Instantiate appends (Clone) to an
                // instantiated asset's name as it does for game objects.
                copy.name = asset.name;
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            loading++;
            try
            {
                clone = CloneTree(source, null, map);
                foreach (KeyValuePair<object, object> pair in map.ToArray())
                {
                    if (pair.Key is Component from) CopyFields(from, pair.Value, map);
                }
                clone.name = source.name + "(Clone)";
                clone.transform.position = position ?? source.transform.position;
                clone.transform.rotation = rotation ?? source.transform.rotation;
                // With a parent and no position, the clone keeps its world position. Unity's
                // Instantiate(original, parent) instead keeps the original's local position and
                // rotation under the new parent.
                if (parent != null) clone.transform.SetParent(parent, true);
            }
            finally
            {
                loading--;
            }
            ActivateTree(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = source.tag;
            go.layer = source.layer;
            go.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null)
            {
                go.transform.m_Parent = parent;
                parent.m_Children.Add(go.transform);
            }
            foreach (Component component in source.m_Components)
            {
                if (component is Transform) continue;
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                go.Attach(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.m_Children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo field in SerializedFields(from.GetType()))
            {
                if (TryCopy(field.GetValue(from), map, out object value)) field.SetValue(to, value);
            }
        }

        static FieldInfo[] SerializedFields(Type type)
        {
            if (serializedFields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                list.AddRange(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly
                                && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
            }
            return serializedFields[type] = list.ToArray();
        }

        /// <summary>Copies a value as Unity serializes it: objects by (remapped) reference, arrays,
        /// lists and [Serializable] classes of the game by value; anything else is not copied.</summary>
        static bool TryCopy(object value, Dictionary<object, object> map, out object copy)
        {
            copy = value;
            // A null string or a null field of a [Serializable] class stays null in the clone,
            // while Unity's serializer gives an empty string or a new instance there.
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object unityObject)
            {
                if (map != null && map.TryGetValue(unityObject, out object mapped)) copy = mapped;
                return true;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    if (TryCopy(array.GetValue(i), map, out object element)) result.SetValue(element, i);
                }
                copy = result;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var result = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    result.Add(TryCopy(item, map, out object element) ? element : null);
                }
                copy = result;
                return true;
            }
            if (type.Assembly == typeof(Host).Assembly && type.IsDefined(typeof(SerializableAttribute), false))
            {
                copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return true;
            }
            return false;
        }

        internal static void RequestScene(string name) => pendingScene = name;

        static void LoadPendingScene()
        {
            if (pendingScene == null) return;
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroy) DestroyObject(go);
            }
            Build(() => SceneManager.Loaded(name));
        }
    }

    public static class Time
    {
        static double now, unscaledNow;
        internal static double fixedAccumulator;
        internal static bool inFixedStep;
        static float delta, unscaledDelta;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : delta;
        public static float unscaledDeltaTime => unscaledDelta;
        /// <summary>
        /// Inside FixedUpdate this still gives the frame's time, while Unity returns Time.fixedTime
        /// there.
        /// </summary>
        public static float time => (float)now;
        public static float unscaledTime => (float)unscaledNow;
        public static int frameCount { get; private set; }
        internal static double timeAsDouble => now;
        internal static double unscaledTimeAsDouble => unscaledNow;

        internal static void Advance(float realDelta)
        {
            unscaledDelta = realDelta;
            delta = realDelta * timeScale;
            now += delta;
            unscaledNow += realDelta;
            frameCount++;
        }

        internal static void Reset()
        {
            now = unscaledNow = fixedAccumulator = 0;
            delta = unscaledDelta = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
            inFixedStep = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Starts at 1920 by 1080 whatever the display, and Host.Reset sets it back. Unity reports
        /// the actual window size.
        /// </summary>
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The size changes at once and fullscreen is ignored, while Unity applies
            // SetResolution only when the current frame finishes.
            Screen.width = width;
            Screen.height = height;
        }
    }

    /// <summary>
    /// Members are numbered from 0 in this order rather than with Unity's codes (Escape is 27
    /// there), so casting a KeyCode to or from int does not match Unity.
    /// </summary>
    public enum KeyCode
    {
        None,
        Escape,
        Alpha1,
        Alpha2,
        Alpha3,
        Alpha4,
        Alpha5,
        KeypadMinus,
        KeypadPlus
    }

    /// <summary>What the host pressed for the current frame (Host.Press, Host.PressButton).</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly HashSet<string> buttons = new HashSet<string>();

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// An unknown button name simply gives false, while Unity throws an ArgumentException for a
        /// button not set up in the input manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("  [log] " + message);
        public static void LogWarning(object message) => Console.WriteLine("  [warning] " + message);
        public static void LogError(object message) => Console.WriteLine("  [error] " + message);
        public static void LogException(Exception exception) => Console.WriteLine("  [exception] " + exception);
    }

    /// <summary>
    /// Members are numbered in their own order, not with Unity's RuntimePlatform values.
    /// </summary>
    public enum RuntimePlatform
    {
        LinuxPlayer,
        OSXPlayer,
        IPhonePlayer,
        Android
    }

    /// <summary>Quit and OpenURL are recorded for the host.</summary>
    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer whatever machine runs it, while Unity reports the platform actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool quitRequested { get; private set; }
        public static string openedURL { get; private set; }

        /// <summary>
        /// Quit only sets the flag and OpenURL only stores the URL, while Unity closes the player
        /// or opens the URL.
        /// </summary>
        public static void Quit() => quitRequested = true;
        public static void OpenURL(string url) => openedURL = url;

        internal static void Reset()
        {
            quitRequested = false;
            openedURL = null;
        }
    }

    /// <summary>In-memory player preferences.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Nothing is written to disk, so values last only until DeleteAll, which Host.Reset calls.
        /// Unity keeps PlayerPrefs between runs.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>LoadScene takes effect at the frame's edge: the old scene's objects (except those kept
    /// by DontDestroyOnLoad) are destroyed, then the host's builder registered on sceneLoaded builds
    /// the new one.</summary>
    public static class SceneManager
    {
        static string activeScene = "";

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { name = activeScene };

        /// <summary>
        /// Any name is accepted and the old scene is still torn down, while Unity logs an error and
        /// keeps the current scene for a name missing from the build settings.
        /// </summary>
        public static void LoadScene(string sceneName) => Host.RequestScene(sceneName);

        internal static void Loaded(string name)
        {
            activeScene = name;
            sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            activeScene = "";
            sceneLoaded = null;
        }
    }
}
