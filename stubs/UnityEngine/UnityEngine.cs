// Stand-in for the Unity engine: the members that src/ and the example call, and a frame step (Engine.Frame) for Unity's player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static System.Reflection.BindingFlags;
using N = System.Numerics;

namespace UnityEngine;

public static class Engine
{
    internal static List<GameObject> objects = new();
    static List<(MonoBehaviour owner, IEnumerator routine, float due)> routines = new();
    static HashSet<(Collider, Collider)> contacts = new();

    public static void Clear()
    {
        objects.Clear();
        routines.Clear();
        contacts.Clear();
        Time.time = 0;
    }

    public static void Frame()
    {
        Time.time += Time.deltaTime;
        foreach (var body in Live<Rigidbody>())
            body.transform.position += body.velocity * Time.deltaTime;
        var all = Live<Collider>().Where(c => c.enabled).ToList();
        // Two enabled colliders touch when their object centres are less than 1 unit apart,
        // whatever their size, and each pair gets OnCollisionEnter on the first frame they touch;
        // Unity tests collider shapes and needs a Rigidbody.
        var now = all.SelectMany(a => all.Where(b => a.gameObject != b.gameObject && (a.transform.position - b.transform.position).magnitude < 1).Select(b => (a, b))).ToHashSet();
        foreach (var (a, b) in now.Except(contacts))
            a.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject });
        contacts = now;
        var behaviours = Live<MonoBehaviour>();
        foreach (var b in behaviours.Where(b => b.enabled && !b.started))
        {
            b.started = true;
            b.SendMessage("Start");
        }
        foreach (var b in behaviours.Where(b => b.enabled))
            b.SendMessage("Update");
        foreach (var r in routines.Where(r => r.due <= Time.time + 1e-4f && !r.owner.gameObject.destroyed).ToList())
        {
            routines.Remove(r);
            Resume(r.owner, r.routine);
        }
        Camera.current = Object.FindObjectOfType<Camera>();
        foreach (var r in Live<Renderer>().Where(r => r.enabled))
            r.gameObject.SendMessage("OnWillRenderObject");
        objects.RemoveAll(o => o.destroyed);
    }

    internal static void Resume(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext())
            routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
    }

    static T[] Live<T>() => Object.FindObjectsOfType<T>();

    internal const BindingFlags Members = Instance | Public | NonPublic | DeclaredOnly;
}

public class Object
{
    public string name;

    /// <summary>
    /// Only null counts as false here; in Unity a destroyed object also tests false, but after
    /// Destroy below the reference stays true.
    /// </summary>
    public static implicit operator bool(Object o) => o != null;

    public static T[] FindObjectsOfType<T>() => Engine.objects.Where(o => !o.destroyed).SelectMany(o => o.components.OfType<T>()).ToArray();

    public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();

    /// <summary>
    /// Accepts only a GameObject (anything else fails the cast) and takes effect at once, hiding it
    /// and its children from the Find methods; Unity also accepts components and destroys after the
    /// current frame's updates.
    /// </summary>
    public static void Destroy(Object obj)
    {
        var transform = ((GameObject)obj).transform;
        transform.parent?.children.Remove(transform);
        foreach (var t in transform.Walk())
            t.gameObject.destroyed = true;
    }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var clone = Clone(original, null);
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        foreach (var t in clone.transform.Walk())
            t.gameObject.SendMessage("Awake");
        return clone;
    }

    static GameObject Clone(GameObject original, Transform parent)
    {
        // Every cloned child also gets the (Clone) suffix, while Unity adds it to the root copy
        // only.
        var clone = new GameObject(original.name + "(Clone)") { tag = original.tag };
        clone.transform.parent = parent;
        clone.transform.localPosition = original.transform.localPosition;
        clone.transform.localRotation = original.transform.localRotation;
        foreach (var c in original.components.Skip(1))
        {
            var copy = clone.Add(c.GetType());
            for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(Engine.Members))
                    f.SetValue(copy, f.GetValue(c) is Material m ? new Material { color = m.color } : f.GetValue(c));
        }
        foreach (var child in original.transform.children)
            Clone(child.gameObject, clone.transform);
        return clone;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new();
    internal bool destroyed;

    // a prefab stays out of the scene: the frame step does not run it
    public GameObject(string name, bool prefab = false)
    {
        this.name = name;
        transform = (Transform)Add(typeof(Transform));
        if (!prefab)
            Engine.objects.Add(this);
    }

    public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag);

    public bool CompareTag(string tag) => this.tag == tag;

    public T AddComponent<T>() where T : Component
    {
        var c = Add(typeof(T));
        if (Engine.objects.Contains(this))
            c.SendMessage("Awake");
        return (T)c;
    }

    internal Component Add(Type type)
    {
        var c = (Component)Activator.CreateInstance(type, true);
        c.gameObject = this;
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() => transform.GetComponent<T>();

    public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();

    public void SendMessage(string methodName, object value = null)
    {
        foreach (var c in components)
            c.SendMessage(methodName, value);
    }
}

public class Component : Object
{
    public GameObject gameObject;

    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.components.OfType<T>().FirstOrDefault();

    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

    public T[] GetComponentsInChildren<T>() => transform.Walk().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();

    public T GetComponentInParent<T>() => GetComponent<T>() is T found ? found : transform.parent ? transform.parent.GetComponentInParent<T>() : default;

