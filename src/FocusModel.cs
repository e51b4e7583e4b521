/*
 * Requests continuous autofocus from the Vuforia camera on every frame.
 */
using UnityEngine;

public class FocusModel : MonoBehaviour {
    void Update()
    {
        Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
    }
}
