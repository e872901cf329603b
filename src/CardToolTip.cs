/*
 * Fills a tooltip's title and description from the tooltip sheet for the saved language, where idx
 * starts at 1, so idx 3 reads entry 2. SetToolTip also reparents the tooltip and reads Func's
 * collector, while SetToolTip_ForDic reads Mgr's title dictionary.
 */
using UnityEngine;
using UnityEngine.UI;
public class CardToolTip : MonoBehaviour
{
    [SerializeField]
    Text Txt_Title;
    [SerializeField]
    Text Txt_Description;

    Transform Tf;
    public void SetToolTip(Transform Tf_parent, int idx)
    {
        if (Tf == null)
        {
            Tf = this.transform;
        }
        Tf.SetParent(Tf_parent);
        // SetParent keeps the world transform by default, so local scale and rotation are reset to
        // identity under the new parent.
        Tf.localScale = Vector3.one;
        Tf.localRotation = Quaternion.identity;
        if (Func.Instance._collector != null)
        {
            Txt_Title.text = Func.Instance._collector.m_ToolTipDB.sheets[SaveData.Instance.m_SaveData.LanguageIndex].list[idx - 1].Name;
            Txt_Description.text = Func.Instance._collector.m_ToolTipDB.sheets[SaveData.Instance.m_SaveData.LanguageIndex].list[idx - 1].Description;
        }
    }
    public void SetToolTip_ForDic(int idx)
    {
        Txt_Title.text = Mgr.Instance._titledic.m_ToolTipDB.sheets[SaveData.Instance.m_SaveData.LanguageIndex].list[idx - 1].Name;
        Txt_Description.text = Mgr.Instance._titledic.m_ToolTipDB.sheets[SaveData.Instance.m_SaveData.LanguageIndex].list[idx - 1].Description;
    }
}
