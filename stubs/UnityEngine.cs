// Stands in for Unity, which is not on these machines: only the members that the scripts and the
// example call, doing their work plainly for a 2D scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class Header : Attribute
    {
        public Header(string header) { }
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Only a destroyed GameObject leaves the scene here, at the frame's end; a destroyed
        /// component stays, unlike Unity, which removes it.
        /// </summary>
        public static void Destroy(Object obj) => Scene.destroyed.Add(obj);

        public static T FindObjectOfType<T>() => Scene.All<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws for a tag not defined
        /// in the project.
        /// </summary>
        public string tag = "Untagged";
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Scene.objects.Add(this);
        }

        /// <summary>
        /// Sends no OnEnable or OnDisable here, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
                Scene.fresh.Add(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the routine at once up to its first yield, as the engine does.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            if (coroutine.Step())
                Scene.coroutines.Add(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine) => Scene.coroutines.Remove(coroutine);
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        private float wait;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        // Runs to the next yield, a yielded routine nested to its end; false once all has run.
        internal bool Step()
        {
            while (routines.Count > 0)
            {
                IEnumerator routine = routines.Peek();
                if (!routine.MoveNext())
                    routines.Pop();
                else if (routine.Current is IEnumerator nested)
                    routines.Push(nested);
                else
                {
                    wait = (routine.Current as WaitForSeconds)?.seconds ?? 0;
                    return true;
                }
            }
            return false;
        }

        // Called once a frame; false once the routine has ended.
        internal bool Frame() => (wait -= Time.deltaTime) > 0 || Step();
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        public Quaternion rotation = Quaternion.Euler(Vector3.zero);
        private Transform parent;
        private Vector3 localPosition;
        private readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // Only the parent's position is added here; unlike Unity, the parent's rotation does
            // not turn its children.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        // Facing in the 2D plane: the rotation about z that turns the y axis toward the value.
        public Vector3 up
        {
            get => rotation * new Vector3(0, 1, 0);
            set => rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg));
        }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent = newParent;
            newParent.children.Add(this);
            position = world;
        }

        /// <summary>
        /// Looks only at direct children by exact name; unlike Unity, a path with slashes is not
        /// followed.
        /// </summary>
        public Transform Find(string name) => children.Find(child => child.gameObject.name == name);

        public Transform GetChild(int index) => children[index];
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3();
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public void Normalize() => this = magnitude > 1e-5f ? this * (1 / magnitude) : zero;

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Quaternion
    {
        private N.Quaternion value;

        // Degrees about z, then x, then y.
        public static Quaternion Euler(Vector3 euler) => new Quaternion
        {
            value = N.Quaternion.CreateFromYawPitchRoll(euler.y / Mathf.Rad2Deg, euler.x / Mathf.Rad2Deg, euler.z / Mathf.Rad2Deg)
        };

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) =>
            new Quaternion { value = N.Quaternion.Slerp(a.value, b.value, Math.Clamp(t, 0, 1)) };

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            N.Vector3 turned = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), q.value);
            return new Vector3(turned.X, turned.Y, turned.Z);
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI;

        public static float Atan2(float y, float x) => MathF.Atan2(y, x);

        public static float Min(float a, float b) => MathF.Min(a, b);
    }

    public static class Time
    {
        // 1/60 s unless a test sets another frame time; Scene.New sets it back.
        public static float deltaTime { get; set; } = 1f / 60;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine(message);

        /// <summary>
        /// Draws nothing here; Unity shows the ray in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color blue => new Color(0, 0, 1, 1);
    }

    public enum KeyCode { A, D, E, F, S, W, LeftShift, Mouse0 }

    // What is held, what went down this frame and where the mouse is, set by whoever runs the frames.
    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        /// <summary>
        /// Jumps straight to -1, 0 or 1 here, unlike Unity's smoothed axes; any name but Horizontal
        /// reads S and W.
        /// </summary>
        public static float GetAxis(string axis) =>
            axis == "Horizontal" ? Axis(KeyCode.A, KeyCode.D) : Axis(KeyCode.S, KeyCode.W);

        private static float Axis(KeyCode negative, KeyCode positive) => (GetKey(positive) ? 1 : 0) - (GetKey(negative) ? 1 : 0);
    }

    public class Camera : Behaviour
    {
        public static Camera main =>
            Scene.objects.Where(o => o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault();

        // One unit a pixel, shifted by the camera's x and y.
        public Vector3 ScreenToWorldPoint(Vector3 point) =>
            new Vector3(point.x + transform.position.x, point.y + transform.position.y, point.z);
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// No gravity, mass or collision here: the body only moves by its velocity in Scene.Frame,
        /// while Unity's has a gravity scale of 1 by default.
        /// </summary>
        public Vector3 velocity;
    }

    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Every collider is a circle of this radius here, whatever its type, unlike Unity, where
        /// the shape follows the collider.
        /// </summary>
        public float radius = 0.5f;
    }

    public class CapsuleCollider2D : Collider2D { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
