// Stand-in for the Unity engine's UI, events, event system and scene manager (not Unity): they
// hold what they show, and a button's clicks are raised by the console host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();

        public void Invoke() {
            foreach (var call in calls.ToList()) call();
        }

        /// <summary>A copy whose calls on remapped targets go to the targets' copies.</summary>
        internal UnityEvent Copy(Func<object, object> remap) {
            var copy = (UnityEvent)MemberwiseClone();
            copy.calls = calls.Select(c => c.Target is Object ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), remap(c.Target), c.Method) : c).ToList();
            return copy;
        }
    }
}

namespace UnityEngine.UI {
    using UnityEngine.Events;

    public class Graphic : Behaviour {
        public Color color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic {
        public Sprite sprite;

        public override string Describe() => "image " + (sprite ? sprite.name : "none") + " " + color;
    }

    public class Text : Graphic {
        public string text = "";

        public override string Describe() => "text \"" + text + "\"";
    }

    public struct ColorBlock {
        public Color normalColor;
    }

    public class Selectable : Behaviour {
        public bool interactable = true;
        public ColorBlock colors = new ColorBlock { normalColor = Color.white };

        /// <summary>
        /// Read-only here and always the Image on this same object, unlike Unity, where image is
        /// the target graphic cast to Image and can be set.
        /// </summary>
        public Image image => GetComponent<Image>();
    }

    public class Button : Selectable {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent {
        }

        public override string Describe() => "button " + (interactable ? "interactable " : "not interactable ") + colors.normalColor;
    }
}

namespace UnityEngine.EventSystems {
    public class EventSystem : Behaviour {
        public static EventSystem current;
        public GameObject currentSelectedGameObject;

        public EventSystem() {
            current = this;
        }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
