// A plain stand-in for the Unity engine's UI: no rendering, no input device. The host clicks a button
// by invoking its onClick.
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) {
            listeners.Add(call);
        }

        public void Invoke() {
            foreach (UnityAction call in listeners.ToArray()) {
                call();
            }
        }
    }
}

namespace UnityEngine.UI {
    public class Button : Component {
        public Events.UnityEvent onClick = new Events.UnityEvent();
        public Image image;
    }

    public class Image : Component {
        public RectTransform rectTransform => (RectTransform)transform;
    }
}

namespace UnityEngine.SceneManagement {
    // Only its namespace is used, by WinDetection; no member is called.
    public static class SceneManager {
    }
}
