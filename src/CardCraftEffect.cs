/*
 * Plays a card craft or transmute effect. Each Play method activates this object, starts the
 * matching animator state and turns on its own particle object, and Exit turns the particles and
 * this object back off.
 */
using UnityEngine;

public class CardCraftEffect : MonoBehaviour
{
    [SerializeField]
    private Animator m_Animator;
    [SerializeField]
    private GameObject Obj_CraftParticle;
    [SerializeField]
    private GameObject Obj_TransParticle;
    public void PlayCardChange()
    {
        gameObject.SetActive(true);
        m_Animator.Play("CardEffect_Transmute");

        Obj_TransParticle.SetActive(true);
    }

    public void PlayCardCraft()
    {
        gameObject.SetActive(true);
        m_Animator.Play("CardEffect_Craft");

        Obj_CraftParticle.SetActive(true);
    }
    public void Exit()
    {
        // The null checks let Exit run even if one particle reference is unassigned.
        if (Obj_CraftParticle != null)
        {
            Obj_CraftParticle.SetActive(false);
        }
        if (Obj_TransParticle != null)
        {
            Obj_TransParticle.SetActive(false);
        }
        gameObject.SetActive(false);
    }
}
