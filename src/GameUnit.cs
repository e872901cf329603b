/*
 * Base behaviour for friendly and enemy units in a wave battle. It holds a unit's stats, its
 * target and its MEC coroutine handles, and it resolves combat. CardInfoSet copies a card's
 * numbers into the unit, and ShowEvent resets per-spawn state and registers enemies with the wave
 * manager. When an attack lands, AttackCheck picks a target and calls that target's BeAttacked,
 * which works out the damage from the attacker's kind and state and applies it through the virtual
 * SetHP. Trigger callbacks let a dragged upgrade card pick an enemy, and LateUpdate shows that
 * choice by reapplying an outline material every frame.
 */
using System.Collections;
using System.Collections.Generic;

using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MEC;
using DarkTonic.MasterAudio;
using Spine.Unity;

public class GameUnit : MonoBehaviour
{
    #region Variables
    [Header("--------PUBLIC-------")]
    [SerializeField] public AttackRange m_AttackRange;

    [SerializeField] public SkeletonAnimation m_SpineAni;
    [SerializeField] public MeshRenderer m_MeshRender;
    [SerializeField] public Buff m_Buff;
    [SerializeField] public HealEffect m_HealEffect;
    [SerializeField] public UnitDmg m_UnitDmg;
    [SerializeField] public UnitDmg m_UnitHeal;
    [SerializeField] public UnitHP m_UnitHP;
    [SerializeField] public bool IsRight;
    [HideInInspector] public bool CurRight;
    /// <summary>
    /// Death is also set by UnitStop and GetUnitCard, so it marks any unit that is out of play, not
    /// only a killed one.
    /// </summary>
    [HideInInspector] public UnitState m_State = UnitState.Idle;
    [HideInInspector] public Rigidbody2D m_rd2d;
    [HideInInspector] public BoxCollider2D m_Box2d;
    [HideInInspector] public PolygonCollider2D m_Pol2d;
    [HideInInspector] public GameObject obj;
    [HideInInspector] public Transform m_Tf;
    /// <summary>
    /// These handles are stored so that later calls can kill or pause one specific coroutine, for
    /// example a stun pausing _corHandle but killing _corMove.
    /// </summary>
    [HideInInspector] public CoroutineHandle _corHandle;
    [HideInInspector] public CoroutineHandle _corMove;
    [HideInInspector] public CoroutineHandle _corDeath;
    [HideInInspector] public CoroutineHandle _corStun;
    [HideInInspector] public CoroutineHandle _corFade;
    protected CoroutineHandle _corFreeFunc;

    [HideInInspector] public BezierInfo m_BezInfo;

    [HideInInspector] public SpineInfo m_SpineInfo;

    [HideInInspector] public MoveInfo m_MoveInfo;

    [HideInInspector] public int m_Attack;
    /// <summary>
    /// Set to twice m_Attack in CardInfoSet; BeAttacked uses it for a WeaselKing hit made in the
    /// Attack2 state.
    /// </summary>
    [HideInInspector] public int m_Attack2;
    [HideInInspector] public bool DeathCheck;//System For Kill Event

    [HideInInspector] public Animator m_Animator;

    /// <summary>
    /// The current target. BeAttacked clears the attacker's target once that target has died.
    /// </summary>
    [HideInInspector] public GameUnit m_Enemy;

    /// <summary>
    /// Splits nearly every method into Team and Enemy branches; units start as Enemy.
    /// </summary>
    [HideInInspector] public UnitIndex m_UnitIndex = UnitIndex.Enemy;

    [HideInInspector] public int m_MaxHP;
    [HideInInspector] public int m_HP;

    [HideInInspector] public Wall m_Wall;
    [HideInInspector] public Building m_Building;

    [HideInInspector] public int m_KillNum;
    [HideInInspector] public int m_WaveNum;//For Night Unit Info
    [HideInInspector] public int m_SheetNum;

    [HideInInspector] public int m_Cost;
    /// <summary>
    /// Used as an index into material arrays. Team units index with the negated value, so team
    /// kinds must map to zero or negative ints and enemy kinds to zero or positive ints.
    /// </summary>
    [HideInInspector] public UnitKind m_Index;

    /// <summary>
    /// Only the sign of x is read, in GetRandMovePos, to pick which side of the wall the random
    /// spot leans to.
    /// </summary>
    [HideInInspector] public Vector3 Pos_Save;

