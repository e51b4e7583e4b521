// Stand-in for Vuforia, the AR camera and its marker tracking: the host reports each target's
// status, and the camera keeps its focus mode.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, DETECTED, TRACKED, EXTENDED_TRACKED }

        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        Status status = Status.NO_POSE;

        public string TrackableName => gameObject.name;

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler) => handlers.Add(handler);

        /// <summary>For the host: the camera sees the target with this status. A disabled or
        /// inactive target is not tracked.</summary>
        public void ReportStatus(Status newStatus)
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            Status previous = status;
            status = newStatus;
            foreach (ITrackableEventHandler handler in handlers.ToArray())
                handler.OnTrackableStateChanged(previous, newStatus);
        }
    }

    public class ImageTargetBehaviour : TrackableBehaviour { }

    public class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_CONTINUOUSAUTO }

        public static CameraDevice Instance { get; } = new CameraDevice();
        public FocusMode focusMode { get; private set; }

        public bool SetFocusMode(FocusMode mode)
        {
            if (mode != focusMode) Console.WriteLine("Camera focus: " + mode);
            focusMode = mode;
            return true;
        }
    }
}
