// Stand-in for the Unity engine (not Unity itself): camera, raycasts, touch input, time, screen,
// materials and the log, computed from the scene and from what the host feeds in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A perspective camera with a vertical field of view over Screen's size.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main => Engine.Live<Camera>().FirstOrDefault(c => c.enabled);

        // A screen point as a direction in the camera's space, one unit ahead.
        Vector3 View(float sx, float sy)
        {
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3((sx / Screen.width * 2 - 1) * h * Screen.width / Screen.height, (sy / Screen.height * 2 - 1) * h, 1);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position, transform.rotation * View(p.x, p.y));

        /// <summary>z is the distance along the camera's forward.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + transform.rotation * (View(p.x, p.y) * p.z);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            Vector3 unit = View(Screen.width, Screen.height);
            return new Vector3((v.x / v.z / unit.x + 1) * Screen.width / 2, (v.y / v.z / unit.y + 1) * Screen.height / 2, v.z);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction / Vector3.Magnitude(direction);
        }
    }

    public struct RaycastHit
    {
        public BoxCollider collider;
        public Transform transform => collider.transform;
    }

    /// <summary>A box of size around center, in its transform's local space.</summary>
    public class BoxCollider : Component
    {
        public bool enabled = true;
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        /// <summary>The nearest enabled box on an active object that the ray crosses.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (BoxCollider box in Engine.Live<BoxCollider>().Where(b => b.enabled))
            {
                Vector3 o = box.transform.InverseTransformPoint(ray.origin);
                Vector3 d = box.transform.InverseTransformPoint(ray.origin + ray.direction) - o;
                float near = 0, far = float.MaxValue;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float lo = box.center[i] - box.size[i] / 2, hi = box.center[i] + box.size[i] / 2;
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        if (o[i] < lo || o[i] > hi) far = -1;
                        continue;
                    }
                    float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near < best)
                {
                    best = near;
                    hitInfo.collider = box;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
        /// <summary>1, as on a device that does not measure pressure.</summary>
        public float pressure => 1;
    }

    public static class Input
    {
        /// <summary>Set by the host: the touches that the next frame sees.</summary>
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    /// <summary>A phone held upright.</summary>
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetFloat(string property, float value) => floats[property] = value;
        public void SetColor(string property, Color value) => colors[property] = value;
        public float GetFloat(string property) => floats.GetValueOrDefault(property);
        public Color GetColor(string property) => colors.GetValueOrDefault(property, Color.white);
    }
}
