/*
 * Shield hit area attached to a unit. ShieldRangeSet binds the owner and enables the collider;
 * DirectionSet sets the pose for a facing with the Animation off; AttackSet turns the Animation
 * back on and plays the swing for that side. Any WatchSpear, BowArrow or Stone3 entering the
 * trigger is destroyed through its SpearShieldDestroy, and the first match wins.
 */
using UnityEngine;

public class ShieldRange2 : MonoBehaviour
{
    public Animation m_Animator;

    public BoxCollider2D m_collider;
    [HideInInspector]
    public GameUnit m_Master;

    private Transform Tf;

    public void ShieldRangeSet(GameUnit master)
    {
        m_Master = master;
        if (Tf == null)
        {
            Tf = transform;
        }

		m_collider.enabled = true;
    }

    public void DirectionSet(bool right)
    {
        m_Animator.enabled = false;
        // Facing flips the sign of the collider's y offset and switches the rotation between -100
        // and 100 degrees.
        m_collider.offset = !right ? new Vector2(-0.1f, -0.3f) : new Vector2(-0.1f, 0.3f);
        Tf.localRotation = Quaternion.Euler(new Vector3(0, 0, !right ? -100 : 100));
    }

    public void AttackSet(bool right)
    {
        if (!m_Animator.enabled)
        {
            m_Animator.enabled = true;
        }
        // Stopping before Play restarts the clip even mid-swing.
        m_Animator.Stop();
        m_Animator.Play(!right ? "ShieldAttack2" : "ShieldAttack");
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        CollideCheck(collision);
    }

    private void CollideCheck(Collider2D collision)
    {
        WatchSpear watch = collision.GetComponent<WatchSpear>();
        if (watch != null)
        {
            watch.SpearShieldDestroy();
            return;
        }

        BowArrow bow = collision.GetComponent<BowArrow>();
        if (bow != null)
        {
            bow.SpearShieldDestroy();
            return;
        }

        Stone3 attack = collision.GetComponent<Stone3>();
        if (attack != null)
        {
            attack.SpearShieldDestroy();
            return;
        }
    }
}
