// Stand-in for UnityEngine.UI.Graphic (uGUI base of Image/Text): keeps colour, material, raycast flag.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        static Material s_DefaultMaterial;
        protected Material m_Material;
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

        // Unity returns the default UI material when none is set.
        public static Material defaultGraphicMaterial
        {
            get { if (s_DefaultMaterial == null) s_DefaultMaterial = new Material(); return s_DefaultMaterial; }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
            set { m_Material = value; }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }
}
