// Stand-in for Lean Touch's LeanScale: a pinch with RequiredFingerCount fingers scales the
// transform by how far the fingers spread since the last frame.
using UnityEngine;

namespace Lean.Touch
{
    public class LeanScale : MonoBehaviour
    {
        public bool IgnoreGuiFingers;
        public int RequiredFingerCount;
        public bool ScaleClamp;
        public Vector3 ScaleMin;
        public Vector3 ScaleMax;

        protected virtual void Update()
        {
            int n = Input.touchCount;
            if (n < 2 || n != RequiredFingerCount) return;
            Vector2[] now = new Vector2[n], before = new Vector2[n];
            for (int i = 0; i < n; i++)
            {
                now[i] = Input.GetTouch(i).position;
                before[i] = now[i] - Input.GetTouch(i).deltaPosition;
            }
            float spreadNow = Spread(now), spreadBefore = Spread(before);
            if (spreadBefore <= 0) return;
            Vector3 s = transform.localScale * (spreadNow / spreadBefore);
            if (ScaleClamp)
                s = new Vector3(Mathf.Clamp(s.x, ScaleMin.x, ScaleMax.x), Mathf.Clamp(s.y, ScaleMin.y, ScaleMax.y), Mathf.Clamp(s.z, ScaleMin.z, ScaleMax.z));
            transform.localScale = s;
        }

        // The fingers' mean distance from their centre.
        static float Spread(Vector2[] points)
        {
            Vector2 centre = Vector2.zero;
            foreach (Vector2 p in points) centre += p / points.Length;
            float sum = 0;
            foreach (Vector2 p in points) sum += Vector2.Distance(p, centre);
            return sum / points.Length;
        }
    }
}
