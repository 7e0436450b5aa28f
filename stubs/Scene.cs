// Stands in for Unity's scene and player loop: one scene of GameObjects and a frame of 1/60 s.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Scene
    {
        private const BindingFlags AnyAccess = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> fresh = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<Object> destroyed = new HashSet<Object>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void New()
        {
            objects.Clear();
            fresh.Clear();
            coroutines.Clear();
            touching.Clear();
            Input.held.Clear();
            Input.down.Clear();
            Input.mousePosition = Vector3.zero;
            Time.deltaTime = 1f / 60;
        }

        // Sets a field by name, a [SerializeField] private one too, as loading a scene does.
        public static void Set(Object target, string field, object value) =>
            target.GetType().GetField(field, AnyAccess).SetValue(target, value);

        /// <summary>
        /// Awake and Start both run here at the next frame, inactive objects included, unlike
        /// Unity, which calls Awake inside AddComponent on an active object.
        /// </summary>
        public static void Frame()
        {
            List<Coroutine> running = coroutines.ToList();
            List<MonoBehaviour> started = fresh.ToList();
            fresh.Clear();
            started.ForEach(behaviour => Send(behaviour, "Awake"));
            started.ForEach(behaviour => Send(behaviour, "Start"));
            foreach (Rigidbody2D body in All<Rigidbody2D>())
                body.transform.position += body.velocity * Time.deltaTime;
            Triggers();
            foreach (MonoBehaviour behaviour in All<MonoBehaviour>())
                if (behaviour.enabled && behaviour.gameObject.activeSelf)
                    Send(behaviour, "Update");
            foreach (Coroutine coroutine in running.Where(coroutines.Contains))
                if (!coroutine.owner.gameObject.activeSelf || !coroutine.Frame())
                    coroutines.Remove(coroutine);
            objects.RemoveAll(destroyed.Contains);
            destroyed.Clear();
            Input.down.Clear();
        }

        internal static List<T> All<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<T>()).ToList();

        // Circles that begin or stop overlapping; a disabled collider or an inactive object leaves.
        private static void Triggers()
        {
            // Any two enabled colliders closer than their summed radii count here, unlike Unity,
            // which needs a Rigidbody2D and a trigger collider.
            List<Collider2D> colliders = All<Collider2D>().Where(c => c.enabled).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (Vector3.Distance(colliders[i].transform.position, colliders[j].transform.position) < colliders[i].radius + colliders[j].radius)
                        now.Add((colliders[i], colliders[j]));
            foreach ((Collider2D a, Collider2D b) in now.Except(touching))
                Touch(a, b, "OnTriggerEnter2D");
            foreach ((Collider2D a, Collider2D b) in touching.Except(now))
                Touch(a, b, "OnTriggerExit2D");
            touching = now;
        }

        private static void Touch(Collider2D a, Collider2D b, string message)
        {
            foreach (MonoBehaviour behaviour in a.gameObject.GetComponents<MonoBehaviour>())
                Send(behaviour, message, b);
            foreach (MonoBehaviour behaviour in b.gameObject.GetComponents<MonoBehaviour>())
                Send(behaviour, message, a);
        }

        // Calls a message by name, whatever its access, as the engine does.
        private static void Send(MonoBehaviour target, string message, params object[] args) =>
            target.GetType().GetMethod(message, AnyAccess)?.Invoke(target, args);
    }
}
