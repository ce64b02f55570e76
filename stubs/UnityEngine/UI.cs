// Stand-in for Unity's UI components (UnityEngine.UI) and events (UnityEngine.Events): plain state, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Widgets keep fields only; UnityEvent.Invoke calls a copy of its listeners in the order
    /// added.
    /// </summary>
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize = 14;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}