    [HideInInspector] public float m_AtkBuf;
    [HideInInspector] public float m_SpdBuf;

    [HideInInspector] public float m_MoveSpeed;

    [HideInInspector] public bool m_Update;
    [HideInInspector] public bool m_Outline;
    [HideInInspector] public bool m_Alarm;
    [HideInInspector] public bool m_Elite;
    [HideInInspector] public int m_Level;

    [HideInInspector] public BonusSlot m_Slot;

    protected CoroutineHandle _corBlink;
    protected CoroutineHandle _corFire;


    protected GameUnit m_KillUnit;
    /// <summary>
    /// Starts as the unit itself in Awake. The team branch of BeAttacked replaces it with the last
    /// attacker.
    /// </summary>
    [HideInInspector] public GameUnit m_KilledUnit;
    [HideInInspector] public bool StunCheck;
    [HideInInspector] public int m_InjectionNum;
    [HideInInspector] public bool m_DelegateCheck;

    [HideInInspector] public StunEffect m_StunEffect;

    /// <summary>
    /// Set when an enemy touches a Wall trigger and cleared on every ShowEvent.
    /// </summary>
    private bool m_WallCollide;

    /// <summary>
    /// Holds the z depth from before OutLineSet(true) pulls the unit to z = -2, so
    /// OutLineSet(false) can put it back.
    /// </summary>
    private float m_zpos;

    //for attack
    private int m_Damage;
    [HideInInspector] public float m_WaveTime;//for night death mark
    [HideInInspector] public bool m_Upgrade;
    [HideInInspector] public int m_CardIndex;
    [HideInInspector] public int m_EternalAtk;
    [HideInInspector] public int m_EternalHP;
    [HideInInspector] public int m_PlusAtk;
    [HideInInspector] public int m_PlusHP;

    #endregion

    #region Unity Functions
    /// <summary>
    /// Caches components once. The mesh starts hidden. The polygon collider is fetched only when
    /// there is no box collider, so at most one of m_Box2d and m_Pol2d is set.
    /// </summary>
    void Awake()
    {
        obj = gameObject;
        m_Tf = transform;
        m_KilledUnit = this;

        m_rd2d = obj.GetComponent<Rigidbody2D>();

        if (m_MeshRender != null)
        {
            m_MeshRender.enabled = false;
        }

        m_Box2d = obj.GetComponent<BoxCollider2D>();
        if (m_Box2d == null)
        {
            m_Pol2d = obj.GetComponent<PolygonCollider2D>();
        }
    }
    #endregion

    #region Virtual Functions

    public virtual void InfoInit()
    {
    }

    /// <summary>
    /// Copies a card's stats into the unit; both HP fields start equal. For example, a card with
    /// m_Atk 12 gives m_Attack 12 and m_Attack2 24. The injection count is reset so that a reused
    /// unit does not carry it over.
    /// </summary>
    public virtual void CardInfoSet(Card _card)
    {
        m_CardIndex = _card.m_Info.Index;
        m_EternalAtk = _card.m_EternalAtk;
        m_EternalHP = _card.m_EternalHp;
        m_PlusAtk = _card.m_PlusAtk;
        m_PlusHP = _card.m_PlusHP;
        m_InjectionNum = 0;
        m_Attack = _card.m_Atk;
        m_Attack2 = m_Attack * 2;
        m_HP = m_MaxHP = _card.m_HP;
        m_AtkBuf = _card.m_Info.Effect_ValueD;
        m_SpdBuf = _card.m_Info.Effect_ValueC;
        m_Upgrade = _card.m_Upgrade;
    }

    /// <summary>
    /// Resets per-spawn state. The ReferenceEquals check covers a call made before Awake has cached
    /// the transform.
    /// </summary>
    public virtual void ShowEvent(float time)
    {
        if (ReferenceEquals(this.m_Tf, null))
        {
            m_Tf = transform;
            obj = gameObject;
        }

        if (!ReferenceEquals(m_UnitHP, null))
        {
            m_UnitHP.InitHP();
            // The HP bar takes a ratio: 30 of 40 HP gives 0.75.
            m_UnitHP.UpdateHp((float)m_HP / (float)m_MaxHP);
        }

        m_Tf.localScale = new Vector3(1f, 1f, 1f);
        m_WallCollide = false;
        m_Update = true;
        StunCheck = false;
        if (!ReferenceEquals(m_Buff, null))
        {
            m_Buff.BuffInit(this);
        }

	    // Enemies other than zombies join the wave's enemy list. Every enemy loses any outline
	    // left from an earlier spawn.
	    if (m_UnitIndex == UnitIndex.Enemy)
	    {
		    if (m_Index != UnitKind.Zombie)
		    {
				GameMgr.Instance._WaveMgr.List_Enemy.Add(this);
		    }

		    OutlineReset();


			// An enemy that spawns with no HP is only logged and reported; it is still spawned.
			if (m_HP <= 0)
            {
				Log_Controller.Log("Error : 무적유닛으로 추정");
				Func.Instance._ErSystem.SaveError("Error : 무적유닛 생성 - " + m_Index);
				
            }
	    }
    }