    /// <summary>
    /// Calls the method only on this component, the first match up its type chain, and silently
    /// does nothing without one; Unity's Component.SendMessage reaches every script on the
    /// GameObject and by default logs an error when nothing receives it.
    /// </summary>
    public void SendMessage(string methodName, object value = null)
    {
        for (var type = GetType(); type != null; type = type.BaseType)
            if (type.GetMethod(methodName, Engine.Members) is MethodInfo m)
            {
                m.Invoke(this, m.GetParameters().Length > 0 ? new[] { value } : null);
                return;
            }
    }
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

    public void Invoke(string methodName, float time) => StartCoroutine(Call(methodName, time));

    IEnumerator Call(string methodName, float time)
    {
        yield return new WaitForSeconds(time);
        SendMessage(methodName);
    }

    public static void print(object message) => Console.Error.WriteLine(message);
}

public class Transform : Component
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    internal List<Transform> children = new();
    Transform parentTransform;

    public Transform parent
    {
        get => parentTransform;
        set
        {
            var (p, r) = (position, rotation);
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            (position, rotation) = (p, r);
        }
    }

    public Vector3 position
    {
        get => parent ? parent.TransformPoint(localPosition) : localPosition;
        set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
    }

    public Quaternion rotation
    {
        get => parent ? parent.rotation * localRotation : localRotation;
        set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
    }

    public Vector3 eulerAngles => rotation.eulerAngles;

    public Vector3 forward => rotation * new Vector3(0, 0, 1);

    public Vector3 TransformPoint(Vector3 point) => position + rotation * point;

    public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);

    internal IEnumerable<Transform> Walk() => children.SelectMany(c => c.Walk()).Prepend(this);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => default;

    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);

    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);

    public static Vector3 ClampMagnitude(Vector3 vector, float maxLength) => vector.magnitude > maxLength ? vector * (maxLength / vector.magnitude) : vector;

    /// <summary>
    /// Eases by a fixed exponential factor and never reads or updates currentVelocity, unlike
    /// Unity's SmoothDamp, which does.
    /// </summary>
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) =>
        current + (target - current) * (1 - MathF.Exp(-Time.deltaTime / smoothTime));

    public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
}

public struct Quaternion
{
    N.Quaternion q;

    Quaternion(N.Quaternion q) => this.q = q;

    public static Quaternion identity => new(N.Quaternion.Identity);

    public static Quaternion Euler(Vector3 euler) => new(N.Quaternion.CreateFromYawPitchRoll(euler.y * Deg, euler.x * Deg, euler.z * Deg));

    /// <summary>
    /// Gives angles from -180 to 180 degrees, where Unity reports 0 to 360.
    /// </summary>
    public Vector3 eulerAngles => new Vector3(
        MathF.Asin(Math.Clamp(2 * (q.W * q.X - q.Y * q.Z), -1, 1)),
        MathF.Atan2(2 * (q.W * q.Y + q.X * q.Z), 1 - 2 * (q.X * q.X + q.Y * q.Y)),
        MathF.Atan2(2 * (q.W * q.Z + q.X * q.Y), 1 - 2 * (q.X * q.X + q.Z * q.Z))) * (1 / Deg);

    public static Quaternion LookRotation(Vector3 forward) =>
        Euler(new Vector3(-MathF.Asin(forward.y / (forward.magnitude + 1e-9f)), MathF.Atan2(forward.x, forward.z), 0) * (1 / Deg));

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Slerp(a.q, b.q, t));

    public static Quaternion Inverse(Quaternion rotation) => new(N.Quaternion.Inverse(rotation.q));

    public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);

    public static Vector3 operator *(Quaternion rotation, Vector3 point)
    {
        var v = N.Vector3.Transform(new N.Vector3(point.x, point.y, point.z), rotation.q);
        return new Vector3(v.X, v.Y, v.Z);
    }

    const float Deg = MathF.PI / 180;
}

public record struct Color(float r, float g, float b, float a = 1);

public class Material
{
    public Color color;
}

public class Renderer : Behaviour
{
    public Material material = new();
}

public class MeshRenderer : Renderer;

public class LineRenderer : Renderer
{
    Vector3[] positions = new Vector3[2];

    public void SetPosition(int index, Vector3 position) => positions[index] = position;

    public Vector3 GetPosition(int index) => positions[index];
}

public class Collider : Behaviour;

public class BoxCollider : Collider;

public class Collision
{
    public GameObject gameObject;
}

public class Rigidbody : Component
{
    public Vector3 velocity;
}

public class Joint : Component
{
    public Rigidbody connectedBody;
}

public class HingeJoint : Joint;

public class ConfigurableJoint : Joint;

public class Canvas : Behaviour;

public class Camera : Behaviour
{
    public static Camera current;
}

public class AudioClip : Object
{
    public float length;
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool playOnAwake;
    float end;

    public bool isPlaying => Time.time < end;

    public void Play() => end = Time.time + (clip ? clip.length : 0);
}

public class WaitForSeconds
{
    internal float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class ExecuteInEditMode : Attribute;

public enum KeyCode { Joystick1Button3 }

public static class Input
{
    public static Dictionary<string, float> axes = new();
    public static HashSet<KeyCode> keysDown = new();

    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);

    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
}

public static class Time
{
    /// <summary>
    /// Every frame advances a fixed 0.02 s, so 50 frames make one second; Unity's deltaTime varies
    /// per frame.
    /// </summary>
    public static float deltaTime = 0.02f;
    public static float time;
}

public static class Random
{
    public static int Range(int minInclusive, int maxExclusive) => System.Random.Shared.Next(minInclusive, maxExclusive);
}

public static class Application
{
    public static bool quitRequested;

    public static void Quit() => quitRequested = true;
}
