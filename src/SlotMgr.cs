/*
 * Lays out pooled bonus slots in a horizontal row that starts at (400, 1020), with each slot 100
 * units right of the previous one, in list order. SlotSet variants fill a slot from a card, with
 * or without an effect, and EventSlotSet fills one from a title, text, time and sprite path with
 * no card. Each new slot is placed at the current list count and then appended. LineUpList repacks
 * positions after the list changes, and GameOverSet notifies every slot before clearing the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlotMgr : MonoBehaviour
{    
    [SerializeField]
    public MemoryPool Pool_BonusSlot;

    [HideInInspector]
    public List<BonusSlot> List_BSlot = new List<BonusSlot>();

    private Vector3 Pos_SlotStart = new Vector3(400f, 1020f, 0f);

    private void Awake()
    {
        GameMgr.Instance._SlotMgr = this;
    }    
    public void SlotSet(Card _card)
    {
        GameObject BS = Pool_BonusSlot.GetNextObj(new Vector3(0, 0, 0), new Vector3(1, 1, 1));
        // Position comes from the count before Add; the third slot (count 2) goes to x=600.
        BS.transform.localPosition = new Vector3(Pos_SlotStart.x + (List_BSlot.Count * 100), Pos_SlotStart.y, 0);
        BonusSlot _slot = BS.GetComponent<BonusSlot>();

        _slot.SlotSet(_card);

        List_BSlot.Add(_slot);      
    }
    public BonusSlot SlotSet(Card _card, EffectActive ef)
    {
        GameObject BS = Pool_BonusSlot.GetNextObj(new Vector3(0, 0, 0), new Vector3(1, 1, 1));
        BS.transform.localPosition = new Vector3(Pos_SlotStart.x + (List_BSlot.Count * 100), Pos_SlotStart.y, 0);
        BonusSlot _slot = BS.GetComponent<BonusSlot>();

        _slot.SlotSet(_card, ef);

        List_BSlot.Add(_slot);

        return _slot;
    }
    
    public void EventSlotSet(string _title, string _script, float _time, string ill_source, EffectActive ef)
    {
        GameObject BS = Pool_BonusSlot.GetNextObj(new Vector3(0, 0, 0), new Vector3(1, 1, 1));
        BS.transform.localPosition = new Vector3(Pos_SlotStart.x + (List_BSlot.Count * 100), Pos_SlotStart.y, 0);
        BonusSlot _slot = BS.GetComponent<BonusSlot>();

        _slot.Txt_Title.text = _title;
        _slot.Txt_Descript.text = _script;
        _slot.sum_time = _time;
        // The illustration is loaded from the given path through Func.LoadSprite.
        _slot.Img_illuste.sprite = Func.Instance.LoadSprite(ill_source);

        _slot.SlotSet(null, ef);

        List_BSlot.Add(_slot);
    }
    public void LineUpList()
    {
        for(int i = 0; i < List_BSlot.Count; i++)
        {
            // Recomputes every position from its index so the row has no gaps.
            List_BSlot[i].Tf.localPosition = new Vector3(Pos_SlotStart.x + (i * 100), Pos_SlotStart.y, 0);
        }
    }
    public void GameOverSet()
    {
        for (int i = 0; i < List_BSlot.Count; i++)
        {
            List_BSlot[i].GameOverSet();
        }
        // The list is cleared only after each slot's GameOverSet has run.
        List_BSlot.Clear();
    }    
}
