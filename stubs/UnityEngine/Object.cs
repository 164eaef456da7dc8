// Stand-in for the Unity engine (not Unity): only the members this game calls, so its scripts run headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    internal bool _destroyed;

    public virtual string name { get; set; }

    // As in Unity, a destroyed object counts as null.
    public static implicit operator bool(Object o) => o is not null && !o._destroyed;
    public static bool operator ==(Object a, Object b) => a is null || b is null ? !a && !b : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object o) => ReferenceEquals(this, o);
    public override int GetHashCode() => base.GetHashCode();

    internal Object Copy() => (Object)MemberwiseClone();

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        GameObject source = original as GameObject ?? ((Component)original).gameObject;
        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        GameObject clone = source.CloneTree(map, null);
        foreach (Component c in map.Values.OfType<Component>().ToList())
        {
            // The game's fields, down its class chain (CloneTree sets Transform's own).
            for (Type t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (var f in t.GetFields(Host.Declared))
                    f.SetValue(c, Swap(f.GetValue(c), map));
            }
        }
        clone.name = source.name + " (Clone)";
        (clone.transform.position, clone.transform.rotation) = (position, rotation);
        return (Object)map[original];
    }

    // References into the original tree become the clone's; arrays and lists of them are copied.
    static object Swap(object v, Dictionary<object, object> map)
    {
        object r = null;
        Type t = v?.GetType();
        if (v == null || map.TryGetValue(v, out r) || !typeof(Object).IsAssignableFrom(t.IsSZArray ? t.GetElementType() : t.IsGenericType && v is IList ? t.GetGenericArguments()[0] : null))
            return r ?? v;
        var n = (IList)(t.IsArray ? ((Array)v).Clone() : Activator.CreateInstance(t, v));
        for (int i = 0; i < n.Count; i++)
            n[i] = Swap(n[i], map);
        return n;
    }

    public static void Destroy(Object obj)
    {
        if (!obj)
            return;
        // This stub marks the object dead at once, so it tests as null straight away. Unity only
        // destroys it after the current Update loop.
        obj._destroyed = true;
        if (obj is Component c)
        {
            c.gameObject._components.Remove(c);
        }
        else if (obj is GameObject g)
        {
            g._components.ForEach(k => k._destroyed = true);
            g.transform._children.ToList().ForEach(child => Destroy(child.gameObject));
            g.transform._parent?._children.Remove(g.transform);
        }
    }

    /// <summary>
    /// This stub searches only the components in Host's list, so asking for GameObject gives an
    /// empty array, unlike Unity, which finds active GameObjects.
    /// </summary>
    public static Object[] FindObjectsOfType(Type type) => Host._components.Where(c => !c._destroyed && type.IsInstanceOfType(c)).ToArray<Object>();
}

public class GameObject : Object
{
    internal List<Component> _components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
    }

    public Transform transform { get; private set; }
    public int layer { get; set; }

    public T AddComponent<T>() where T : Component => (T)Attach((T)Activator.CreateInstance(typeof(T)));
    public T GetComponent<T>() where T : class => _components.OfType<T>().FirstOrDefault();
    public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);

    internal IEnumerable<T> InChildren<T>() => _components.OfType<T>().Concat(transform._children.SelectMany(t => t.gameObject.InChildren<T>()));

    Component Attach(Component c)
    {
        c._gameObject = this;
        _components.Add(c);
        Host._components.Add(c);
        return c;
    }

    internal GameObject CloneTree(Dictionary<object, object> map, Transform parent)
    {
        var g = (GameObject)Copy();
        g._components = new();
        map[this] = g;
        foreach (Component c in _components)
        {
            var k = (Component)c.Copy();
            k._awoken = k._started = false;
            map[c] = g.Attach(k);
        }
        g.transform = (Transform)map[transform];
        (g.transform._parent, g.transform._children) = (parent, new());
        parent?._children.Add(g.transform);
        transform._children.ForEach(t => t.gameObject.CloneTree(map, g.transform));
        return g;
    }
}

public class Component : Object
{
    internal GameObject _gameObject;
    internal bool _awoken, _started;

    public GameObject gameObject => _gameObject;
    public Transform transform => _gameObject.transform;
    public override string name { get => _gameObject.name; set => _gameObject.name = value; }

    public T GetComponent<T>() where T : class => _gameObject.GetComponent<T>();
    public T[] GetComponentsInChildren<T>() where T : class => _gameObject.InChildren<T>().ToArray();
}

public class Behaviour : Component
{
    public bool enabled { get; set; } = true;
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        Host.Run(this, routine);
        return new Coroutine();
    }
}

public class Coroutine { }

public class WaitForSeconds
{
    internal readonly float _seconds;

    public WaitForSeconds(float seconds) => _seconds = seconds;
}

public class Transform : Component
{
    internal Transform _parent;
    internal List<Transform> _children = new();
    Quaternion _localRotation = Quaternion.identity;

    public Vector3 localPosition { get; set; }

    // Kept out of the hierarchy math: children do not inherit their parent's scale.
    public Vector3 localScale { get; set; } = Vector3.one;

    public Vector3 position
    {
        get => _parent is null ? localPosition : _parent.position + _parent.rotation * localPosition;
        set => localPosition = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
    }

    public Quaternion rotation
    {
        get => _parent is null ? _localRotation : _parent.rotation * _localRotation;
        set => _localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }

    public Transform parent
    {
        get => _parent;
        set
        {
            (Vector3 p, Quaternion r) = (position, rotation);
            _parent?._children.Remove(this);
            _parent = value;
            value?._children.Add(this);
            (position, rotation) = (p, r);
        }
    }

    public Vector3 forward => rotation * Vector3.forward;

    public void RotateAround(Vector3 point, Vector3 axis, float angle)
    {
        Quaternion q = Quaternion.AngleAxis(angle, axis);
        position = point + q * (position - point);
        rotation = q * rotation;
    }
}

public sealed class RequireComponent : Attribute
{
    /// <summary>
    /// The type is dropped, so AddComponent adds no required component in this stub, unlike Unity.
    /// </summary>
    public RequireComponent(Type type) { }
}

public sealed class HideInInspector : Attribute { }

public sealed class ContextMenu : Attribute
{
    public ContextMenu(string name) { }
}
