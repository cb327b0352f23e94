// Stand-in for the Unity engine's player loop, with UnityEngine.Time, whose frame values the loop
// sets, and UnityEngine.Debug, which writes to standard output. The host (the example, or a test)
// calls RunFrame once a frame, and SendApplicationPause / Quit when the application is paused or
// closed. A frame sends Start, Update, resumes coroutines, sends LateUpdate, renders the cameras,
// then carries out the pending Destroy calls and a scene load. Messages are found by reflection,
// private ones included; an exception in one message is logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Object> _pendingDestroy = new List<Object>();
        private static readonly Dictionary<string, MethodInfo> _messages = new Dictionary<string, MethodInfo>();
        private static float _lastFrameTime;
        internal static int building;

        public static bool hasQuit { get; private set; }

        /// <summary>Runs one frame; a negative deltaTime takes the real time since the last frame.</summary>
        public static void RunFrame(float deltaTime = -1f)
        {
            float now = Time.realtimeSinceStartup;
            float unscaled = deltaTime >= 0f ? deltaTime : now - _lastFrameTime;
            _lastFrameTime = now;
            Time.Advance(unscaled);
            // A behaviour made during a Start starts in the same frame.
            for (bool starting = true; starting;)
            {
                starting = false;
                foreach (MonoBehaviour behaviour in LiveBehaviours())
                {
                    if (!behaviour.started && behaviour.isActiveAndEnabled && !behaviour.destroyed)
                    {
                        behaviour.started = starting = true;
                        Send(behaviour, "Start");
                    }
                }
            }
            SendToActive("Update", true);
            ResumeCoroutines();
            SendToActive("LateUpdate", true);
            Camera.RenderAll();
            DestroyPending();
            SceneManagement.SceneManager.LoadPending();
        }

        public static void SendApplicationPause(bool paused)
        {
            SendToActive("OnApplicationPause", false, paused);
        }

        /// <summary>Sends OnApplicationQuit once, then destroys every object, as the engine does; Application.Quit comes here too.</summary>
        public static void Quit()
        {
            if (!hasQuit)
            {
                hasQuit = true;
                SendToActive("OnApplicationQuit", false);
                DestroyRoots();
            }
        }

        /// <summary>Destroys every object in the scene and forgets the loaded resources, for a fresh start.</summary>
        public static void Reset()
        {
            DestroyRoots();
            objects.Clear();
            _coroutines.Clear();
            _pendingDestroy.Clear();
            SceneManagement.SceneManager.pendingScene = null;
            Resources.cache.Clear();
            hasQuit = false;
        }

        private static void DestroyRoots()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go != null && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
        }

        /// <summary>The scene's behaviours as a list of their own, so that the messages sent to them may add and destroy objects.</summary>
        private static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
            {
                foreach (Component component in go.components)
                {
                    if (component is MonoBehaviour behaviour && !behaviour.destroyed)
                    {
                        list.Add(behaviour);
                    }
                }
            }
            return list;
        }

        /// <summary>Sends the message to the enabled behaviours of active objects; startedOnly leaves out those not yet started.</summary>
        private static void SendToActive(string message, bool startedOnly, params object[] args)
        {
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (behaviour.isActiveAndEnabled && !behaviour.destroyed && (behaviour.started || !startedOnly))
                {
                    Send(behaviour, message, args);
                }
            }
        }

        /// <summary>Calls the named message on the behaviour if its class declares it; one returning IEnumerator runs as a coroutine.</summary>
        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            MethodInfo method = FindMessage(target.GetType(), message, args.Length);
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(target, args);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(target, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        /// <summary>The message method the behaviour's class or a base declares with that many parameters, or null.</summary>
        internal static MethodInfo FindMessage(Type type, string message, int count)
        {
            string key = type.AssemblyQualifiedName + ":" + message + ":" + count;
            if (!_messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (candidate.Name == message && candidate.GetParameters().Length == count)
                        {
                            method = candidate;
                            break;
                        }
                    }
                }
                _messages[key] = method;
            }
            return method;
        }

        /// <summary>Brings one component up to date with its object's state: Awake once the object is active, then OnEnable or OnDisable.</summary>
        internal static void Refresh(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null || building > 0 || behaviour.destroyed || behaviour.gameObject.isTemplate)
            {
                return;
            }
            bool active = behaviour.gameObject.activeInHierarchy;
            if (active && !behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.destroyed)
            {
                return;
            }
            bool shouldEnable = active && behaviour.enabledValue;
            if (shouldEnable && !behaviour.enableSent)
            {
                behaviour.enableSent = true;
                Send(behaviour, "OnEnable");
            }
            else if (!shouldEnable && behaviour.enableSent)
            {
                behaviour.enableSent = false;
                Send(behaviour, "OnDisable");
            }
            if (!active)
            {
                StopCoroutines(behaviour, null);
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            if (building > 0 || go.isTemplate)
            {
                return;
            }
            foreach (Component component in go.components.ToArray())
            {
                Refresh(component);
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                RefreshTree(go.transform.GetChild(i).gameObject);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            Step(coroutine);
            if (!coroutine.done)
            {
                _coroutines.Add(coroutine);
            }
            return coroutine;
        }

        /// <summary>Stops the owner's coroutine which, or all of its coroutines when which is null.</summary>
        internal static void StopCoroutines(MonoBehaviour owner, Coroutine which)
        {
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                if (coroutine.owner == owner && (which == null || which == coroutine))
                {
                    coroutine.done = true;
                    _coroutines.Remove(coroutine);
                }
            }
        }

        private static void ResumeCoroutines()
        {
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                if (coroutine.done || coroutine.owner == null || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.done = true;
                    _coroutines.Remove(coroutine);
                }
                else if (IsReady(coroutine))
                {
                    Step(coroutine);
                    if (coroutine.done)
                    {
                        _coroutines.Remove(coroutine);
                    }
                }
            }
        }

        /// <summary>A WWW or an async operation is waited for until it is done; anything else waits one frame.</summary>
        private static bool IsReady(Coroutine coroutine)
        {
            object wait = coroutine.waitFor;
            if (coroutine.waitFrame == Time.frameCount)
            {
                return false;
            }
            return wait is AsyncOperation operation ? operation.isDone : !(wait is WWW www) || www.isDone;
        }

        /// <summary>Runs the coroutine to its next yield.</summary>
        private static void Step(Coroutine coroutine)
        {
            try
            {
                if (coroutine.routine.MoveNext())
                {
                    coroutine.waitFor = coroutine.routine.Current;
                    coroutine.waitFrame = Time.frameCount;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            coroutine.done = true;
        }

        internal static void ScheduleDestroy(Object obj)
        {
            _pendingDestroy.Add(obj);
        }

        /// <summary>Destroys what was marked for it before this frame's end; what OnDestroy marks goes at the next.</summary>
        private static void DestroyPending()
        {
            Object[] pending = _pendingDestroy.ToArray();
            _pendingDestroy.Clear();
            foreach (Object obj in pending)
            {
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                for (int i = go.transform.childCount - 1; i >= 0; i--)
                {
                    DestroyNow(go.transform.GetChild(i).gameObject);
                }
                foreach (Component component in go.components.ToArray())
                {
                    DestroyComponent(component);
                }
                go.transform.SetParentQuietly(null);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component component && !(component is Transform))
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else if (!(obj is Component))
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                if (behaviour.enableSent)
                {
                    behaviour.enableSent = false;
                    Send(behaviour, "OnDisable");
                }
                StopCoroutines(behaviour, null);
                if (behaviour.awoken)
                {
                    Send(behaviour, "OnDestroy");
                }
            }
            component.destroyed = true;
        }
    }

    public static class Time
    {
        private static readonly Stopwatch _clock = Stopwatch.StartNew();

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        public static float realtimeSinceStartup
        {
            get { return (float)_clock.Elapsed.TotalSeconds; }
        }

        internal static void Advance(float unscaled)
        {
            frameCount++;
            unscaledDeltaTime = unscaled;
            unscaledTime += unscaled;
            deltaTime = unscaled * timeScale;
            time += deltaTime;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }
}