    /// <summary>
    /// Applies the totem attack-down at most once per unit, using m_TotemCheck, and only while a
    /// totem exists. The totem value is negated into a debuff that lasts 600. If the buff does not
    /// register afterwards, the failure is logged.
    /// </summary>
    public void BuffInit()
    {
	    if (m_UnitIndex == UnitIndex.Enemy && GameMgr.Instance._BuildingMgr.List_Totem.Count != 0)
	    {
		    if (!m_Buff.m_TotemCheck)
		    {
                m_Buff.m_TotemCheck = true;
				m_Buff.BuffSet(BuffIdx.AtkDown, -GameMgr.Instance._BuildingMgr.GetListValue(GameMgr.Instance._BuildingMgr.List_Totem), 600);
			    if (!m_Buff.BufCheck(BuffIdx.AtkDown))
			    {
				    Log_Controller.Log("토템 미적용 버그");
			    }
		    }
	    }
	}

    public virtual void SetDeath()
    { 
    }

    public virtual void SetHP(int value)
    {
    }

    public virtual void IdleSet(float time)
    {
    }

    public virtual void UnitFadeOut()
    {
    }

    public virtual void FreeMove()
    {
    }

    public virtual void FightMove(Wall _wall, bool setback)
    {
    }

    public virtual void BackMoveSet()
    {
    }

