// Stand-in for the Unity engine (not Unity itself): the UI widgets and scene loading that the
// scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Scrollbar : Behaviour
    {
        public class ScrollEvent
        {
            readonly List<Action<float>> listeners = new List<Action<float>>();
            public void AddListener(Action<float> call) => listeners.Add(call);
            public void Invoke(float value) => listeners.ForEach(l => l(value));
        }

        public readonly ScrollEvent onValueChanged = new ScrollEvent();
        float current;

        /// <summary>Kept within 0..1; a change calls the listeners.</summary>
        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>From the next frame on, the scene of this build index.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
    }
}
