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
            // The fingers' mean distance from their centre, now and a frame before.
            Vector2 now = Vector2.zero, before = Vector2.zero;
            for (int i = 0; i < n; i++)
            {
                now += Input.GetTouch(i).position / n;
                before += (Input.GetTouch(i).position - Input.GetTouch(i).deltaPosition) / n;
            }
            float spreadNow = 0, spreadBefore = 0;
            for (int i = 0; i < n; i++)
            {
                spreadNow += Vector2.Distance(Input.GetTouch(i).position, now);
                spreadBefore += Vector2.Distance(Input.GetTouch(i).position - Input.GetTouch(i).deltaPosition, before);
            }
            if (spreadBefore <= 0) return;
            Vector3 s = transform.localScale * (spreadNow / spreadBefore);
            if (ScaleClamp)
                s = new Vector3(Mathf.Clamp(s.x, ScaleMin.x, ScaleMax.x), Mathf.Clamp(s.y, ScaleMin.y, ScaleMax.y), Mathf.Clamp(s.z, ScaleMin.z, ScaleMax.z));
            transform.localScale = s;
        }
    }
}
