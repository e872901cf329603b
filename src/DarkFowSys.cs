/*
 * Registers itself with GameMgr and shows both fog objects on Awake. FowUpdate slides each fog
 * edge toward the wall manager's current limit over 0.7 seconds.
 */
using UnityEngine;
using MEC;

public class DarkFowSys : MonoBehaviour
{
    [SerializeField]
    private Transform Tf_RightFow;
    [SerializeField]
    private Transform Tf_LeftFow;
    private GameObject Obj_RightFow;
    private GameObject Obj_LeftFow;

    private CoroutineHandle _corRight;
    private CoroutineHandle _corLeft;

    private void Awake()
    {
        GameMgr.Instance._DarkFow = this;
        Obj_RightFow = Tf_RightFow.gameObject;
        Obj_RightFow.SetActive(true);
        Obj_LeftFow = Tf_LeftFow.gameObject;
        Obj_LeftFow.SetActive(true);
    }

    public void FowUpdate()
    {
        // The right fog moves only when the right limit exceeds 10, and the left fog only when the
        // left limit is below -10; otherwise each stays where it was.
        if (GameMgr.Instance._WallMgr.m_RightLimit > 10)
        {
            // Stopping the previous move first keeps two moves from running on the same fog object
            // when FowUpdate is called again within 0.7 seconds.
            Timing.KillCoroutines(_corRight);
            // MoveBy goes to the given position, so the fog edge ends at the wall limit.
            _corRight = Func.Instance.cocos2d.MoveBy(new Vector2(GameMgr.Instance._WallMgr.m_RightLimit, 0), 0.7f, ref Obj_RightFow);
        }
        if (GameMgr.Instance._WallMgr.m_LeftLimit < -10)
        {
            Timing.KillCoroutines(_corLeft);
            _corLeft = Func.Instance.cocos2d.MoveBy(new Vector2(GameMgr.Instance._WallMgr.m_LeftLimit, 0), 0.7f, ref Obj_LeftFow);
        }
    }
}
