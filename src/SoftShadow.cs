/*
 * Gives a sprite a drop shadow by creating a child object that copies the sprite. The child is
 * drawn with the assigned material one sorting order behind the sprite and placed at Offset.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SoftShadow : MonoBehaviour
{
    public Material Material;

    GameObject _shadow;

    public Vector3 Offset = new Vector3(-0.1f, -0.1f);

    void Start()
    {
        // Create shadow gameObject
        _shadow = new GameObject("Shadow");
        _shadow.transform.parent = transform;
        _shadow.transform.localPosition = Offset;
        _shadow.transform.localRotation = Quaternion.identity;

        var thisSpriteRenderer = GetComponent<SpriteRenderer>();

        // Setup shadow sprite renderer
        var shadowSpriteRenderer = _shadow.AddComponent<SpriteRenderer>();
        // The sprite is copied once at Start, so later sprite changes on the parent are not
        // mirrored.
        shadowSpriteRenderer.sprite = thisSpriteRenderer.sprite;
        shadowSpriteRenderer.material = Material;
        shadowSpriteRenderer.sortingLayerName = thisSpriteRenderer.sortingLayerName;
        shadowSpriteRenderer.sortingOrder = thisSpriteRenderer.sortingOrder - 1;
    }

    void LateUpdate()
    {
        // Reapplied every frame, so changes to Offset at runtime take effect.
        _shadow.transform.localPosition = Offset;
    }
}