    /// <summary>
    /// Applies one hit from unit and returns true when this unit's HP is at or below zero
    /// afterwards. Team and Enemy units follow different damage rules.
    /// </summary>
    public virtual bool BeAttacked(GameUnit unit)
    {
        if (m_UnitIndex.Equals(UnitIndex.Team))
        {
	        // A non-shield ally within 0.5 on x of a living Shield ally passes the hit to that
	        // shield and returns its own HP state, which is unchanged. The Shield itself skips
	        // this loop, so the redirect never chains.
	        if (m_Index != UnitKind.Shield)
	        {
				//체이스 방패에게 닿으면 몬스터 데미지 받는 로직
		        for (int a = 0; a < GameMgr.Instance._PoolMgr.List_OurUnit.Count; a++)
		        {
			        if (GameMgr.Instance._PoolMgr.List_OurUnit[a].m_Index == UnitKind.Shield)
			        {
				        if (GameMgr.Instance._PoolMgr.List_OurUnit[a].m_State != UnitState.Death)
				        {
					        if (Func.Instance.DistanceX(m_Tf.position.x, GameMgr.Instance._PoolMgr.List_OurUnit[a].m_Tf.position.x) < 0.5f)
					        {
						        GameMgr.Instance._PoolMgr.List_OurUnit[a].BeAttacked(unit);
						        return m_HP <= 0 ? true : false;
					        }
				        }
			        }
		        }
	        }

	        // Remembers who hit last. Damage is the attacker's base attack plus its buff bonus.
	        m_KilledUnit = unit;
            m_Damage = unit.m_Attack + unit.m_Buff.GetAtkValue();

			// The first hit from a ranged kind registers the attacker. If this unit is idle,
			// free-moving or dead and is tied to a wall, it also raises the wall UI alarm. This
			// must run before the general add below, or the alarm would never see a new attacker.
			if (unit.m_Index.Equals(UnitKind.Spitter) || unit.m_Index.Equals(UnitKind.Hunter) || unit.m_Index.Equals(UnitKind.DeathSpitter) || unit.m_Index.Equals(UnitKind.LizardBow))
			{
				if (!m_AttackRange.List_RangeUnit.Contains(unit))
				{
					m_AttackRange.List_RangeUnit.Add(unit);
					if (m_State.Equals(UnitState.Idle) || m_State.Equals(UnitState.FreeMove) || m_State.Equals(UnitState.Death))
                    {
                        if (m_Wall != null)
                        {
                            m_Wall.m_WallUI.EnemyAlarm(unit);
                        }

					}
				}
			}

			// Every other attacker is registered once, so the list holds no duplicates.
			if (!m_AttackRange.List_RangeUnit.Contains(unit))
			{
				m_AttackRange.List_RangeUnit.Add(unit);
			}

			if (unit.m_Index == UnitKind.WeaselKing && unit.m_State == UnitState.Attack2)
			{
				m_Damage = unit.m_Attack2 + unit.m_Buff.GetAtkValue();
			}

            // Damage never falls below 1: attack 3 with a buff of -5 gives -2, raised to 1.
            if (m_Damage < 1)
            {
                m_Damage = 1;
            }

			// While the wall is not under repair, its soul is active and it has units, the hit
			// goes to the wall's soul pool instead of this unit's HP.
			if (!ReferenceEquals(m_Wall, null))
			{
				if (m_Wall.m_Repair == false && m_Wall.m_WallUI.m_SoulActive && m_Wall.m_WallUI.List_WallUnit.Count != 0)
				{
					m_Wall.m_WallUI.SoulSetHP(m_Damage, this);
				}
				else
				{
					SetHP(-m_Damage);
				}
			}
			else
			{
				SetHP(-m_Damage);
			}

            // An Enemy7 that kills this unit records it as its kill.
            if (unit.m_Index == UnitKind.Enemy7)
            {
                if (m_State.Equals(UnitState.Death) || m_HP <= 0)
                {
                    unit.m_KillUnit = this;
                }
            }

            if (unit.m_Enemy != null)
            {
                if (unit.m_Enemy.m_HP <= 0 || unit.m_Enemy.m_State.Equals(UnitState.Death))
                {
                    unit.m_Enemy = null;
                }
            }

            // When this unit dies, each living Axe ally within 1.5 on x that is not already raging
            // gets its rage flag. More than one Axe can trigger from the same death.
            if (m_HP <= 0)
			{
				for (int a = 0; a < GameMgr.Instance._PoolMgr.List_OurUnit.Count; a++)
				{
					if (GameMgr.Instance._PoolMgr.List_OurUnit[a].m_Index == UnitKind.Axe)
					{
						var _Axe = GameMgr.Instance._PoolMgr.List_OurUnit[a] as AxeM;
						if (!_Axe.m_RageCheck && _Axe.m_State != UnitState.Death)
						{
							if (Func.Instance.DistanceX(_Axe.m_Tf.position.x, m_Tf.position.x) < 1.5f)
							{
								_Axe.m_RageCheck = true;
							}
						}
					}
				}

			}
            return m_HP <= 0 ? true : false;
        }
        else
        {
            // Enemy branch: the damage multiplier depends on the attacker's kind and state.
            m_Damage = unit.m_Attack + unit.m_Buff.GetAtkValue();
            // Gun and CrossBowM deal full damage in Attack and 10% in Attack2, with a floor of 1
            // (25 becomes 2). In any other state they deal nothing.
            if (unit.m_Index.Equals(UnitKind.Gun) || unit.m_Index.Equals(UnitKind.CrossBowM))
            {
                if (unit.m_State.Equals(UnitState.Attack))
                {
                    SetHP(-m_Damage);
                }
                else if (unit.m_State.Equals(UnitState.Attack2))
                {
                    m_Damage = (int)(m_Damage * 0.1f);
                    SetHP(-(m_Damage < 1 ? 1: m_Damage));
                }
            }
            else if (unit.m_Index.Equals(UnitKind.BowM))
            {
                if (unit.m_Elite)
                {
					m_Damage = (int)(m_Damage * 0.1f);
					SetHP(-(m_Damage < 1 ? 1 : m_Damage));
				}
                else if (unit.m_State.Equals(UnitState.Attack))
                {
					SetHP(-m_Damage);
				}
            }
            else if (unit.m_Index.Equals(UnitKind.Axe))
            {
                if (unit.m_State.Equals(UnitState.Attack))
                {
					SetHP(-(m_Damage < 1 ? 1 : m_Damage));
				}
                else if (unit.m_State.Equals(UnitState.Attack2))
                {
                    SetHP(-(m_Damage < 1 ? 1 : m_Damage) * 3);
                }
            }
            else
            {
                SetHP(-(m_Damage < 1 ? 1 : m_Damage));
            }
            
            if (unit.m_Enemy != null)
            {
                if (m_HP <= 0 || unit.m_Enemy.m_State.Equals(UnitState.Death))
                {
                    unit.m_Enemy = null;
                }
            }

            // A zombie that is not attacking, hit by an attacker with no target, raises RangeAlarm
            // about that attacker.
            if (m_Index == UnitKind.Zombie)
            {
                if (m_State != UnitState.Attack)
                {
                    if (unit.m_Enemy == null)
                    {
                        RangeAlarm(unit);
                    }
                }
            }
            return m_HP <= 0 ? true : false;
        }
    }

