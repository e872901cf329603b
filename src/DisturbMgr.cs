/*
 * Registers itself on GameMgr at Awake and applies disturbance card effects chosen by card index.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DisturbMgr : MonoBehaviour
{
    void Awake()
    {
        GameMgr.Instance._DisturbMgr = this;
    }

    public void DisturbCardCheck(Card _card)
    {
        if (_card.m_Info.Index == 84)
            DisturbEffect84(_card);
        else if (_card.m_Info.Index == 85)
            DisturbEffect85(_card);
    }

    void DisturbEffect84(Card _card)
    {
        // Effect_ValueA is negated, so a value of 2 lowers the population cap by 2.
        GameMgr.Instance._PopUI.MaxPopUpdate(-_card.m_Info.Effect_ValueA);
    }

    void DisturbEffect85(Card _card)
    {

    }
}
