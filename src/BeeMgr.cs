/*
 * Launches a swarm of bees from a start point toward a point past the outermost wall on that side,
 * and returns itself to the building manager's pool when done. BeeActive sets the target and
 * starts a move plus _BeeOnC, which activates the bees one by one and pools the swarm if the
 * flight ends without contact. An enemy entering the box collider during the flight stops the
 * move. _BeeActiveC then runs m_ActTime up to m_StunTime, fades the bees and pools the swarm. Each
 * Bee reads these two fields to size its stuns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class BeeMgr : MonoBehaviour
{
    [SerializeField]
    Bee[] m_Bee = null;
    [SerializeField]
    BoxCollider2D m_Box2D;
    Transform Tf;
    GameObject Obj;

    CoroutineHandle _corhandle;
    CoroutineHandle _corMove;
    CoroutineHandle _corOn;
    float m_EndX;
    [HideInInspector]
    public float m_StunTime;
    [HideInInspector]
    public float m_ActTime;
    private void Awake()
    {
        Obj = gameObject;
        Tf = transform;
    }
    public void BeeActive(Vector3 start_pos, float stime)
    {
        m_Box2D.enabled = true;
        m_ActTime = 0f;
        if (Tf == null) { Obj = gameObject; Tf = transform; }

        Tf.position = new Vector3(start_pos.x, start_pos.y, Tf.position.z);

        // Side is judged from x = 0: a start at x > 0 counts as right, which also flips every bee.
        bool right = Tf.position.x > 0f ? true : false;
        if (GameMgr.Instance._BuildingMgr.List_Wall.Count >= 2)
        {
            if (right == true)
            {
                // With two or more walls, the swarm flies 15 units past the last wall in List_Wall
                // when going right, or 15 units before the first wall when going left.
                m_EndX = GameMgr.Instance._BuildingMgr.List_Wall[GameMgr.Instance._BuildingMgr.List_Wall.Count - 1].m_Tf.position.x + 15f;
            }
            else
            {
                m_EndX = GameMgr.Instance._BuildingMgr.List_Wall[0].m_Tf.position.x - 15f;
            }
        }
        else
        {
            if (GameMgr.Instance._BuildingMgr.List_Wall.Count != 0)
            {
                // With one wall, the end is that wall's x pushed 1 unit further from 0, so a wall
                // at -6 gives -7. With no walls, m_EndX keeps its previous value. The sign is then
                // forced to match the side, so -7 becomes 7 for a right-side start.
                m_EndX = GameMgr.Instance._BuildingMgr.List_Wall[0].m_Tf.position.x;
                m_EndX += (m_EndX < 0f) ? -1f : 1f;
            }
            if (right == true)
            {
                m_EndX = (m_EndX < 0f) ? m_EndX * -1f : m_EndX;
            }
            else
            {
                m_EndX = (m_EndX > 0f) ? m_EndX * -1f : m_EndX;
            }
        }

        m_StunTime = stime;

        for (int i = 0; i < m_Bee.Length; i++)
        {
            m_Bee[i].BeeInit(right, this);
        }
        gameObject.SetActive(true);
        // Travel time is half the horizontal distance; from x = 20 to m_EndX = -7 this gives 13.5
        // s.
        float time = Func.Instance.Abs(Tf.position.x - m_EndX) * 0.5f;
        _corMove = Func.Instance.cocos2d.MoveBy(new Vector2(m_EndX, Tf.position.y), time, ref Obj);
        _corOn = Timing.RunCoroutine(_BeeOnC(time));
    }
    IEnumerator<float> _BeeActiveC()
    {
        // Counts elapsed stun time frame by frame; Bee.RangeCheck reads the gap between the two
        // values while this loop runs.
        while (m_ActTime < m_StunTime)
        {
            m_ActTime += Time.deltaTime;
            yield return Timing.WaitForOneFrame;
        }
        for (int i = 0; i < m_Bee.Length; i++)
        {
            m_Bee[i].BeeOff(0.5f);
        }
        yield return Timing.WaitForSeconds(0.5f);
        GameMgr.Instance._BuildingMgr.Pool_BeeMgr.AddObj(Obj);
    }
    IEnumerator<float> _BeeOnC(float time)
    {
        for (int i = 0; i < m_Bee.Length; i++)
        {
            m_Bee[i].gameObject.SetActive(true);
            m_Bee[i].m_Animator.enabled = true;
            yield return Timing.WaitForSeconds(0.2f);
        }
        // Bee activation already used 0.2 s per bee, so only the rest of the flight time is waited
        // before the bees are hidden.
        yield return Timing.WaitForSeconds(time - 0.2f * m_Bee.Length);

        for (int i = 0; i < m_Bee.Length; i++)
        {
            m_Bee[i].gameObject.SetActive(false);
        }
        GameMgr.Instance._BuildingMgr.Pool_BeeMgr.AddObj(Obj);
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        RangeCheck(collision);
    }
    void RangeCheck(Collider2D collision)
    {
        GameUnit unit = collision.gameObject.GetComponent<GameUnit>();
        if (unit == null) { return; }

        if (unit.m_UnitIndex == UnitIndex.Enemy)
        {
            // Only a contact while the move is still running switches to the stun phase. m_Box2D
            // is then disabled so later enemies don't retrigger it, and BeeActive re-enables it on
            // reuse.
            if (_corMove.IsRunning == true)
            {
                Timing.KillCoroutines(_corMove);
                Timing.KillCoroutines(_corOn);
                _corhandle = Timing.RunCoroutine(_BeeActiveC());
            }
            for (int i = 0; i < m_Bee.Length; i++)
            {
                m_Bee[i].m_ResetCheck = true;
            }
            m_Box2D.enabled = false;
        }
    }
    void OnDestroy()
    {
        Timing.KillCoroutines(_corhandle);
        Timing.KillCoroutines(_corOn);
        Timing.KillCoroutines(_corMove);
    }
}
