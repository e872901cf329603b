/*
 * Bundles a leader box's portrait, glow, lock object and info button.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderBox : MonoBehaviour
{
    public Image Img_Leader;
    public GameObject Obj_Glow;
    public GameObject Obj_Lock;
    public ButtonInfoUI BtnInfoUI;
}
