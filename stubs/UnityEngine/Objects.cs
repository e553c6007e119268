// A plain stand-in for the Unity engine: no rendering, no physics simulation, no input device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object {
    internal bool destroyed;
    public virtual string name { get; set; }

    // Copies the object's tree; every reference inside it (fields, arrays, lists) points at the copies.
    public static T Instantiate<T>(T original) where T : Object {
        var map = new Dictionary<Object, Object>();
        GameObject copy = Copy((GameObject)(Object)original, null, map);
        foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform))) {
            for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    f.SetValue(c, PointAtCopies(f.GetValue(c), map));
                }
            }
        }
        return (T)(Object)copy;
    }

    static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map) {
        var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
        Transform from = original.transform, to = copy.transform;
        to.parent = parent;
        to.localPosition = parent == null ? from.position : from.localPosition;
        to.rotation = from.rotation;
        to.localScale = from.localScale;
        map[original] = copy;
        map[from] = to;
        foreach (Component c in original.components.Skip(1)) {
            map[c] = copy.Add((Component)c.MemberwiseClone());
        }
        foreach (Transform child in from) {
            Copy(child.gameObject, to, map);
        }
        return copy;
    }

    static object PointAtCopies(object value, Dictionary<Object, Object> map) {
        if (value is Object o) {
            return map.GetValueOrDefault(o, o);
        }
        if (value is IList list) {
            var copy = (IList)(value is Array array ? array.Clone() : Activator.CreateInstance(value.GetType(), list));
            for (int i = 0; i < copy.Count; i++) {
                copy[i] = PointAtCopies(copy[i], map);
            }
            return copy;
        }
        return value;
    }

    public static void Destroy(Object obj) {
        obj.destroyed = true;
        if (obj is GameObject g) {
            foreach (Transform child in g.transform) {
                Destroy(child.gameObject);
            }
            g.transform.parent = null;
            Host.objects.Remove(g);
        } else if (obj is Component c) {
            c.gameObject.components.Remove(c);
        }
    }

    // Components on active objects, in the order that the objects were made.
    public static T[] FindObjectsOfType<T>() where T : Object =>
        Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
}

public class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    public string tag = "Untagged";

    // An active object in the scene; its transform is a RectTransform when that type is named.
    public GameObject(string name, params Type[] components) {
        this.name = name;
        Add(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
        foreach (Type t in components.Where(t => t != typeof(RectTransform))) {
            Add((Component)Activator.CreateInstance(t));
        }
        Host.objects.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public bool activeSelf { get; internal set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) => activeSelf = value;

    internal Component Add(Component c) {
        c.gameObject = this;
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    // Calls the named method, public or not, on each MonoBehaviour of this object.
    public void SendMessage(string methodName, object value = null) {
        foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) {
            b.Call(methodName, value);
        }
    }
}

public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag { get => gameObject.tag; set => gameObject.tag = value; }
    public override string name => gameObject.name;
    internal bool alive => !destroyed && !gameObject.destroyed && gameObject.activeInHierarchy;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

// The position in the world is the parent's plus the local one; rotation and scale are not inherited.
public class Transform : Component, IEnumerable {
    Transform parentTransform;
    readonly List<Transform> children = new List<Transform>();
    internal Vector3 localPosition;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1, 1, 1);

    // Setting it keeps the position in the world.
    public Transform parent {
        get => parentTransform;
        set {
            Vector3 p = position;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            position = p;
        }
    }

    public Vector3 position {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }

    public void Translate(Vector3 translation) => position += translation;

    public void SetPositionAndRotation(Vector3 position, Quaternion rotation) {
        this.position = position;
        this.rotation = rotation;
    }

    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
}

public class RectTransform : Transform {
}

public class MonoBehaviour : Component {
    // Runs the named coroutine up to its first yield; the player loop steps it once a frame.
    public void StartCoroutine(string methodName, object value = null) {
        var routine = (IEnumerator)Call(methodName, value);
        if (routine.MoveNext()) {
            Host.coroutines.Add((this, methodName, routine));
        }
    }

    public void StopCoroutine(string methodName) {
        Host.coroutines.RemoveAll(c => c.owner == this && c.name == methodName);
    }

    internal object Call(string methodName, object value = null) {
        MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        object[] args = m?.GetParameters().Length == 1 ? new[] { value } : null;
        return m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}

// The player loop, which Unity runs itself and the host drives here.
public static class Host {
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<(MonoBehaviour owner, string name, IEnumerator routine)> coroutines = new List<(MonoBehaviour, string, IEnumerator)>();
    static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

    public static void NewScene() {
        objects.Clear();
        coroutines.Clear();
        started.Clear();
        Time.timeScale = 1;
        Application.isPlaying = true;
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2);
        Input.axes.Clear();
        Cursor.lockState = CursorLockMode.None;
    }

    // One frame: Start for each new behaviour, Update for each, then one step of each coroutine
    // that ran before it and still runs. It works on snapshots, so a Destroy in the frame is safe.
    public static void Frame() {
        if (!Application.isPlaying) {
            return;
        }
        Time.deltaTime = Time.timeScale / 60;
        var running = coroutines.ToList();
        MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
        foreach (MonoBehaviour b in behaviours.Where(b => b.alive && started.Add(b))) {
            b.Call("Start");
        }
        foreach (MonoBehaviour b in behaviours.Where(b => b.alive && started.Contains(b))) {
            b.Call("Update");
        }
        foreach (var c in running.Where(coroutines.Contains)) {
            if (c.owner.destroyed || c.owner.gameObject.destroyed || c.owner.alive && !c.routine.MoveNext()) {
                coroutines.Remove(c);
            }
        }
    }
}
