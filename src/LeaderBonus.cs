/*
 * Keeps icon and text references; its SetEffect method performs no work.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderBonus : MonoBehaviour
{
    [SerializeField]
    private Image Img_Icon;

    [SerializeField]
    private Text Txt_Main;

    public void SetEffect()
    {
    }
}
