/*
 * Represents one adviser slot in the dictionary grid. AdviserDic.PageBtn calls SetInfo to show it
 * with a sprite loaded by index, and a click passes that index and sprite back to
 * AdviserDic.RightPageSet.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdviserDicIcon : MonoBehaviour
{
    [SerializeField]
    private Image Img_Adviser;
    [HideInInspector]
    public int m_Index;

    public void SetInfo(int index)
    {
        this.gameObject.SetActive(true);
        Img_Adviser.sprite = Func.Instance.LoadSprite("GameScene/UI/Advisor/Adviser_" + index);
        m_Index = index;
    }

    public void IconBtn()
    {
        Mgr.Instance._SfxMgr.PlaySfx(12);
        Mgr.Instance._Adviserdic.RightPageSet(m_Index, Img_Adviser.sprite);
    }

    public void PointerEnter()
    {
        Img_Adviser.material = Mgr.Instance._collector.Mat_Highlight;
    }
    public void PointerExit()
    {
        // Null restores the Image's default material.
        Img_Adviser.material = null;
    }
}
