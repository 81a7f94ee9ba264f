// Stand-in for the Unity engine's UI, events, event system and scene manager
// (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.SceneManagement,
// UnityEngine.Assertions): plain data holders; clicks and typing come from the start (example/).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Plain data holders for the UI, event and scene classes: nothing here draws or answers input
    /// by itself, and reading or loading a scene goes through EngineLoop.
    /// </summary>
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() { return gameObject.activeInHierarchy; }
    }

    public class EventSystem : UIBehaviour
    {
        private static EventSystem system;

        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// Unlike Unity, where this is null while no event system exists, this stub makes one on
        /// first read and keeps it across scene loads.
        /// </summary>
        public static EventSystem current
        {
            get
            {
                if (!system)
                {
                    GameObject go = new GameObject("EventSystem");
                    DontDestroyOnLoad(go);
                    system = go.AddComponent<EventSystem>();
                }
                return system;
            }
        }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = string.Empty;
        public int fontSize = 14;

        /// <summary>Half the font size for each character.</summary>
        public float preferredWidth { get { return text.Length * fontSize * 0.5f; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour { }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        private readonly ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return clicked; } }
    }

    public class InputField : Selectable
    {
        public enum InputType { Standard, AutoCorrect, Password }

        public string text = string.Empty;
        public InputType inputType;
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }

    public class Slider : Selectable
    {
        public float value;
        public float maxValue = 1f;
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }

    public class LayoutElement : UIBehaviour
    {
        public float minHeight;
        public float minWidth;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = EngineLoop.activeScene }; }

        /// <summary>Loads at the end of the frame, as the engine does.</summary>
        public static void LoadScene(string sceneName) { EngineLoop.LoadScene(sceneName); }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert { }
}