    public virtual void MoveReCall()
    { 
    }

    public virtual void StunSet(float time, GameUnit _unit)
    {
    }

    public virtual void AttackSet()
    { 
    }

    public virtual void MoveSet()
    {
    }

    public virtual void MoveSet(GameUnit _unit)
    {
    }

    public virtual void CompleteEvent()
    {
    }

	/// <summary>
	/// Takes a unit off the field: it is marked dead, its movement ends, its coroutines and buffs
	/// stop, it leaves the ally list and its colliders are turned off. Its card's PopCost is given
	/// back to the population count. A Knight also marks its bonus slot as over.
	/// </summary>
	public virtual void GetUnitCard()
	{
        m_State = UnitState.Death;
		if (m_MoveInfo != null)
			m_MoveInfo.end = true;
		Timing.KillCoroutines(_corHandle);
		Timing.KillCoroutines(_corFreeFunc);
		Timing.KillCoroutines(_corStun);
		m_Buff.AllBuffOff();
		GameMgr.Instance._PoolMgr.List_OurUnit.Remove(this);
		m_Box2d.enabled = false;
		m_AttackRange.m_BoxCollider.enabled = false;
		GameMgr.Instance._PopUI.SetPopNum(-GameMgr.Instance._DeckMgr.List_CardDB[m_CardIndex].PopCost);

        if (m_Index == UnitKind.Knight)
        {
            if (m_Slot != null)
            {
                m_Slot.m_SlotOver = true;
            }
        }
	}

	/// <summary>
	/// Picks a random x near the wall, leaning toward the Pos_Save side. For a wall at 5, a
	/// positive Pos_Save.x gives 2..6 and any other value gives 4..8.
	/// </summary>
	public virtual float GetRandMovePos()
    {
        if (m_Wall != null)
        {
            if (Pos_Save.x > 0)
            {
                return Random.Range(m_Wall.m_Tf.position.x - 3f, m_Wall.m_Tf.position.x + 1f);
            }
            else
            {
                return Random.Range(m_Wall.m_Tf.position.x - 1f, m_Wall.m_Tf.position.x + 3f);
            }
        }
        else
        {
            // With no wall assigned, it takes the nearest wall and recurses once, now with m_Wall
            // set. With no wall at all, it picks within ±1 of Pos_Save.x.
            m_Wall = GameMgr.Instance._BuildingMgr.GetShortestWall(m_Tf.position);
            
            if (m_Wall  == null)
            {
                return Random.Range(Pos_Save.x - 1f , Pos_Save.x + 1f);
            }
            return GetRandMovePos();
        }
	}

    /// <summary>
    /// Killing the previous blink first stops two overlapping blinks from leaving the skeleton
    /// tinted.
    /// </summary>
    public virtual void HitBlink(ColorType type, int time = 1)
    {
	    Timing.KillCoroutines(_corBlink);
        _corBlink = Timing.RunCoroutine(HitBlinkC(type, time));

    }

    /// <summary>
    /// Each cycle tints the skeleton for 0.05 s and then restores the basic colour for 0.05 s; time
    /// = 3 flashes for 0.3 s.
    /// </summary>
    IEnumerator<float> HitBlinkC(ColorType type, int time)
    {
        Color _color = new Color();
        if (type == ColorType.Red)
        {
            _color = Collector.Color_Red;
        }else if (type == ColorType.Green)
        {
            _color = Collector.m_Col_Green;
        } else if (type == ColorType.Blue)
        {
            _color = Collector.Color_Blue;
        }
		for (int a = 0; a < time; a++)
		{
			m_SpineAni.skeleton.SetColor(_color);
			yield return Timing.WaitForSeconds(0.05f);
			m_SpineAni.skeleton.SetColor(Collector.Color_Basic);
			yield return Timing.WaitForSeconds(0.05f);
		}
    }

