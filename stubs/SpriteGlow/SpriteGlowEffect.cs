// Stand-in for SpriteGlow.SpriteGlowEffect (sprite outline glow): keeps the glow colour and its SpriteRenderer.
using UnityEngine;

namespace SpriteGlow
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteGlowEffect : MonoBehaviour
    {
        [SerializeField] Color glowColor = Color.white;

        public SpriteRenderer Renderer { get; set; }
        public Color GlowColor { get { return glowColor; } set { glowColor = value; } }

        void Awake()
        {
            if (Renderer == null) Renderer = GetComponent<SpriteRenderer>();
        }
    }
}
