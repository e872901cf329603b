/*
 * Adds an Image on Awake and sets its material's colour to white.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaterialFixer : MonoBehaviour
{
    private void Awake()
    {
        Image img = this.gameObject.AddComponent<Image>();
        img.material.color = Color.white;
    }
}
