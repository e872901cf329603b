/*
 * A stationary target unit that copies its inspector HP into the unit state on Awake.
 */
using UnityEngine;

public class EnemyDummy : GameUnit
{
    [UnityEngine.SerializeField]
    private int HP;
    private void Awake()
    {
        m_Tf = transform;

        m_HP = HP;
        m_Box2d = GetComponent<BoxCollider2D>();
    }
}