    public virtual void RangeAlarm(GameUnit _unit)
    {
    }

    public virtual void RangeOutAlarm()
    {
    }

	/// <summary>
	/// Dead units do nothing. Both sides call RangeOutCheck before striking.
	/// </summary>
	public virtual void AttackCheck()
    {
	    if (m_State == UnitState.Death)
	    {
		    return;
	    }

		// Team units hit m_Enemy in either attack state; with no target they call CompleteEvent.
		if (m_UnitIndex == UnitIndex.Team)
        {
			m_AttackRange.RangeOutCheck();
			if (m_State == UnitState.Attack)
            {
                if (m_Enemy != null)
                {
                    m_Enemy.BeAttacked(this);
                }
                else if (m_Enemy == null)
                {
					CompleteEvent();

				}
			}
            else if(m_State == UnitState.Attack2)
	        {
                if (m_Enemy != null)
                {
                    m_Enemy.BeAttacked(this);
                }
                else if (m_Enemy == null)
                {
                    CompleteEvent();
                }
            }
		}
        else if(m_UnitIndex == UnitIndex.Enemy)
        {
			m_AttackRange.RangeOutCheck();
			if (m_State == UnitState.Attack)
            {
                if (m_Enemy != null)
                {
                    m_Enemy.BeAttacked(this);

                    // If the target just hit is the range's run unit, both the target and the run
                    // unit are cleared after the blow.
                    if (m_AttackRange.m_RunUnit != null)
                    {
                        if (m_Enemy != null)
                        {
                            if(m_Enemy == m_AttackRange.m_RunUnit)
                            {
                                m_Enemy = null;
                                m_AttackRange.m_RunUnit = null;
                            }
                        }
                    }
                }
                else if (m_Wall != null)
                {
                    m_Wall.BeAttacked(this);
                }
                else if (m_Building != null)
                {
                    m_Building.BeAttacked(this);
                }
            }
        }
    }
    /// <summary>
    /// Freezes enemies only: they are marked dead, their attack and move coroutines stop, and an
    /// idle loop plays; Spitter kinds use "idle3".
    /// </summary>
    public virtual void UnitStop()
	{
		if (m_UnitIndex == UnitIndex.Enemy)
        {
            m_State = UnitState.Death;
	        Timing.KillCoroutines(_corHandle);
	        Timing.KillCoroutines(_corMove);
			if (m_Index != UnitKind.Spitter && m_Index != UnitKind.DeathSpitter)
				m_SpineAni.AnimationState.SetAnimation(0, "idle", true);
			else
				m_SpineAni.AnimationState.SetAnimation(0, "idle3", true);
		}
    }

    /// <summary>
    /// Reapplies the outline material every frame while the unit is updating and outlined, negating
    /// the index for team units.
    /// </summary>
    void LateUpdate()
    {
	    if (m_Update)
	    {
		    if (m_Outline)
		    {
			    if (m_UnitIndex == UnitIndex.Team)
			    {
				    m_MeshRender.material = Func.Instance._collector.Mat_OutlineTeam[(int)m_Index * -1];
			    }
			    else
			    {
					m_MeshRender.material = Func.Instance._collector.Mat_OutlineEnemy[(int)m_Index];
			    }
		    }
	    }
    }

    #endregion

    #region PublicFunction
	void OnTriggerEnter2D(Collider2D collision)
    {
        TriggerCheck(collision);
    }

	/// <summary>
	/// Runs stay checks only while the selected card is one of the three upgradeable skill indices,
	/// so selection can follow a card still held over the unit.
	/// </summary>
	void OnTriggerStay2D(Collider2D collision)
	{
		if (GameMgr.Instance.SelectOfCard != null)
		{
			if (GameMgr.Instance.SelectOfCard.m_Info.Index == 69 || GameMgr.Instance.SelectOfCard.m_Info.Index == 93 || GameMgr.Instance.SelectOfCard.m_Info.Index == 110)
			{
				StayTriggerCheck(collision);
			}
		}
	}

    void OnTriggerExit2D(Collider2D collision)
    {
        TriggerExitCheck(collision);
    }

