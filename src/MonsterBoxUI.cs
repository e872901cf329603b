/*
 * Represents one monster slot in the monster dictionary. A locked slot shows its lock icon and a
 * black-tinted Spine figure and ignores clicks, while an unlocked one forwards its zero-based kind
 * to MonsterDic.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

public class MonsterBoxUI : MonoBehaviour
{
    public GameObject Obj_Outline;
    public GameObject Obj_Lock;
    public GameObject Obj_RightImg;
    public SkeletonGraphic m_Spine;
    public int m_UnitKind;

    public void SetLock(bool value)
    {
        Obj_Lock.SetActive(value);
        m_Spine.color = (value) ? new Color32(0, 0, 0, 255) : new Color32(255, 255, 255, 255);
    }

    public void PointerClick()
    {
        if(!Obj_Lock.activeSelf)
        {
            Mgr.Instance._SfxMgr.PlaySfx(12);
            Mgr.Instance._mondic.MonsterBoxClick(m_UnitKind - 1);
            // These run after MonsterBoxClick, which clears every outline, so this box's outline
            // stays on.
            Obj_RightImg.gameObject.SetActive(true);
            Obj_Outline.gameObject.SetActive(true);
        }
    }
}
