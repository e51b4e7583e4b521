// Stand-in for the Unity engine (not Unity itself): its objects, components and transforms, and
// the engine's part in running scripts, with Engine as the host's handle on frames and scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    public class Object
    {
        public string name;
        /// <summary>
        /// This is only a null check, whereas in Unity a destroyed object also converts to false.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;
        public static T FindObjectOfType<T>() => Engine.Live<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        // A RectTransform among the types makes this a UI object, whose transform is one.
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// The string must equal one object's whole name, whereas Unity's Find also accepts a
        /// slash-separated path.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component
        {
            T c = Activator.CreateInstance<T>();
            c.gameObject = this;
            // Unity's serializer gives serialized arrays an empty array.
            for (Type t = typeof(T); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.FieldType.IsArray && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(c) == null)
                        f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
            components.Add(c);
            // Only Awake is sent here, whereas Unity also sends OnEnable to an enabled behaviour
            // at this point.
            if (activeInHierarchy) Engine.Awake(c);
            return c;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Activation sends only Awake, and only to behaviours not yet awoken. Unity also sends
            // OnEnable on activation and OnDisable on deactivation, and neither happens here.
            if (activeInHierarchy) WakeAll(transform);
        }

        static void WakeAll(Transform t)
        {
            if (!t.gameObject.activeSelf) return;
            foreach (Component c in t.gameObject.components.ToList()) Engine.Awake(c);
            foreach (Transform child in t.children.ToList()) WakeAll(child);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.components.OfType<T>().ToArray();

        /// <summary>The first T on this object or the nearest ancestor that has one.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T found) return found;
            return default;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform GetChild(int index) => children[index];

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTransform == null ? v : parentTransform.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = (parentTransform == null ? p : parentTransform.InverseTransformPoint(p)) - localPosition;
            v = Quaternion.Inverse(localRotation) * v;
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        // Keeps the world pose, as Unity's does.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
            }
        }

        public Vector3 forward => rotation * Vector3.forward;

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }

        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    /// <summary>The host's handle on the engine: the scene's objects, its builders, and frames.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        /// <summary>The scene builders by build index, as Unity's build settings list the scenes.</summary>
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int pendingScene = -1;

        internal static IEnumerable<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>();

        internal static void Awake(Component c)
        {
            if (c is Behaviour b && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        /// <summary>Runs one frame: the scene that was asked for, then Start and Update.</summary>
        public static void Frame(float deltaTime)
        {
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                // The old scene's objects are dropped with no OnDisable or OnDestroy message, both
                // of which Unity sends when it unloads a scene.
                objects.Clear();
                scenes[index]();
                Debug.Log("Scene " + index + " loaded");
            }
            Time.deltaTime = deltaTime;
            List<MonoBehaviour> all = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in all)
            {
                if (b.started || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in all)
                if (b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
        }

        // Finds the message by name, whatever its access, as Unity does, and logs what it throws.
        static void Call(Behaviour b, string message)
        {
            for (Type t = b.GetType(); t != typeof(Behaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try { m.Invoke(b, null); }
                catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
                return;
            }
        }
    }
}
