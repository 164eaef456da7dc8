// Stand-in for the Unity engine (not Unity): only the members this game calls, so its scripts run headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

// Not a Unity class: the host program calls Step once a frame and builds levels through LoadLevel.
public static class Host
{
    internal const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    internal static readonly List<Component> _components = new();
    static readonly List<Routine> _routines = new();
    static readonly Dictionary<(Type, string), MethodInfo> _messages = new();
    static int _pendingLevel = -1;
    static bool _inStep;

    public static Action<int> LoadLevel;

    public static void Step(float deltaTime)
    {
        Input.NextFrame();
        Time.deltaTime = Time.smoothDeltaTime = deltaTime;
        Time.time += deltaTime;
        _inStep = true;
        _components.RemoveAll(c => c._destroyed);
        Component[] all = _components.ToArray();
        // Coroutines started during this step resume from the next one.
        Routine[] routines = _routines.ToArray();
        // These conditions also mark each component awoken or started.
        Send(all, "Awake", c => !c._destroyed && !c._awoken && (c._awoken = true));
        Send(all, "Start", c => Live(c) && !c._started && (c._started = true));
        Send(all, "Update", Started);
        foreach (Routine r in routines)
        {
            if (r.Owner._destroyed)
            {
                _routines.Remove(r);
            }
            else if (Time.time + 1e-4f >= r.WakeAt)
            {
                Advance(r);
            }
        }
        Send(all, "LateUpdate", Started);
        GUI.Drawn.Clear();
        Send(all, "OnGUI", Started);
        _inStep = false;
        if (_pendingLevel >= 0)
            RequestLevel(_pendingLevel);
    }

    public static void Clear()
    {
        Array.ForEach(_components.ToArray(), c => Object.Destroy(c.gameObject));
        _components.Clear();
    }

    // For the host: takes an object and its children out of the scene, to serve as a prefab asset that Instantiate copies.
    public static GameObject Asset(GameObject prefab)
    {
        Component[] parts = prefab.transform.GetComponentsInChildren<Component>();
        _components.RemoveAll(c => Array.IndexOf(parts, c) >= 0);
        return prefab;
    }

    internal static void RequestLevel(int level)
    {
        _pendingLevel = level;
        if (!_inStep)
        {
            _pendingLevel = -1;
            Clear();
            LoadLevel?.Invoke(level);
        }
    }

    static bool Live(Component c) => c is MonoBehaviour m && !m._destroyed && m.enabled;
    static bool Started(Component c) => Live(c) && c._started;

    // The most derived declaration of the message, public or not.
    static void Send(Component[] all, string message, Func<Component, bool> when)
    {
        foreach (Component c in all)
        {
            if (!when(c))
                continue;
            if (!_messages.TryGetValue((c.GetType(), message), out MethodInfo m))
            {
                for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(message, Declared, Type.EmptyTypes);
                _messages[(c.GetType(), message)] = m;
            }
            m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    internal static void Run(MonoBehaviour owner, IEnumerator body)
    {
        var r = new Routine { Owner = owner, Body = body };
        _routines.Add(r);
        Advance(r);
    }

    static void Advance(Routine r)
    {
        if (!r.Body.MoveNext())
        {
            _routines.Remove(r);
            return;
        }
        r.WakeAt = r.Body.Current is WaitForSeconds w ? Time.time + w._seconds : 0;
    }

    class Routine
    {
        public MonoBehaviour Owner;
        public IEnumerator Body;
        public float WakeAt;
    }
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float smoothDeltaTime { get; internal set; }
    public static float time { get; internal set; }
}

public static class Input
{
    static readonly bool[] _held = new bool[3], _before = new bool[3], _down = new bool[3];

    public static Vector3 mousePosition { get; set; }

    public static bool GetMouseButton(int button) => _held[button];
    public static bool GetMouseButtonDown(int button) => _down[button];

    // For the host: the next Step compares it with the frame before.
    public static void SetMouseButton(int button, bool down) => _held[button] = down;

    internal static void NextFrame()
    {
        for (int i = 0; i < 3; i++)
            (_down[i], _before[i]) = (_held[i] && !_before[i], _held[i]);
    }
}

public static class Application
{
    public static void LoadLevel(int level) => Host.RequestLevel(level);
}

public static class Debug
{
    public static void Log(object message) => Console.Out.WriteLine(message);
    public static void LogError(object message) => Console.Out.WriteLine("LogError: " + message);
}
