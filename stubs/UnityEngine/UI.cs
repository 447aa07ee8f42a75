// Stand-in for the Unity engine (not Unity): the UI components, events and scene loading that the
// game's scripts call.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> m_listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_listeners.Add(call); }

        public void RemoveListener(UnityAction call) { m_listeners.Remove(call); }

        public void RemoveAllListeners() { m_listeners.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction call in m_listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Component
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public struct ColorBlock
    {
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public ColorBlock colors;
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Component
    {
        public string text;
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
        internal static string s_activeScene;

        /// <summary>
        /// The named scene becomes the active one; the objects of the scene that is left end.
        /// </summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }

        public static Scene GetActiveScene() { return new Scene { name = s_activeScene }; }
    }
}
