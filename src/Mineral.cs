/*
 * A clickable mineral that pays gold on each click while the game is not paused, then returns
 * itself to the mineral pool. MineralSet stores the payout and starts a MEC coroutine that fades
 * the sprite in from transparent, waits the given time plus one second, resets the cursor and
 * pools the object. Hovering and clicking switch the cursor to mining, and leaving restores the
 * pointer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class Mineral : MonoBehaviour
{
    [SerializeField]
    SpriteRenderer m_Spr;
    Transform Tf;
    int LifeTime;
    int m_MineralValue;

    void Awake()
    {
        Tf = transform;
    }

    public void MineralSet(int value, float time)
    {
        m_MineralValue = value;
        Timing.RunCoroutine(MineralCoolTimeC(time));
    }

    void OnMouseEnter()
    {
        // A timeScale of exactly 0 counts as paused, so hovering and clicking then do nothing.
        if (!Time.timeScale.Equals(0))
        {
            GameMgr.Instance._CursorMgr.SetCursorState(CursorState.Mining);
        }
    }

    void OnMouseUp()
    {
        if (!Time.timeScale.Equals(0))
        {
            if (GameMgr.Instance._CursorMgr.m_CurState != CursorState.Mining)
                GameMgr.Instance._CursorMgr.SetCursorState(CursorState.Mining);

            GameMgr.Instance._BEffectMgr.ActiveMiningEffect(Input.mousePosition);
            // Integer Random.Range excludes its upper bound, so one of four sound ids, 67 to 70,
            // is played.
            GameMgr.Instance._SfxMgr.PlaySfx(Random.Range(67, 71));
            // Each click pays the full value again, shown just above and right of the mineral.
            GameMgr.Instance._GoldUI.SetGoldValue(m_MineralValue, new Vector3(Tf.position.x + 0.1f, Tf.position.y + 0.4f, Tf.position.z), GoldType.Card);
        }
    }

    void OnMouseExit()
    {
        GameMgr.Instance._CursorMgr.SetCursorState(CursorState.Point);
    }

    IEnumerator<float> MineralCoolTimeC(float time)
    {
        m_Spr.color = Collector.Color_Transparent;
        Func.Instance.cocos2d.FadeIn(1, 1, ref m_Spr);

        yield return Timing.WaitForSeconds(time + 1f);
        GameMgr.Instance._CursorMgr.SetCursorState(CursorState.Point);
        GameMgr.Instance._PoolMgr.Pool_Mineral.AddObj(gameObject);
    }
}
