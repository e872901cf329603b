// Stand-in for UnityEngine.UI.Slider: keeps value within min/max.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [SerializeField] float m_MinValue = 0f;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;

        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; m_Value = Clamp(m_Value, m_MinValue, m_MaxValue); } }
        /// <summary>
        /// Clamps only; Unity also raises onValueChanged on a change.
        /// </summary>
        public float value { get { return m_Value; } set { m_Value = Clamp(value, m_MinValue, m_MaxValue); } }

        static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
    }
}