    /// <summary>
    /// A selected card held above ground height can choose an enemy for the upgrade skills. The
    /// outline moves from the card's previous unit to this one. The early return keeps such a card
    /// from being counted as a wall.
    /// </summary>
    public void TriggerCheck(Collider2D collision)
    {
        Card _card = collision.gameObject.GetComponent<Card>();

        if (!ReferenceEquals(_card, null) && GameMgr.Instance.SelectOfShowCardID == _card.m_ID)
        {
            if (_card.m_Tf.localPosition.y > Defines.GroundHeight)
            {
                if (m_UnitIndex == UnitIndex.Enemy)
                {
                    //강화가 가능한 스킬인지 체크
                    if (_card.m_Info.Index == 69 || _card.m_Info.Index == 93 || _card.m_Info.Index == 110)
                    {
                        //기존에 선택 된 유닛 아웃라인 끄기
                        if (_card.m_Unit != null)
                        {
                            _card.m_Unit.OutlineReset();
                        }
                        //아웃라인 켜주고
                        m_Outline = true;
                        //강화에 선택된 유닛 세팅
                        _card.m_Unit = this;
                    }
                }
                return;
            }
        }

        // An enemy touching a wall trigger notes the contact.
        Wall wall = collision.GetComponent<Wall>();
        if (!ReferenceEquals(wall, null))
        {
            if (m_UnitIndex == UnitIndex.Enemy)
            {
                m_WallCollide = true;
            }
        }
    }

	/// <summary>
	/// Repeats TriggerCheck's selection and wall logic on every stay callback.
	/// </summary>
	public void StayTriggerCheck(Collider2D collision)
	{
		Card _card = collision.gameObject.GetComponent<Card>();

		if (!ReferenceEquals(_card, null) && GameMgr.Instance.SelectOfShowCardID == _card.m_ID)
		{
			if (_card.m_Tf.localPosition.y > Defines.GroundHeight)
			{
		        if (m_UnitIndex == UnitIndex.Enemy)
		        {
                    //강화가 가능한 스킬인지 체크
                    if (_card.m_Info.Index == 69 || _card.m_Info.Index == 93 || _card.m_Info.Index == 110)
		            {
			            //기존에 선택 된 유닛 아웃라인 끄기
			            if (_card.m_Unit != null)
			            {
				            _card.m_Unit.OutlineReset();
			            }
			            //아웃라인 켜주고
			            m_Outline = true;
			            //강화에 선택된 유닛 세팅
			            _card.m_Unit = this;
		            }
		        }
                return;
            }
		}

		Wall wall = collision.GetComponent<Wall>();
		if (!ReferenceEquals(wall, null))
		{
			if (m_UnitIndex == UnitIndex.Enemy)
			{
				m_WallCollide = true;
			}
		}
	}

