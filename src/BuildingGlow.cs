/*
 * Keeps a secondary glow sprite matched to the building sprite's image and horizontal flip, and
 * toggles whether this object and the secondary object are shown. The secondary renderer is
 * fetched from Obj_SubGlow on the first GlowSet or FlipX call and then reused.
 */
using SpriteGlow;
using UnityEngine;

public class BuildingGlow : MonoBehaviour
{
    public SpriteRenderer Spr_Building;
    public SpriteGlowEffect GlowEffect;
    public GameObject Obj_SubGlow;
    /// <summary>
    /// Null until GlowSet or FlipX first runs.
    /// </summary>
    private SpriteRenderer Spr_SubGlow;

    public void GlowSet(Sprite spr)
    {
        Spr_Building.sprite = spr;
        if (Spr_SubGlow == null)
        {
            Spr_SubGlow = Obj_SubGlow.GetComponent<SpriteRenderer>();
            Spr_SubGlow.sprite = Spr_Building.sprite;
            Spr_SubGlow.flipX = Spr_Building.flipX;
        }
        else
        {
            Spr_SubGlow.sprite = Spr_Building.sprite;
            Spr_SubGlow.flipX = Spr_Building.flipX;
        }

    }

    public void FlipX(bool right)
    {
        Spr_Building.flipX = right;
        if (Spr_SubGlow == null)
        {
            Spr_SubGlow = Obj_SubGlow.GetComponent<SpriteRenderer>();
            Spr_SubGlow.sprite = Spr_Building.sprite;
        }
        else
        {
            Spr_SubGlow.sprite = Spr_Building.sprite;
        }
        Spr_SubGlow.flipX = right;
    }

    public void GlowOn()
    {
        gameObject.SetActive(true);
        // Turning the glow on always starts with the secondary glow hidden; SubGlowSet shows it
        // again.
        Obj_SubGlow.SetActive(false);
    }

    public void GlowOff()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    public void SubGlowSet(bool act)
    {
        // Calls SetActive only when the state would actually change.
        if (Obj_SubGlow.activeSelf != act)
        {
            Obj_SubGlow.SetActive(act);
        }
    }
}
