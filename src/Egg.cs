/*
 * Egg unit with 1 HP that dies on any attack. EggInit picks the sprite by upgrade and resets the
 * egg as a living team unit, and BeAttacked deals 100 damage. SetHP handles death by freeing
 * population, marking the slot and returning the egg to Pool_Egg.
 */
using UnityEngine;

public class Egg : GameUnit
{
    [SerializeField] private SpriteRenderer m_Spr;
    private int m_popcost;

    public void EggInit(bool upgrade, int _pop)
    {
        if(upgrade)
        {
            m_Spr.sprite = Func.Instance.LoadSprite("GameScene/Object/Egg_2");
        }
        else
        {
            m_Spr.sprite = Func.Instance.LoadSprite("GameScene/Object/Egg_1");
        }
        m_popcost = _pop;
        m_Index = UnitKind.Egg;
        m_State = UnitState.Idle;
        m_UnitIndex = UnitIndex.Team;
        if (m_Box2d == null)
        {
            m_Box2d = GetComponent<BoxCollider2D>();
        }
        m_Box2d.enabled = true;
        m_HP = m_MaxHP = 1;
    }
    public override bool BeAttacked(GameUnit unit)
    {
        SetHP(-100);
        return true;
    }
    public override void SetHP(int value)
    {
        // Positive values are ignored, so an egg cannot be healed; 1 HP minus 100 leaves -99.
        if (value < 0 && m_HP > 0)
        {
            m_HP += value;
        }
        // The Death check keeps a later hit from returning the egg to the pool a second time.
        if (m_HP <= 0 && m_State != UnitState.Death)
        {
            if (m_Slot != null)
            {
                GameMgr.Instance._PopUI.SetPopNum(-m_popcost);
                m_Slot.m_SlotOver = true;
            }
            m_State = UnitState.Death;
            m_Box2d.enabled = false;
            GameMgr.Instance._PoolMgr.Pool_Egg.AddObj(this.gameObject);
        }
    }

}
