// Stand-in for UnityEngine.UI.Text: keeps the string and sizes.
namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity, no text mesh is built.
    /// </summary>
    public class Text : Graphic
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] int m_ResizeTextMaxSize = 40;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public int resizeTextMaxSize { get { return m_ResizeTextMaxSize; } set { m_ResizeTextMaxSize = value; } }
    }
}