	/// <summary>
	/// Turning the outline on saves z and moves the unit to z = -2. Turning it off restores z only
	/// if the outline was on. It uses the team material table with a negated index, so it suits
	/// team units.
	/// </summary>
	public void OutLineSet(bool value)
    {
        if (value)
        {
            m_zpos = m_Tf.position.z;
            m_Outline = true;
            m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, -2f);
        }
        else
        {
			if (m_Outline)
			{
				m_Tf.position = new Vector3(m_Tf.position.x, m_Tf.position.y, m_zpos);
				m_Outline = false;
				m_MeshRender.material = Func.Instance._collector.Mat_OriginTeam[(int)m_Index * -1];
			}
        }
    }

    /// <summary>
    /// Clears the selection only when the card had chosen this unit, so leaving some other enemy
    /// keeps the card's current choice.
    /// </summary>
    public void TriggerExitCheck(Collider2D collision)
    {
        Card _card = collision.gameObject.GetComponent<Card>();

        if (_card != null && m_UnitIndex == UnitIndex.Enemy)
        {
            if (m_Outline)
            {
                if (_card.m_Unit == this)
                {
                    OutlineReset();
                    _card.m_Unit = null;
                }
            }
        }
    }

    /// <summary>
    /// Fixed negative values of time encode knockback kinds. The ref time is rewritten to the real
    /// duration, and the return is true for a push. Any other value freezes the unit in the Push
    /// state without moving it, leaves time unchanged and returns false.
    /// </summary>
    public bool EnemyStunSet(ref float time)
    {
        StunCheck = true;
        // An attack coroutine is paused so it can resume; a walking move is killed because the
        // push replaces it.
        if (m_State == UnitState.Attack)
        {
            Timing.PauseCoroutines(_corHandle);
        }
        else if (m_State == UnitState.Walk)
        {
            Timing.KillCoroutines(_corMove);
        }

        bool _isPush = false;
        m_State = UnitState.Push;
        // Setting timeScale to 0 holds the Spine animation on its current frame.
        m_SpineAni.timeScale = 0;
        // -1.111 gives a 0.3 s arc of 1 unit away from x = 0, peaking 0.5 up; a unit at x = -2
        // lands at -3.
        if (time == -1.111f)
        {
            _isPush = true;
            time = 0.3f;

            if (m_Tf.position.x < 0)
            {
                _corMove = Func.Instance.cocos2d.BezierMove(time
                    , m_Tf.position
                    , new Vector3(m_Tf.position.x - 0.5f, m_Tf.position.y + 0.5f, m_Tf.position.z)
                    , new Vector3(m_Tf.position.x - 1f, m_Tf.position.y, m_Tf.position.z), ref obj);
            }
            else
            {
                _corMove = Func.Instance.cocos2d.BezierMove(time
                    , m_Tf.position
                    , new Vector3(m_Tf.position.x + 0.5f, m_Tf.position.y + 0.5f, m_Tf.position.z)
                    , new Vector3(m_Tf.position.x + 1f, m_Tf.position.y, m_Tf.position.z), ref obj);
            }

        }
        else if (time == -2.222f)
        {
            _isPush = true;
            time = 0.2f;
            if (m_Tf.position.x < 0)
            {
                _corMove = Func.Instance.cocos2d.BezierMove(time
                    , m_Tf.position
                    , new Vector3(m_Tf.position.x - 0.2f, m_Tf.position.y + 0.4f, m_Tf.position.z)
                    , new Vector3(m_Tf.position.x - 0.4f, m_Tf.position.y, m_Tf.position.z), ref obj);
            }else
            {
                _corMove = Func.Instance.cocos2d.BezierMove(time
                    , m_Tf.position
                    , new Vector3(m_Tf.position.x + 0.2f, m_Tf.position.y + 0.4f, m_Tf.position.z)
                    , new Vector3(m_Tf.position.x + 0.4f, m_Tf.position.y, m_Tf.position.z), ref obj);
            }
        }
        else if(time == -3.333f || time == -3.334f)
        {
            _isPush = true;

			if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.HeavyArmor))
			{
				if (time == -3.334f)
				{
					_corMove = Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position, new Vector3(m_Tf.position.x - 1.5f, m_Tf.position.y + 1f, m_Tf.position.z), new Vector3(m_Tf.position.x - 3f, m_Tf.position.y, m_Tf.position.z), ref obj);
				}
				else
				{
					_corMove = Func.Instance.cocos2d.BezierMove(0.5f, m_Tf.position, new Vector3(m_Tf.position.x + 1.5f, m_Tf.position.y + 1f, m_Tf.position.z), new Vector3(m_Tf.position.x + 3f, m_Tf.position.y, m_Tf.position.z), ref obj);
				}

				time = 0.5f;
			}
			else
			{
				if (time == -3.334f)
				{
					_corMove = Func.Instance.cocos2d.BezierMove(0.3f, m_Tf.position
                    , new Vector3(m_Tf.position.x - 0.7f, m_Tf.position.y + 0.7f, m_Tf.position.z)
                    , new Vector3(m_Tf.position.x - 1.5f, m_Tf.position.y, m_Tf.position.z), ref obj);
				}
				else
				{
					_corMove = Func.Instance.cocos2d.BezierMove(0.3f, m_Tf.position
                    , new Vector3(m_Tf.position.x + 0.7f, m_Tf.position.y + 0.7f, m_Tf.position.z)
                    , new Vector3(m_Tf.position.x + 1.5f, m_Tf.position.y, m_Tf.position.z), ref obj);

				}
				time = 0.3f;
			}
		}

        return _isPush;
    }

	/// <summary>
	/// Enemies get their plain material back directly. Team units go through OutLineSet(false),
	/// which also restores their z depth.
	/// </summary>
	public void OutlineReset()
	{
		m_Outline = false;
		if (m_UnitIndex == UnitIndex.Enemy)
		{
			m_MeshRender.material = Func.Instance._collector.Mat_OriginEnemy[(int)m_Index];
		}
		else
		{
			OutLineSet(false);
		}
	}

	/// <summary>
	/// Stops the fire coroutine when the object is destroyed so that it does not keep running
	/// against it.
	/// </summary>
	void OnDestroy()
	{
		Timing.KillCoroutines(_corFire);
	}

	#endregion
} 
