/*
 * Builds a card's tooltips from a list of tooltip ids in one of two ways. MakeDicToolTip reuses
 * the fixed array: it hides every entry, then shows and fills the first _list.Count in order.
 * MakeToolTip returns earlier tooltips to the pool, takes one per id from the pool and parents
 * each under this object. It then hides the manager until ToolTipActive(true) is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardToolTipMgr : MonoBehaviour
{
    [SerializeField]
    private CardToolTip[] m_CardTooltip;
    Transform Tf;
    [HideInInspector]
    public List<CardToolTip> List_ToolTip = new List<CardToolTip>();
    public void MakeDicToolTip(List<int> _list)
    {
        for (int i = 0; i < m_CardTooltip.Length; i++)
        {
            m_CardTooltip[i].gameObject.SetActive(false);
        }
            
        // _list may not hold more ids than m_CardTooltip has entries.
        for (int i = 0; i < _list.Count; i++)
        {
            m_CardTooltip[i].gameObject.SetActive(true);
            m_CardTooltip[i].SetToolTip_ForDic(_list[i]);
        }
            
    }
    public void MakeToolTip(List<int> _list)
    {
        if (Tf == null)
        {
            Tf = this.transform;
        }
        Erase();
        for (int i = 0; i < _list.Count; i++)
        {
            List_ToolTip.Add(GameMgr.Instance._PoolMgr.Pool_ToolTip.GetNextObj().
                GetComponent<CardToolTip>());
        }
        for (int i = 0; i < List_ToolTip.Count; i++)
        {
            List_ToolTip[i].SetToolTip(Tf, _list[i]);
        }
        this.gameObject.SetActive(false);
    }
    public void Erase()
    {
        if (List_ToolTip.Count != 0)
        {
            for (int i = 0; i < List_ToolTip.Count; i++)
                GameMgr.Instance._PoolMgr.Pool_ToolTip.AddObjTf(List_ToolTip[i].gameObject);
            List_ToolTip.Clear();
        }
    }
    public void ToolTipActive(bool value)
    {
        this.gameObject.SetActive(value);
    }
}
