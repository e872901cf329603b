/*
 * Damage area of a dropped stone: each GameUnit entering the trigger loses m_Dmg HP, whatever side
 * it is on. SetUpgrade stores the flag and resets the scale to 1.
 */
using UnityEngine;

public class DropStoneCol : MonoBehaviour
{
    [SerializeField] Animator m_Animator;
    [HideInInspector] public int m_Dmg;
    Transform m_Tf;
    bool m_Upgrade;


    public void SetUpgrade(bool value)
    {
        if (m_Tf == null)
            m_Tf = this.transform;
        m_Upgrade = value;
        m_Tf.localScale = new Vector3(1f, 1f, 1f);
    }
    public void SetAnimation()
    {
        m_Animator.Play("StoneExplosion");
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameUnit unit = collision.GetComponent<GameUnit>();
        if (unit != null)
        {
            unit.SetHP(-m_Dmg);
        }
    }
}
