/*
 * Falling stone strike. DropStoneActive resets the child DropStoneCol with the card's damage and
 * upgrade flag, places the stone at the target x on y = 0, and starts StoneOffC. StoneOffC enables
 * the damaging collider with its explosion animation after 0.5 s and keeps it on for 1.4 s. It
 * then waits 1 s and returns the stone to Pool_DropStone, 2.9 s after the start.
 */
using MEC;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DropStone : MonoBehaviour
{
    [SerializeField] DropStoneCol m_DropCol;
    CoroutineHandle _corMove;
    CoroutineHandle _corDrop;
    Transform Tf;
    GameObject Obj;

    public void DropStoneActive(Card _card, Vector3 pos) 
    {
        if (Tf == null)
        {
            Tf = this.transform;
            Obj = this.gameObject;
        }
        // The collider starts hidden, so nothing takes damage before the drop lands.
        m_DropCol.gameObject.SetActive(false);
        m_DropCol.m_Dmg = (int)_card.m_Info.Effect_ValueA;
        m_DropCol.SetUpgrade(_card.m_Upgrade);
        Tf.position = new Vector3(pos.x,0f, 0f);
        GameMgr.Instance._SfxMgr.PlaySfx(79);
        _corDrop = Timing.RunCoroutine(StoneOffC());
    }
    IEnumerator<float>StoneOffC()
    {
        yield return Timing.WaitForSeconds(0.5f);
        m_DropCol.gameObject.SetActive(true);
        m_DropCol.SetAnimation();
        yield return Timing.WaitForSeconds(1f);
        GameMgr.Instance._SfxMgr.PlaySfx(262);
        yield return Timing.WaitForSeconds(0.4f);
        m_DropCol.gameObject.SetActive(false);
        yield return Timing.WaitForSeconds(1f);
        GameMgr.Instance._PoolMgr.Pool_DropStone.AddObj(this.gameObject);
    }

    private void OnDestroy()
    {
        Timing.KillCoroutines(_corMove);
        Timing.KillCoroutines(_corDrop);
    }

}
