/*
 * Drives one walking melee enemy through its life. ShowEvent waits, places and resets it, then
 * MoveSet walks it toward x = 0 from whichever side it spawned on. Range alarms switch it to
 * Attack, and Spine animation events close the loop: the start of "attack2" runs the hop
 * coroutine, and its completion re-reads the attack range to either attack again or walk. Within
 * this class, SetHP sets the Death state, which stops both coroutine handles and runs the timed
 * cleanup. _corHandle and _corMove are shared by every state change, so each transition kills both
 * before starting new work.
 */
using UnityEngine;
using System.Collections.Generic;
using MEC;
using Spine.Unity;

/*파일명바꾸지말것 : Enemy_ + 몬스터명 */
public class Enemy_BabyToad : GameUnit {
	//-------Stat-------//
	[Header("-----------STAT----------")] 
	[SerializeField]
	float MoveSpeed;
	[SerializeField]
	float m_AtkDelay;

	//---------Public---------//
	public override void ShowEvent(float time){
		m_Update = true;
		_corHandle = Timing.RunCoroutine (ShowEventC(time));
	}
	//---------Private---------//
	IEnumerator<float> ShowEventC(float time){
		gameObject.SetActive (false);
		// The random extra 0 to 3 s spreads out enemies shown with the same time, and the object
		// stays inactive until then.
		yield return Timing.WaitForSeconds (time + UnityEngine.Random.Range(0f, 3f));
		// The side flag comes from x before repositioning, so the unit keeps the side it was
		// already on.
		m_Tf.position = GameMgr.Instance._WaveMgr.GetReadyPos (m_Index, (m_Tf.position.x > 0f));
		m_Box2d.enabled = true;
		m_Outline = false;
		gameObject.SetActive (true);
		m_MeshRender.enabled = true;
		m_SpineAni.skeleton.SetColor (new Color (1f, 1f, 1f, 1f));
		m_AttackRange.AttackRangeSet (this);
		m_Wall = null;
		m_Enemy = null;
		// A MoveSpeed left at 0 falls back to 1.5.
		m_MoveSpeed = MoveSpeed == 0f ? 1.5f : MoveSpeed;
		m_HealEffect.transform.localPosition = new Vector3 (m_Tf.position.x > 0f ? 0.2f : -0.2f, 0.3f, -1.6f);
		m_UnitHeal.Init (m_SpineAni.skeleton.flipX ? -0.1f : 0.1f);
		m_UnitDmg.Init (m_SpineAni.skeleton.flipX ? -0.1f : 0.1f);
		m_State = UnitState.Walk;
		m_SpineAni.AnimationState.SetAnimation (0, "run", true);
		// Start leads to StartEvent when an animation begins, and Complete leads to CompleteEvent,
		// which re-checks the range after each attack.
		m_SpineAni.AnimationState.Start += delegate {
			this.StartEvent ();
		};
		m_SpineAni.AnimationState.Complete += delegate {
			CompleteEvent ();
		};
		MoveSet ();
		BuffSet ();
		GameMgr.Instance._AlarmMgr.MakeEnemyAlarm (1);
	}
	void BuffSet(){
		if (m_Tf.position.x > 0f) {
			m_Buff.Tf.localPosition = new Vector3 (-0.2f, m_Buff.Tf.localPosition.y, 0f);
		} else {
			m_Buff.Tf.localPosition = new Vector3 (0.2f, m_Buff.Tf.localPosition.y, 0f);
		}
	}
	public override void MoveSet(){
		if (!m_State.Equals (UnitState.Death)) {
			Timing.KillCoroutines (_corHandle);
			Timing.KillCoroutines (_corMove);
			m_State = UnitState.Walk;
			m_SpineAni.skeleton.flipX = m_Tf.position.x > 0f ? true : false;
			m_SpineAni.AnimationState.SetAnimation (0, "run", true);
			// The velocity points toward x = 0 and is scaled by the buff speed. For example, at x
			// = 4 with speed 1.5 and a buff value of 1, the vector is (-1.5, 0).
			_corMove = Func.Instance.cocos2d.MoveToR_Loop (new Vector2 (m_Tf.position.x > 0f ? m_MoveSpeed * m_Buff.GetSpdValue() * -1f : m_MoveSpeed * m_Buff.GetSpdValue() * 1f, 0f), 1f, ref obj);
		}
	}
	/// <summary>
	/// The empty override means stun calls have no effect on this unit.
	/// </summary>
	public override void StunSet(float time, GameUnit _unit){	}
	public override void AttackSet(){
		if (m_State != UnitState.Death && m_State != UnitState.Push) {
			Timing.KillCoroutines (_corHandle);
			Timing.KillCoroutines (_corMove);
			m_State = UnitState.Attack;
			if (m_Enemy != null) {
				// Facing follows the enemy unit first, then the wall, then the building, and flipX
				// true means facing left.
				m_SpineAni.skeleton.flipX = (m_Enemy.m_Tf.position.x < m_Tf.position.x) ? true : false;
			} else if (m_Wall != null) {
				m_SpineAni.skeleton.flipX = (m_Wall.m_Tf.position.x < m_Tf.position.x) ? true : false;
			} else if (m_Building != null) {
				m_SpineAni.skeleton.flipX = (m_Building.m_Tf.position.x < m_Tf.position.x) ? true : false;
			}
			m_SpineAni.AnimationState.SetAnimation (0, "attack2", false);
		}
	}
	public override void RangeAlarm(GameUnit _unit){
		// An existing target is kept, but AttackSet still runs and restarts "attack2".
		if (m_Enemy == null) {
			m_Enemy = _unit;
		}
		AttackSet ();
	}
	public override void SetHP(int value){
		// Calls made after death, or once HP is at or below zero, are ignored, so a killing blow
		// starts UnitDeathC only once.
		if (m_State != UnitState.Death && m_HP > 0) {
			// A value of zero counts as healing and shows a heal number of 0.
			if (value < 0) {
				m_UnitDmg.ActiveDmg (value * -1);
			} else {
				m_UnitHeal.ActiveDmg (value);
			}
			m_HP += value;
			if (m_MaxHP < m_HP) {
				m_HP = m_MaxHP;
			}
			// The red blink plays only on hits the unit survives; a lethal hit goes straight to
			// the death path.
			if (value < 0 && m_HP > 0) {
				HitBlink (ColorType.Red, 1);
			}
			if (m_HP <= 0) {
				m_State = UnitState.Death;
				Timing.KillCoroutines (_corHandle);
				Timing.KillCoroutines (_corMove);
				Timing.RunCoroutine (UnitDeathC());
			}
		}
	}
	IEnumerator<float> UnitDeathC(){
		m_Buff.AllBuffOff ();
		// The unit leaves List_Enemy at once, before the 2 s fade wait.
		GameMgr.Instance._WaveMgr.List_Enemy.Remove (this);
		m_Update = false;
		m_HealEffect.AllEffectOff ();
		GameMgr.Instance._GoldUI.GetEnemyGold (this);
		GameMgr.Instance._BEffectMgr.AcitveDeathEffect (m_Tf.position);
		m_Box2d.enabled = false;
		m_AttackRange.m_BoxCollider.enabled = false;
		GameMgr.Instance._SfxMgr.PlaySfx (137);
		Func.Instance.cocos2d.FadeOut (0.5f, 0f, ref m_SpineAni);
		GameMgr.Instance._RewardUI.EnemyDeathCheck ();
		yield return Timing.WaitForSeconds (2f);
		GameMgr.Instance._WaveMgr.ListIncludeCheck (this);
		GameMgr.Instance._RewardUI.RewardCheck (this);
		GameMgr.Instance._EventMgr.m_EnemyKillNum++;
	}
	public void StartEvent(){
		if (m_State == UnitState.Attack) {
			if (m_Enemy != null || m_Wall !=null || m_Building != null) {
				_corHandle = Timing.RunCoroutine (AttackCheckC ());
			} else {
				MoveSet ();
			}
		}
	}
	public override void AttackCheck(){
		base.AttackCheck ();
	}
	IEnumerator<float> AttackCheckC(){
		// The hop goes in the facing direction. With flipX false and x = 2, it arcs through (2.25,
		// -0.8) to (2.5, -1.7) over m_AtkDelay.
		if (!m_SpineAni.skeleton.flipX) {
			_corMove = Func.Instance.cocos2d.BezierMove (m_AtkDelay, m_Tf.position,
				new Vector3 (m_Tf.position.x + 0.25f, -0.8f, m_Tf.position.z),
				new Vector3 (m_Tf.position.x + 0.5f, -1.7f, m_Tf.position.z), 2, ref obj);
		} else {
			_corMove = Func.Instance.cocos2d.BezierMove (m_AtkDelay, m_Tf.position,
				new Vector3 (m_Tf.position.x - 0.25f, -0.8f, m_Tf.position.z),
				new Vector3 (m_Tf.position.x - 0.5f, -1.7f, m_Tf.position.z), 2, ref obj);
		}
		GameMgr.Instance._SfxMgr.PlaySfx (136);
		yield return Timing.WaitForSeconds(m_AtkDelay);
		// The return arc mirrors the hop from the new position, for example from 2.5 back through
		// 2.25 to 2.0, so a completed hop leaves no net shift.
		Timing.KillCoroutines (_corMove);
		if (m_SpineAni.skeleton.flipX) {
			_corMove = Func.Instance.cocos2d.BezierMove (m_AtkDelay, m_Tf.position,
				new Vector3 (m_Tf.position.x + 0.25f, -0.8f, m_Tf.position.z),
				new Vector3 (m_Tf.position.x + 0.5f, -1.7f, m_Tf.position.z), 0, ref obj);
		} else {
			_corMove = Func.Instance.cocos2d.BezierMove (m_AtkDelay, m_Tf.position,
				new Vector3 (m_Tf.position.x - 0.25f, -0.8f, m_Tf.position.z),
				new Vector3 (m_Tf.position.x - 0.5f, -1.7f, m_Tf.position.z), 0, ref obj);
		}
		// The base AttackCheck runs only after the return arc has started.
		AttackCheck ();
	}
	public override void RangeOutAlarm(){
		m_AttackRange.RangeOutCheck ();
		if (m_State == UnitState.Attack) {
			if (m_Enemy == null) {
				// With no current target, the unit walks when nothing is in range, takes the first
				// listed unit if there is one, and otherwise keeps hitting the wall or building.
				if (m_AttackRange.List_AttackUnit.Count == 0 && m_Wall == null && m_Building == null) {
					MoveSet ();
				} else if (m_AttackRange.List_AttackUnit.Count != 0) {
					m_Enemy = m_AttackRange.List_AttackUnit [0];
					AttackSet ();
				} else if (m_Wall != null || m_Building != null) {
					AttackSet ();
				}
			} else {
				AttackSet ();
			}
		}
	}
	public override void CompleteEvent(){
		if (m_State != UnitState.Death) {
			RangeOutAlarm ();
		} 
	}
	void OnDestroy(){
		// Kills every handle, including the base-class ones, so no coroutine touches this object
		// after it is destroyed.
		Timing.KillCoroutines (_corBlink);
		Timing.KillCoroutines (_corDeath);
		Timing.KillCoroutines (_corFade);
		Timing.KillCoroutines (_corFreeFunc);
		Timing.KillCoroutines (_corHandle);
		Timing.KillCoroutines (_corMove);
	}
}
