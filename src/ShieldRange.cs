using UnityEngine;

/// <summary>
/// 날아오는 투사체를 막는 방패 범위 클래스
/// </summary>
public class ShieldRange : MonoBehaviour
{
    /// <summary>
    /// 방패 범위 콜라이더
    /// </summary>
    public CapsuleCollider2D m_collider;

    /// <summary>
    /// 유닛의 컴포넌트 가져오기
    /// </summary>
    [HideInInspector]
    public GameUnit m_Master;

    /// <summary>
    /// 범위 설정
    /// </summary>
    public void ShieldRangeSet(GameUnit master)
    {
        // The collider is re-enabled on each spawn because UnitDeathC disables it.
        m_Master = master;
        m_collider.enabled = true;
    }

    //-------- 범위 감지 ----------

    private void OnTriggerEnter2D(Collider2D collision)
    {
        CollideCheck(collision);
    }

    /// <summary>
    /// Each projectile type is checked in turn. The first match is destroyed by the shield and the
    /// method returns, so only one handler runs per collider. Colliders of any other type pass
    /// through.
    /// </summary>
    private void CollideCheck(Collider2D collision)
    {
        WatchSpear _getSpear = collision.GetComponent<WatchSpear>();

        if (_getSpear != null)
        {
            _getSpear.SpearShieldDestroy();
            return;
        }

        BowArrow _getArrow = collision.GetComponent<BowArrow>();

        if(_getArrow != null)
        {
            _getArrow.SpearShieldDestroy();
            return;
        }

        Stone3 _getStone = collision.GetComponent<Stone3>();

        if(_getStone != null)
        {
            _getStone.SpearShieldDestroy();
            return;
        }
    }
}
