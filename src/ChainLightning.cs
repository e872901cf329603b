/*
 * Runs a chain-lightning strike as a chain of coroutines. The entry call resets the shared hop
 * counter and the hit list, then starts the first hop. Each hop draws one bolt segment, stuns and
 * damages its target, and after 0.1 s searches for an unhit unit within 1.8 on x to start the next
 * hop from. Obj_Point, Tf_Start and Tf_End are indexed by hop, so each needs one slot per hop up
 * to the nine-hop cap. Each hop hides its own segment when it ends and hands this object back to
 * the effect pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using Kino;

    public class ChainLightning : MonoBehaviour
    {
        [SerializeField] GameObject[] Obj_Point;
        [SerializeField] Transform[] Tf_Start;
        [SerializeField] Transform[] Tf_End;
        /// <summary>
        /// Hop counter shared by every coroutine of one strike. It picks the segment slot a hop
        /// draws in and shortens its stun by 0.1 s per hop.
        /// </summary>
        int m_Index;
        int m_Dmg;

        /// <summary>
        /// Units already hit in the current strike, so a search never picks the same unit twice.
        /// </summary>
        List<GameUnit> list_unit = new List<GameUnit>();

        /// <summary>
        /// dmg is applied at every hop. With single set, only the first target is hit and its
        /// segment hides after 0.4 s. The first hop gets null as its source because it draws from a
        /// fixed height rather than from a previous unit.
        /// </summary>
        public void ActiveChainLightning(GameUnit unit1,int dmg,bool single)
        {
            m_Dmg = dmg;
            list_unit.Clear();
            m_Index = 0;
            GameMgr.Instance._SfxMgr.PlayEffectClip(27);
            Timing.RunCoroutine(ActiveCLC(null,unit1, single));
        }
      
        IEnumerator<float> ActiveCLC(GameUnit unit1,GameUnit unit2, bool single)
        {
            // Captures the slot now, because later hops advance m_Index before this hop hides its
            // segment.
            int s_index = m_Index;
            // Height of the bolt's end above the target's origin, raised for taller unit kinds.
            // For example, a LizardGeneral gets 1.0, and unlisted kinds keep 0.3.
            float plusY = 0.3f;
            if (unit2.m_Index == UnitKind.Enemy4 || unit2.m_Index == UnitKind.WeaselPriest || unit2.m_Index == UnitKind.WeaselShield)
            {
                plusY = 0.5f;
            }
            else if (unit2.m_Index == UnitKind.LizardAxe || unit2.m_Index == UnitKind.LizardBow || unit2.m_Index == UnitKind.LizardMarine)
            {
                plusY = 0.7f;
            }
            else if(unit2.m_Index == UnitKind.LizardGeneral || unit2.m_Index == UnitKind.WeaselKing)
            {
                plusY = 1.0f;
            }
        // On the first hop the bolt drops straight down from y 9 onto the target, and the stun
        // lasts the full 2 s with 20 blinks.
        if (m_Index == 0)
            {
                list_unit.Add(unit2);
                Obj_Point[m_Index].SetActive(true);
                Tf_Start[m_Index].position = new Vector3(unit2.m_Tf.position.x, 9f, 0);
                Tf_End[m_Index].position = new Vector3(unit2.m_Tf.position.x, unit2.m_Tf.position.y + plusY, 0);
                unit2.StunSet(2f, null);
                unit2.HitBlink(ColorType.Blue, 20);
                unit2.SetHP(-m_Dmg);
            }
            else
            {
                list_unit.Add(unit2);

                Obj_Point[m_Index].SetActive(true);
                // Later hops start the bolt 0.5 above the previous target.
                Tf_Start[m_Index].position = new Vector3(unit1.m_Tf.position.x, unit1.m_Tf.position.y + 0.5f, 0f);
                Tf_End[m_Index].position = new Vector3(unit2.m_Tf.position.x, unit2.m_Tf.position.y + plusY, 0);

                // Both branches give the same stun, 2 − 0.1 × hop; hop 3, for example, stuns for
                // 1.7 s.
                if(unit2.m_UnitIndex == UnitIndex.Enemy)
                {
                    unit2.StunSet(2f - m_Index * 0.1f, null);
                }
                else
                {
                    unit2.StunSet(2f - m_Index * 0.1f, null);
                }

                unit2.HitBlink(ColorType.Blue, 10);

                unit2.SetHP(-m_Dmg);
            }

            if (!single)
            {
                yield return Timing.WaitForSeconds(0.1f);

                // Advances the shared counter before the search, so the next hop draws in the next
                // slot.
                m_Index += 1;

                // Allows hops with index 0 through 8. When the counter reaches 9, it resets to 0
                // and the chain stops.
                if (m_Index < 9)
                {
                    GameUnit g_unit1 = null;
                    GameUnit g_unit2 = null;

                    // Takes the first enemy in list order that is unhit and within 1.8 on x, not
                    // the nearest one. A LizardMarine counts only while its 2D box collider is
                    // enabled.
                    for (int ii = 0; ii < GameMgr.Instance._WaveMgr.List_Enemy.Count; ii++)
                    {
                        if (g_unit1 != null)
                            break;

                        if (!list_unit.Contains(GameMgr.Instance._WaveMgr.List_Enemy[ii]))
                        {
                            if (Func.Instance.DistanceX(unit2.m_Tf.position.x,GameMgr.Instance._WaveMgr.List_Enemy[ii].m_Tf.position.x) < 1.8f )
                            {
                                if(GameMgr.Instance._WaveMgr.List_Enemy[ii].m_Index == UnitKind.LizardMarine)
                                {
                                    if (GameMgr.Instance._WaveMgr.List_Enemy[ii].m_Box2d.enabled)
                                    {
                                        g_unit1 = GameMgr.Instance._WaveMgr.List_Enemy[ii];
                                    }
                                }
                                else
                                {
                                    g_unit1 = GameMgr.Instance._WaveMgr.List_Enemy[ii];
                                }
                            }
                        }
                    }

                    // Zombies are searched only when no enemy qualified.
                    if(g_unit1 == null)
                    {
                        for(int jj = 0;jj < GameMgr.Instance._WaveMgr.List_Zombie.Count; jj++)
                        {
                            if (g_unit1 != null)
                                break;

                            if (!list_unit.Contains(GameMgr.Instance._WaveMgr.List_Zombie[jj]))
                            {
                                if (Func.Instance.DistanceX(unit2.m_Tf.position.x,GameMgr.Instance._WaveMgr.List_Zombie[jj].m_Tf.position.x) < 1.8f)
                                {
                                    g_unit1 = GameMgr.Instance._WaveMgr.List_Zombie[jj];
                                }
                            }
                        }
                    }

                    // The player's own units are always searched, independently of the enemy
                    // result.
                    for(int kk = 0;kk < GameMgr.Instance._PoolMgr.List_OurUnit.Count; kk++)
                    {
                        if (g_unit2 != null)
                            break;

                        if (!list_unit.Contains(GameMgr.Instance._PoolMgr.List_OurUnit[kk]))
                        {
                            if (Func.Instance.DistanceX(unit2.m_Tf.position.x,GameMgr.Instance._PoolMgr.List_OurUnit[kk].m_Tf.position.x) < 1.8f)
                            {
                                g_unit2 = GameMgr.Instance._PoolMgr.List_OurUnit[kk];
                            }
                        }
                    }

                    // When both kinds are found, the one closer on x wins. For example, with the
                    // source at x 0, an enemy at 1.5 and an own unit at −0.4, the own unit is
                    // chosen.
                    if(g_unit1 != null && g_unit2 != null)
                    {
                        if(Func.Instance.Abs((unit2.m_Tf.position.x) - (g_unit1.m_Tf.position.x)) > Func.Instance.Abs((unit2.m_Tf.position.x) - (g_unit2.m_Tf.position.x)))
                        {
                            g_unit1 = g_unit2;
                        }
                    }

                    // The next hop starts at once, while this coroutine keeps running until its
                    // own timeout.
                    if (g_unit1 != null)
                    {
                        Timing.RunCoroutine(ActiveCLC(unit2,g_unit1, single));
                    }
                    else if(g_unit2 != null)
                    {
                        Timing.RunCoroutine(ActiveCLC(unit2,g_unit2, single));
                    }
                }
                else
                {
                    m_Index = 0;
                }


                // Hop n waits here 1.9 − 0.1 × (n + 1) s after its 0.1 s pause, so the segments of
                // one chain all vanish about 1.9 s after the strike begins. At the cap the counter
                // has been reset to 0, so the last hop waits the full 1.9 s.
                yield return Timing.WaitForSeconds(1.9f - (m_Index * 0.1f));
            }
            else
            {

                yield return Timing.WaitForSeconds(0.4f);

            }

            // Hides the slot captured at the start of this hop, not the current m_Index.
            Obj_Point[s_index].SetActive(false);
            GameMgr.Instance._PoolMgr.Pool_CL_Effect.AddObj(gameObject);
        }


    }
