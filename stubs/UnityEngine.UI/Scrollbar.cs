// Stand-in for UnityEngine.UI.Scrollbar: keeps its value (0..1).
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        public float value { get { return m_Value; } set { m_Value = System.Math.Clamp(value, 0f, 1f); } }
    }
}
