// Stand-in for UnityEngine.UI.Button: onClick keeps listeners and Invoke calls them.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        public class ButtonClickedEvent
        {
            readonly List<System.Action> m_Listeners = new List<System.Action>();
            public void AddListener(System.Action call) { m_Listeners.Add(call); }
            public void RemoveAllListeners() { m_Listeners.Clear(); }
            public void Invoke() { foreach (var l in m_Listeners.ToArray()) l(); }
        }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }
}
