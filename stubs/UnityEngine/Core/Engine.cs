// The engine stand-in's player loop (no Unity counterpart is public): frames on a fixed clock, life-cycle messages,
// coroutines, Invoke, deferred Destroy and scene loading. The start (example/) and the tests drive it with Boot, Step and Run.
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
        /// <summary>Seconds of engine clock per frame.</summary>
        public const float FrameStep = 1f / 30f;

        internal static readonly List<SceneRecord> Scenes = new List<SceneRecord>();
        internal static SceneRecord DontDestroyScene = NewDontDestroyScene();
        private static SceneRecord activeScene;
        private static SceneRecord loadingScene;
        private static int assetCreation;
        private static int suspended;

        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<(Object target, float at)> destroyQueue = new List<(Object, float)>();
        private static readonly List<SceneOperation> sceneOperations = new List<SceneOperation>();
        private static EngineSynchronizationContext synchronizationContext;
        private static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        /// <summary>True once Application.Quit has been called.</summary>
        public static bool QuitRequested { get; private set; }

        internal static bool Suspended => suspended > 0;

        internal static SceneRecord ActiveSceneRecord
        {
            get
            {
                if (activeScene == null || activeScene.unloaded)
                    activeScene = Scenes.FirstOrDefault(s => s.IsLive);
                return activeScene;
            }
            set => activeScene = value;
        }

        internal static SceneRecord CreationScene
        {
            get
            {
                if (assetCreation > 0) return null;
                if (loadingScene != null) return loadingScene;
                if (ActiveSceneRecord == null)
                {
                    var untitled = new SceneRecord("Untitled") { loaded = true };
                    Scenes.Add(untitled);
                    activeScene = untitled;
                }
                return ActiveSceneRecord;
            }
        }

        /// <summary>Names of the loaded scenes, in load order.</summary>
        public static IEnumerable<string> LoadedSceneNames => Scenes.Where(s => s.IsLive).Select(s => s.name);

        /// <summary>Root objects of every loaded scene, DontDestroyOnLoad first, in tree order.</summary>
        public static IEnumerable<GameObject> RootObjects => LiveRoots();

        /// <summary>Clears every scene and object and restarts the clock; then loads the first scene.</summary>
        public static void Boot(string firstScene)
        {
            Reset();
            SceneManager.LoadScene(firstScene);
            Step();
        }

        public static void Reset()
        {
            foreach (SceneRecord scene in Scenes.ToList()) DestroyScene(scene);
            DestroyScene(DontDestroyScene);
            Scenes.Clear();
            DontDestroyScene = NewDontDestroyScene();
            activeScene = null;
            behaviours.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            sceneOperations.Clear();
            Resources.ClearCache();
            QuitRequested = false;
            Time.frameCount = 0;
            Time.time = Time.unscaledTime = 0f;
            Time.timeScale = 1f;
            synchronizationContext = new EngineSynchronizationContext();
            System.Threading.SynchronizationContext.SetSynchronizationContext(synchronizationContext);
        }

        /// <summary>Runs frames for the given seconds of unscaled engine clock.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / FrameStep - 0.001f);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.frameCount++;
            // Every frame advances the clock by exactly FrameStep, times timeScale for the scaled
            // clock, whereas Unity's deltaTime follows real elapsed time.
            Time.unscaledDeltaTime = FrameStep;
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.unscaledTime += FrameStep;
            Time.time += Time.deltaTime;

            if (System.Threading.SynchronizationContext.Current != synchronizationContext)
                System.Threading.SynchronizationContext.SetSynchronizationContext(synchronizationContext ??= new EngineSynchronizationContext());
            ProcessSceneOperations();
            // No FixedUpdate or physics step runs anywhere in this frame, unlike Unity's player
            // loop.
            RunStarts();
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) CallMessage(mb, "Update", null);
            ProcessInvokes();
            synchronizationContext.RunPending();
            StepCoroutines(false);
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) CallMessage(mb, "LateUpdate", null);
            StepCoroutines(true);
            ProcessDestroys();
        }

        internal static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            // Unlike Unity, quitting only raises the flag and sends OnApplicationQuit. No object
            // is destroyed, and Step keeps running frames; only Run checks QuitRequested and
            // stops.
            foreach (MonoBehaviour mb in behaviours.ToList()) CallMessage(mb, "OnApplicationQuit", null);
        }

        private static SceneRecord NewDontDestroyScene() => new SceneRecord("DontDestroyOnLoad") { loaded = true };

        #region Objects

        internal static Component AddComponentInternal(GameObject go, Type type)
        {
            type = SceneData.ConcreteType(type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            return c;
        }

        internal static void Activate(GameObject go)
        {
            if (Suspended || !go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!go.activeInHierarchy) return;
                ActivateComponent(mb);
            }
            foreach (Transform child in go.transform.Children.ToList())
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void ActivateComponent(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake", null);
            }
            if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                CallMessage(mb, "OnEnable", null);
                if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            if (Suspended) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                DisableComponent(mb);
                StopCoroutines(mb, c => true);
            }
            foreach (Transform child in go.transform.Children.ToList()) Deactivate(child.gameObject);
        }

        internal static void DisableComponent(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            CallMessage(mb, "OnDisable", null);
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in pendingStart.ToList())
            {
                if (mb.destroyed)
                {
                    pendingStart.Remove(mb);
                    continue;
                }
                if (mb.started || !mb.isActiveAndEnabled) continue;
                pendingStart.Remove(mb);
                mb.started = true;
                CallMessage(mb, "Start", null);
            }
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            // A non-root object, or one in no scene, is ignored silently here, whereas Unity logs
            // a message that DontDestroyOnLoad only works for root objects.
            if (root.transform.parent != null || root.sceneRecord == null) return;
            root.sceneRecord.roots.Remove(root);
            root.sceneRecord = DontDestroyScene;
            DontDestroyScene.roots.Add(root);
        }

        internal static IEnumerable<GameObject> LiveRoots()
        {
            foreach (GameObject root in DontDestroyScene.roots.ToList())
                if (root) yield return root;
            foreach (SceneRecord scene in Scenes.Where(s => s.IsLive).ToList())
                foreach (GameObject root in scene.roots.ToList())
                    if (root) yield return root;
        }

        internal static IEnumerable<GameObject> AllGameObjects(bool includeInactive)
        {
            var stack = new Stack<GameObject>(LiveRoots().Reverse());
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                if (!includeInactive && !go.activeInHierarchy) continue;
                yield return go;
                foreach (Transform child in go.transform.Children.Reverse()) stack.Push(child.gameObject);
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject)) return AllGameObjects(includeInactive).ToList();
            return AllGameObjects(includeInactive)
                .SelectMany(go => go.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)))
                .Cast<Object>()
                .ToList();
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so) return SceneData.CloneAsset(so);
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            suspended++;
            GameObject clone;
            try
            {
                assetCreation++;
                try
                {
                    clone = SceneData.CloneTree(source, map);
                }
                finally
                {
                    assetCreation--;
                }
                clone.name = source.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
                else
                {
                    clone.sceneRecord = CreationScene;
                    clone.sceneRecord?.roots.Add(clone);
                }
            }
            finally
            {
                suspended--;
            }
            Activate(clone);
            return original is GameObject ? clone : map[original];
        }

        /// <summary>Creates objects outside every scene (prefab and resource assets): no life cycle runs on them.</summary>
        internal static T CreateAsset<T>(Func<T> create)
        {
            assetCreation++;
            try
            {
                return create();
            }
            finally
            {
                assetCreation--;
            }
        }

        #endregion

        #region Destroy

        internal static void ScheduleDestroy(Object obj, float delay) => destroyQueue.Add((obj, Time.time + Math.Max(0f, delay)));

        private static void ProcessDestroys()
        {
            foreach (var entry in destroyQueue.ToList())
            {
                if (entry.at > Time.time) continue;
                destroyQueue.Remove(entry);
                if (entry.target) DestroyNow(entry.target);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) Deactivate(go);
                    DestroyTree(go);
                    if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                    else go.sceneRecord?.roots.Remove(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        DisableComponent(mb);
                        ForgetBehaviour(mb);
                        if (mb.awoken) CallMessage(mb, "OnDestroy", null);
                    }
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    CallMessage(obj, "OnDestroy", null);
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                if (c is MonoBehaviour mb)
                {
                    ForgetBehaviour(mb);
                    if (mb.awoken) CallMessage(mb, "OnDestroy", null);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
        }

        private static void ForgetBehaviour(MonoBehaviour mb)
        {
            behaviours.Remove(mb);
            pendingStart.Remove(mb);
            StopCoroutines(mb, c => true);
            invokes.RemoveAll(i => i.target == mb);
        }

        #endregion

        #region Messages

        internal static bool CallMessage(object target, string methodName, object value)
        {
            object result = CallMethod(target, methodName, value, out bool found);
            // Any message method that returns an IEnumerator is started as a coroutine while its
            // object is active, Update and LateUpdate included. Unity accepts this for Start and
            // some event messages but rejects it for Update.
            if (result is IEnumerator routine && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine);
            return found;
        }

        internal static object CallMethod(object target, string methodName, object value, out bool found)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName, value);
            found = method != null;
            if (method == null) return null;
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static MethodInfo FindMethod(Type type, string name, object value)
        {
            if (!methodCache.TryGetValue((type, name), out MethodInfo[] candidates))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
                candidates = list.ToArray();
                methodCache[(type, name)] = candidates;
            }
            if (candidates.Length == 0) return null;
            if (value != null)
            {
                MethodInfo withArg = candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
                if (withArg != null) return withArg;
            }
            return candidates.FirstOrDefault(m => m.GetParameters().Length == 0)
                ?? candidates.FirstOrDefault(m => value == null && !m.GetParameters()[0].ParameterType.IsValueType);
        }

        #endregion

        #region Coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.Advance(false);
            if (co.Done) coroutines.Remove(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in coroutines.Where(c => c.Owner == owner && which(c)).ToList())
            {
                co.Stop();
                coroutines.Remove(co);
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.Done || !co.Owner || !co.Owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(co);
                    continue;
                }
                if (endOfFrame && !co.WaitsForEndOfFrame) continue;
                co.Advance(endOfFrame);
                if (co.Done) coroutines.Remove(co);
            }
        }

        internal static string RoutineMethodName(IEnumerator routine)
        {
            string typeName = routine.GetType().Name;
            int start = typeName.IndexOf('<'), end = typeName.IndexOf('>');
            return start >= 0 && end > start ? typeName.Substring(start + 1, end - start - 1) : typeName;
        }

        internal static void ScheduleInvoke(MonoBehaviour target, string methodName, float time, float repeatRate) =>
            invokes.Add(new InvokeEntry { target = target, methodName = methodName, at = Time.time + time, repeatRate = repeatRate });

        private static void ProcessInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToList())
            {
                if (!invokes.Contains(entry) || entry.at > Time.time) continue;
                if (!entry.target)
                {
                    invokes.Remove(entry);
                    continue;
                }
                if (entry.repeatRate > 0f) entry.at += entry.repeatRate;
                else invokes.Remove(entry);
                CallMethod(entry.target, entry.methodName, null, out _);
            }
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string methodName;
            public float at;
            public float repeatRate;
        }

        #endregion

        #region Scenes

        internal static AsyncOperation QueueLoad(string sceneName, LoadSceneMode mode)
        {
            var record = new SceneRecord(sceneName);
            Scenes.Add(record);
            var op = new SceneOperation { record = record, mode = mode, operation = new AsyncOperation(), load = true };
            sceneOperations.Add(op);
            return op.operation;
        }

        internal static AsyncOperation QueueUnload(SceneRecord record)
        {
            var op = new SceneOperation { record = record, operation = new AsyncOperation(), load = false };
            sceneOperations.Add(op);
            return op.operation;
        }

        private static void ProcessSceneOperations()
        {
            foreach (SceneOperation op in sceneOperations.ToList())
            {
                if (op.load)
                {
                    // Queued loads and unloads finish at the start of the next frame in a single
                    // step, whereas Unity's asynchronous scene loading can spread over several
                    // frames.
                    op.operation.progress = 0.9f;
                    if (!op.operation.allowSceneActivation) continue;
                    sceneOperations.Remove(op);
                    if (op.record.unloaded) continue;
                    if (op.mode == LoadSceneMode.Single)
                        foreach (SceneRecord other in Scenes.Where(s => s != op.record && s.IsLive).ToList()) UnloadNow(other);
                    LoadNow(op.record);
                    if (op.mode == LoadSceneMode.Single || ActiveSceneRecord == null) activeScene = op.record;
                    op.operation.Complete();
                }
                else
                {
                    sceneOperations.Remove(op);
                    UnloadNow(op.record);
                    op.operation.Complete();
                }
            }
        }

        private static void LoadNow(SceneRecord record)
        {
            loadingScene = record;
            try
            {
                SceneData.LoadScene(record);
            }
            finally
            {
                loadingScene = null;
            }
            record.loaded = true;
            foreach (GameObject root in record.roots.ToList())
                if (root) Activate(root);
        }

        private static void UnloadNow(SceneRecord record)
        {
            DestroyScene(record);
            Scenes.Remove(record);
            if (activeScene == record) activeScene = null;
        }

        private static void DestroyScene(SceneRecord record)
        {
            foreach (GameObject root in record.roots.ToList())
                if (root) DestroyNow(root);
            record.unloaded = true;
        }

        private sealed class SceneOperation
        {
            public SceneRecord record;
            public LoadSceneMode mode;
            public AsyncOperation operation;
            public bool load;
        }

        #endregion
    }
}
