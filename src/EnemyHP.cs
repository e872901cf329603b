/*
 * Drives an enemy health bar. Init sets the slider range and bar width from the maximum HP and
 * shows the bar, PosUpdate moves it with its enemy, and UpdateHP sets the slider value on the same
 * scale as the maxValue from Init.
 */
using UnityEngine;
using UnityEngine.UI;
using MEC;
public class EnemyHP : MonoBehaviour
{
    public RectTransform RT;
    public Slider m_Slider;
    public Image Img_HP;

    Transform Tf;

    void Awake()
    {
        Tf = transform;
    }

    public void Init(int HP)
    {
        this.m_Slider.maxValue = HP;
        this.m_Slider.value = HP;

        if (Tf == null) Tf = transform;
        // Parks the bar at y 1500. PosUpdate later replaces the whole position, but only once its
        // x differs.
        Tf.position = new Vector3(Tf.position.x, 1500, 0);

        // Up to 100 HP the bar is one unit wide per HP (80 HP gives 80). Above that it uses 0.4
        // per HP with the 4px fill (500 HP gives 200).
        if (HP <= 100)
        {
            Img_HP.sprite = Func.Instance.LoadSprite("GameScene/UI/UI_RectGauge_HP_Fill_10px");
            Img_HP.type = Image.Type.Tiled;
            RT.sizeDelta = new Vector2(HP, RT.sizeDelta.y);
        }
        else
        {
            Img_HP.sprite = Func.Instance.LoadSprite("GameScene/UI/UI_RectGauge_HP_Fill_4px");
            Img_HP.type = Image.Type.Tiled;
            RT.sizeDelta = new Vector2(HP * 0.4f, RT.sizeDelta.y);
        }

        gameObject.SetActive(true);
    }

    public void PosUpdate(Vector3 pos)
    {
        if (Tf.position.x != pos.x) Tf.position = pos;
    }

    public void UpdateHP(float per)
    {
        this.m_Slider.value = per;
    }
}
