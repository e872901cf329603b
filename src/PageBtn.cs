/*
 * Exposes a button's number text, which TitleDic recolors to mark selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageBtn : MonoBehaviour
{
    public Text Txt_Num;
}
