/*
 * Once startAggregation is set, eases the local transform each frame toward zero position,
 * identity rotation and unit scale, then clears the flag when all three are reached.
 */
using UnityEngine;

public class aggregation : MonoBehaviour
{
    public bool startAggregation;

    // Update is called once per frame
    void Update()
    {
        if (!startAggregation) return;

        if (transform.localPosition != Vector3.zero)
        {
            // An axis already at zero keeps these zero defaults.
            float x = 0f;
            float y = 0f;
            float z = 0f;
            if (transform.localPosition.x != 0f)
            {
                // Each axis moves by a deltaTime fraction of its distance to zero; at 60 fps, 1
                // becomes about 0.983. A magnitude below 0.01 snaps to 0 so the motion finishes.
                if (Mathf.Abs(transform.localPosition.x) < 0.01f) x = 0f;
                else x = Mathf.Lerp(transform.localPosition.x, 0f, Time.deltaTime);
            }
            if (transform.localPosition.y != 0f)
            {
                if (Mathf.Abs(transform.localPosition.y) < 0.01f) y = 0f;
                else y = Mathf.Lerp(transform.localPosition.y, 0f, Time.deltaTime);
            }
            if (transform.localPosition.z != 0f)
            {
                if (Mathf.Abs(transform.localPosition.z) < 0.01f) z = 0f;
                else z = Mathf.Lerp(transform.localPosition.z, 0f, Time.deltaTime);
            }
            transform.localPosition = new Vector3(x, y, z);
        }

        if (transform.localRotation != Quaternion.identity)
        {
            // Rotation has no snap, so the final check relies on Unity's approximate Quaternion
            // equality to end.
            transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.identity, Time.deltaTime);
        }

        if (transform.localScale != Vector3.one)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, Time.deltaTime);
            // Snaps to one once every axis is within 0.1 of it, ending the slow approach.
            if (Mathf.Abs(transform.localScale.x - 1f) < 0.1f && Mathf.Abs(transform.localScale.y - 1f) < 0.1f
                && Mathf.Abs(transform.localScale.z - 1f) < 0.1f)
                transform.localScale = Vector3.one;
        }

        if (transform.localPosition == Vector3.zero
            && transform.localRotation == Quaternion.identity
            && transform.localScale == Vector3.one)
        {
            // Work stops until something sets the flag again.
            startAggregation = false;
        }
    }
}
