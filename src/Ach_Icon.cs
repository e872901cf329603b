/*
 * Fills one achievement icon from the achievement table in the current language, grays it while
 * locked, and shows its info box on hover. IconSet must run before PointerEnter, since only
 * IconSet caches the transform that PointerEnter reorders.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ach_Icon : MonoBehaviour
{
    [SerializeField]
    private GameObject Obj_InfoBox;
    [SerializeField]
    private Text Txt_Title;
    [SerializeField]
    private Text Txt_Descript;
    [SerializeField]
    private Image Img_Main;

    private Transform Tf;

    private bool m_Unlock;

    public void IconSet(int num, bool _unlock)
    {
        if (Tf == null)
        {
            Tf = this.transform;
        }
        m_Unlock = _unlock;
        this.gameObject.SetActive(true);
        // Locked icons get the shared grayscale material; unlocked ones clear it back to the
        // default UI material.
        if (!m_Unlock)
        {
            Img_Main.material = Mgr.Instance._collector.Mat_GrayScale;
        }
        else
        {
            Img_Main.material = null;
        }
        Img_Main.sprite = Func.Instance.LoadSprite("Card/illuste/Ach/Acheivment_" + num);
        Txt_Title.text = Mgr.Instance._statis_Ach.m_AchDB.sheets[SaveData.Instance.m_SaveData.LanguageIndex].list[num].Name;
        // The table stores line breaks as a backslash followed by n, so they become real newlines
        // here.
        Txt_Descript.text = Mgr.Instance._statis_Ach.m_AchDB.sheets[SaveData.Instance.m_SaveData.LanguageIndex].list[num].Descript.Replace("\\n", "\n");
    }
    public void PointerEnter()
    {
        // As the last sibling, this icon and its info box draw above the neighbouring icons.
        Tf.SetAsLastSibling();
        Obj_InfoBox.SetActive(true);
    }
    public void PointerExit()
    {
        Obj_InfoBox.SetActive(false);
    }
}
