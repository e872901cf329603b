/*
 * Tracks which advisors the player holds, grants them with their game effects, and takes those
 * effects back. Awake sorts the advisor DB rows into pools of still-obtainable indices, split by
 * rarity and by type. GetAdvisor moves an index out of those pools through RemoveForList, sets its
 * flag in Arr_Advisor, adds and lays out an icon, and then changes the matching systems reached
 * through GameMgr.Instance. DeleteAllAdviser walks the held advisors and undoes each change. The
 * random pickers draw only from the pools that remain, so an advisor already held is not offered
 * again. Awake must run before any other member, since it creates Arr_Advisor and fills the pools.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using MEC;
using UnityEngine;

/// <summary>
/// Each advisor is identified everywhere by (int)Advisor, which is used both as the DB row index
/// and as the Arr_Advisor index.
/// </summary>
public class AdvisorUI : MonoBehaviour
{
	/// <summary>
	/// Sheet 0 holds one row per advisor. Its Rarity (1 to 4), Type (1 to 4), EffectValueA and
	/// EffectValueB drive the pools and the effects.
	/// </summary>
	public Advisor_DB3 m_AdvisorDB;
	
	/// <summary>
	/// Whether this image is enabled also records whether the icon panel is open. BtnClick flips it
	/// and IconLineUp reads it to decide whether icons are active.
	/// </summary>
	[SerializeField] public Image Img_Dir;
	/// <summary>
	/// Shows m_AdNum.
	/// </summary>
	[SerializeField] Text Txt_AdNum;
	[SerializeField] Transform Tf_Parent;
	[SerializeField] GameObject Obj_Pf_AdIcon;
	/// <summary>
	/// Ownership flags indexed by (int)Advisor. Awake sizes the array, so the array stays null
	/// until Awake has run.
	/// </summary>
	[HideInInspector] public bool[] Arr_Advisor;
	/// <summary>
	/// Icons in the order the advisors were gained. IconLineUp places each icon by its position in
	/// this list.
	/// </summary>
	[HideInInspector] public List<AdvisorIcon> List_AdIcon = new List<AdvisorIcon>();
	/// <summary>
	/// Set when HighPriest is granted and cleared in DeleteAllAdviser. Nothing in this class reads
	/// it.
	/// </summary>
	[HideInInspector] public bool m_HighPriest;

	/// <summary>
	/// Four lists, one per rarity (index = Rarity - 1), holding the advisor indices that can still
	/// be drawn. Awake fills them and RemoveForList drains them.
	/// </summary>
	List<int>[] List_Advisor = new List<int>[4];
	
	/// <summary>
	/// Receives every index that RemoveForList takes out of the pools, at the same rarity slot,
	/// with no duplicates.
	/// </summary>
	List<int>[] List_UseAdvisor = new List<int>[4];
	
	/// <summary>
	/// Rarity-split pool of advisors whose Type is 1.
	/// </summary>
	List<int>[] List_ProductAdvisor = new List<int>[4];
	
	List<int>[] List_UseProductAdvisor = new List<int>[4];
	
	/// <summary>
	/// Rarity-split pool of advisors whose Type is 4.
	/// </summary>
	List<int>[] List_AdminAdvisor = new List<int>[4];
	
	List<int>[] List_UseAdminAdvisor = new List<int>[4];
	
	/// <summary>
	/// Rarity-split pool of advisors whose Type is 3.
	/// </summary>
	List<int>[] List_BuildAdvisor = new List<int>[4];
	
	List<int>[] List_UseBuildAdvisor = new List<int>[4];
	
	/// <summary>
	/// Rarity-split pool of advisors whose Type is 2.
	/// </summary>
	List<int>[] List_ArmyAdvisor = new List<int>[4];
	
	List<int>[] List_UseArmyAdvisor = new List<int>[4];
	
	/// <summary>
	/// Every index Awake accepted, whatever its rarity or type. GetAllRandomAdvisor and
	/// GetAllRandomAdvisorIndex draw from it.
	/// </summary>
	List<int> List_AllAdvisor = new List<int>();
	/// <summary>
	/// Count of advisors gained. Only GetAdvisor raises it, and only for an advisor not already
	/// held.
	/// </summary>
	int m_AdNum = 0;
	/// <summary>
	/// Handle of the running Doctor heal loop, kept so DeleteAllAdviser can stop it.
	/// </summary>
	CoroutineHandle _corDoctor;

	/// <summary>
	/// Builds every pool from the DB and registers this instance on GameMgr. Pools are built once,
	/// so the card-unlock checks below use the unlock state at the moment this component wakes.
	/// </summary>
	void Awake()
	{
		// All ten pool arrays have length 4, so one loop allocates every rarity slot.
		for (int a = 0; a < List_Advisor.Length; a++)
		{
			List_Advisor[a] = new List<int>();
			List_UseAdvisor[a] = new List<int>();
			List_ProductAdvisor[a] = new List<int>();
			List_UseProductAdvisor[a] = new List<int>();
			List_AdminAdvisor[a] = new List<int>();
			List_UseAdminAdvisor[a] = new List<int>();
			List_BuildAdvisor[a] = new List<int>();
			List_UseBuildAdvisor[a] = new List<int>();
			List_ArmyAdvisor[a] = new List<int>();
			List_UseArmyAdvisor[a] = new List<int>();
		}

		// Only the first 56 DB rows, at most, are considered for the pools.
		for (int a = 0; a < m_AdvisorDB.sheets[0].list.Count && a < 56; a++)
		{
			// Each test below moves a forward by one row. Some rows are always skipped; others are
			// skipped only when a given card index is not in List_CardUnlock. The tests run top to
			// bottom once per pass. For example, if a is 19 and the card-26 test sends it to 20,
			// the later test for 20 still runs and can move it on to 21. The row a lands on is
			// processed in this same pass.
			if(a == 38) a++;
			if(a == 44 && !GameMgr.Instance._DeckMgr.List_CardUnlock.Contains(126)) a++;
			if(a == 17 && !GameMgr.Instance._DeckMgr.List_CardUnlock.Contains(15)) a++;
			if(a == 19 && !GameMgr.Instance._DeckMgr.List_CardUnlock.Contains(26)) a++;
			if(a == 42) a++;
			if(a == 20 && !GameMgr.Instance._DeckMgr.List_CardUnlock.Contains(71)) a++;
			if(a == 47) a++;
			
			// A rarity from 1 to 4 maps to pool slot 0 to 3. A row with any other rarity enters no
			// rarity pool but is still added to List_AllAdvisor below.
			if (m_AdvisorDB.sheets[0].list[a].Rarity == 1)
			{
				List_Advisor[0].Add(a);
			}
			else if (m_AdvisorDB.sheets[0].list[a].Rarity == 2)
			{
				List_Advisor[1].Add(a);
			}
			else if (m_AdvisorDB.sheets[0].list[a].Rarity == 3)
			{
				List_Advisor[2].Add(a);
			}
			else if (m_AdvisorDB.sheets[0].list[a].Rarity == 4)
			{
				List_Advisor[3].Add(a);
			}
			
			// Type 1 goes to the product pool, 2 to army, 3 to build and 4 to admin. Any other
			// type joins no type pool.
			if (m_AdvisorDB.sheets[0].list[a].Type == 1)
			{
				if (m_AdvisorDB.sheets[0].list[a].Rarity == 1)
				{
					List_ProductAdvisor[0].Add(a);
				}
				else if (m_AdvisorDB.sheets[0].list[a].Rarity == 2)
				{
					List_ProductAdvisor[1].Add(a);
				}
				else if (m_AdvisorDB.sheets[0].list[a].Rarity == 3)
				{
					List_ProductAdvisor[2].Add(a);
				}
				else if (m_AdvisorDB.sheets[0].list[a].Rarity == 4)
				{
					List_ProductAdvisor[3].Add(a);
				}
			}
			else if (m_AdvisorDB.sheets[0].list[a].Type == 2)
			{
				if (m_AdvisorDB.sheets[0].list[a].Rarity == 1)
				{
					List_ArmyAdvisor[0].Add(a);
				}
				else if (m_AdvisorDB.sheets[0].list[a].Rarity == 2)
				{
					List_ArmyAdvisor[1].Add(a);
				}
				else if (m_AdvisorDB.sheets[0].list[a].Rarity == 3)
				{
					List_ArmyAdvisor[2].Add(a);
				}
				else if (m_AdvisorDB.sheets[0].list[a].Rarity == 4)
				{
					List_ArmyAdvisor[3].Add(a);
				}
			}
			else if (m_AdvisorDB.sheets[0].list[a].Type == 3)
			{
				if (m_AdvisorDB.sheets[0].list[a].Rarity == 1)
				{
					List_BuildAdvisor[0].Add(a);
				}
				else if (m_AdvisorDB.sheets[0].list[a].Rarity == 2)
				{
					List_BuildAdvisor[1].Add(a);
				}
				else if (m_AdvisorDB.sheets[0].list[a].Rarity == 3)
				{
					List_BuildAdvisor[2].Add(a);
				}
				else if (m_AdvisorDB.sheets[0].list[a].Rarity == 4)
				{
					List_BuildAdvisor[3].Add(a);
				}
			}
			else if (m_AdvisorDB.sheets[0].list[a].Type == 4)
			{
				if (m_AdvisorDB.sheets[0].list[a].Rarity == 1)
				{
					List_AdminAdvisor[0].Add(a);
				}
				else if (m_AdvisorDB.sheets[0].list[a].Rarity == 2)
				{
					List_AdminAdvisor[1].Add(a);
				}
				else if (m_AdvisorDB.sheets[0].list[a].Rarity == 3)
				{
					List_AdminAdvisor[2].Add(a);
				}
				else if (m_AdvisorDB.sheets[0].list[a].Rarity == 4)
				{
					List_AdminAdvisor[3].Add(a);
				}
			}
			
			// Every row the loop reaches is added here, even one that matched no rarity or type
			// bucket.
			List_AllAdvisor.Add(a);
		}

		// The length is Count + 1, so GetAdvisor's range check accepts indices from 0 through
		// Count.
		Arr_Advisor = new bool[m_AdvisorDB.sheets[0].list.Count+1];
		// Other code, including the achievement checks in GetAdvisor, reaches this object through
		// this singleton field.
		GameMgr.Instance._AdvisorUI = this;
	}

	IEnumerator<float> TestC()
	{
		yield return Timing.WaitForSeconds(5f);
		GetAdvisor(Advisor.Recruiter);
	}
	
	/// <summary>
	/// Opens or closes the icon panel. Img_Dir.enabled flips, and every icon's active state is set
	/// to the new value. With no icons, only the image changes.
	/// </summary>
	public void BtnClick()
	{
		if (!Img_Dir.enabled)
		{
			Img_Dir.enabled = true;
			for (int a = 0; a < List_AdIcon.Count; a++)
				List_AdIcon[a].gameObject.SetActive(true);
		}
		else
		{
			Img_Dir.enabled = false;
			for (int a = 0; a < List_AdIcon.Count; a++)
				List_AdIcon[a].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Undoes the effect of every advisor currently held, following one of two patterns. Value
	/// advisors (Butcher, TaxCollector, Peddler and others) apply the inverse of the amount added
	/// at grant. Flag advisors first clear their Arr_Advisor entry and then ask the dependent
	/// system to recompute, because those systems read AdvisorCheck to decide whether the bonus
	/// applies. Clearing the flag after the recompute would leave the bonus in place.
	/// </summary>
	public void DeleteAllAdviser()
	{
		if (AdvisorCheck(Advisor.Butcher))
		{
			// Inverse of the grant, which added EffectValueA to m_HuntBonusValue.
			GameMgr.Instance._ProductMgr.m_HuntBonusValue -= m_AdvisorDB.sheets[0].list[(int)Advisor.Butcher].EffectValueA;
		}

		if (AdvisorCheck(Advisor.TaxCollector))
		{
			// The grant shortened m_TaxTime by EffectValueA, so this adds it back.
			GameMgr.Instance._GoldUI.m_TaxTime += m_AdvisorDB.sheets[0].list[(int)Advisor.TaxCollector].EffectValueA;
		}

		if (AdvisorCheck(Advisor.TreasureHunter))
		{
			// EffectValueA is stored as a percent. A value of 20 becomes 0.2 here, matching the
			// amount the grant added to the multiplier.
			GameMgr.Instance._RewardUI.m_TreasureGoldMul -= m_AdvisorDB.sheets[0].list[(int)Advisor.TreasureHunter].EffectValueA*0.01f;
		}

		if (AdvisorCheck(Advisor.Chronicler))
		{
			// Chronicler's flag is cleared first, so the draw cost is recomputed without the
			// advisor.
			Arr_Advisor[(int)Advisor.Chronicler] = false;
			GameMgr.Instance._CurDeck.DrawCostUpdate();
		}

		if (AdvisorCheck(Advisor.Peddler))
		{
			// The grant lowered m_discount by EffectValueA percent. With 10 stored, 0.1 is added
			// back.
			GameMgr.Instance._RewardUI.m_discount += m_AdvisorDB.sheets[0].list[(int)Advisor.Peddler].EffectValueA * 0.01f;
		}
		
		if (AdvisorCheck(Advisor.Trainer))
		{
			// The flag is cleared before AllListRefresh so the refreshed lists are built without
			// the Trainer bonus.
			Arr_Advisor[(int)Advisor.Trainer] = false;
			GameMgr.Instance._CurDeck.AllListRefresh();
		}
		
		if (AdvisorCheck(Advisor.LandOwner))
		{
			// The flag is cleared first so the tax value, recomputed by TaxValueUpdate(0), no
			// longer counts LandOwner.
			Arr_Advisor[(int)Advisor.LandOwner] = false;
			GameMgr.Instance._GoldUI.TaxValueUpdate(0);
		}
		
		if (AdvisorCheck(Advisor.Tactician))
		{
			// With the flag cleared, every building reruns StorageCheck(true) without the
			// Tactician effect.
			Arr_Advisor[(int)Advisor.Tactician] = false;
			for (int a = 0; a < GameMgr.Instance._BuildingMgr.List_Building.Count; a++)
			{
				GameMgr.Instance._BuildingMgr.List_Building[a].StorageCheck(true);
			}
		}
		
		if (AdvisorCheck(Advisor.Eschatologist))
		{
			// Both grant changes are undone: the wave wait time gets EffectValueA back, and max
			// population is reduced by passing EffectValueB as a negative amount.
			GameMgr.Instance._WaveMgr.m_BasicWaitTime += m_AdvisorDB.sheets[0].list[(int)Advisor.Eschatologist].EffectValueA;

			GameMgr.Instance._PopUI.MaxPopUpdate(-m_AdvisorDB.sheets[0].list[(int)Advisor.Eschatologist].EffectValueB);
		}

		// QuarterMaster and Woodcutter share this branch because both only affect displayed costs.
		// Both flags are cleared before CostInfoUpdate runs over the show, current, ready and drop
		// card lists.
		if (AdvisorCheck(Advisor.QuarterMaster) || AdvisorCheck(Advisor.Woodcutter))
		{
			Arr_Advisor[(int)Advisor.Woodcutter] = false;
			Arr_Advisor[(int)Advisor.QuarterMaster] = false;
			for (int a = 0; a < GameMgr.Instance._CurDeck.ShowCardList.Count; a++)
			{
				GameMgr.Instance._CurDeck.ShowCardList[a].CostInfoUpdate();
			}
				
			for (int a = 0; a < GameMgr.Instance._CurDeck.CurCardList.Count; a++)
			{
				GameMgr.Instance._CurDeck.CurCardList[a].CostInfoUpdate();
			}
				
			for (int a = 0; a < GameMgr.Instance._CurDeck.ReadyCardList.Count; a++)
			{
				GameMgr.Instance._CurDeck.ReadyCardList[a].CostInfoUpdate();
			}
				
			for (int a = 0; a < GameMgr.Instance._DropDeck.DropCardList.Count; a++)
			{
				GameMgr.Instance._DropDeck.DropCardList[a].CostInfoUpdate();
			}
		}
		
		if (AdvisorCheck(Advisor.Blacksmith))
		{
			// Same flag-then-refresh order as Trainer, so the rebuilt card lists leave out the
			// Blacksmith effect.
			Arr_Advisor[(int)Advisor.Blacksmith] = false;
			GameMgr.Instance._CurDeck.AllListRefresh();
		}

		
		if (AdvisorCheck(Advisor.Commander))
		{
			// Same flag-then-refresh order, so AllListRefresh rebuilds without the Commander
			// effect.
			Arr_Advisor[(int)Advisor.Commander] = false;
			GameMgr.Instance._CurDeck.AllListRefresh();
		}

		if (AdvisorCheck(Advisor.Defector))
		{
			// Counterpart of the DefectorOn call made at grant.
			GameMgr.Instance._WaveMgr.DefectorOff();
		}

		if (AdvisorCheck(Advisor.Sniper))
		{
			// The flag is cleared first, so AttackBoxSet on each Gun unit rebuilds the attack
			// range without the Sniper bonus. Other unit kinds are not touched.
			Arr_Advisor[(int)Advisor.Sniper] = false;
			for (int a = 0; a < GameMgr.Instance._PoolMgr.List_OurUnit.Count; a++)
			{
				if (GameMgr.Instance._PoolMgr.List_OurUnit[a].m_Index == UnitKind.Gun)
				{
					GameMgr.Instance._PoolMgr.List_OurUnit[a].m_AttackRange.AttackBoxSet();
				}
			}
		}

		if (AdvisorCheck(Advisor.HighPriest))
		{
			m_HighPriest = false;
		}

		if (AdvisorCheck(Advisor.Dancer))
		{
			// The flag is cleared so units shown later keep their base speed.
			Arr_Advisor[(int)Advisor.Dancer] = false;
			for (int a = 0; a < GameMgr.Instance._PoolMgr.List_OurUnit.Count; a++)
			{
				// Dividing by the factor the grant multiplied by restores the base speed. With
				// EffectValueA = 20 the factor is 1.2, so a speed of 5 that became 6 returns to 5.
				GameMgr.Instance._PoolMgr.List_OurUnit[a].m_MoveSpeed /= 1 + GetPerValueA(Advisor.Dancer);
			}
		}

		if (AdvisorCheck(Advisor.Teacher))
		{
			// Leader level drops by the amount the grant added. Only the info text is refreshed;
			// the level-up effect played at grant has no counterpart.
			GameMgr.Instance._HeroAbility.m_LeaderLevel -= GetValueA(Advisor.Teacher);
			GameMgr.Instance._HeroAbility.InfoTxtUpdate();
		}
		
		if (AdvisorCheck(Advisor.Settlers))
		{
			// The population multiplier loses EffectValueA percent, then MaxPopUpdate(0)
			// recomputes the cap using it.
			GameMgr.Instance._PopUI.m_PopMulValue -= GetPerValueA(Advisor.Settlers);
			GameMgr.Instance._PopUI.MaxPopUpdate(0);
		}

		if (AdvisorCheck(Advisor.Silent))
		{
			// Both draw changes from the grant are reversed: the extra cards per draw and the
			// added cooldown.
			GameMgr.Instance._CurDeck.m_DrawCardNum -= GetValueA(Advisor.Silent);
			GameMgr.Instance._CurDeck.m_DrawCoolTime -= GetValueB(Advisor.Silent);
		}

		if (AdvisorCheck(Advisor.Messenger))
		{
			// Turns the wave alarm info off and removes the extra warning time the grant added.
			GameMgr.Instance._WaveMgr.m_AlarmInfo = false;
			GameMgr.Instance._WaveMgr.m_AlarmTime -= GetValueA(Advisor.Messenger);
		}
		
		if (AdvisorCheck(Advisor.Doctor))
		{
			// Stops the loop started by AdvisorDoctorC, using the handle saved when Doctor was
			// granted.
			Timing.KillCoroutines(_corDoctor);
		}

		if (AdvisorCheck(Advisor.CorruptOfficial))
		{
			// Takes back the tax change and the product price increase, then refreshes displayed
			// costs on all four card lists so prices match.
			GameMgr.Instance._GoldUI.TaxValueUpdate(-GetValueA(Advisor.CorruptOfficial));
			GameMgr.Instance._FixEvent.m_ProductPlusPrice -= GetValueB(Advisor.CorruptOfficial);
			for (int a = 0; a < GameMgr.Instance._CurDeck.ShowCardList.Count; a++)
			{
				GameMgr.Instance._CurDeck.ShowCardList[a].CostInfoUpdate();
			}
				
			for (int a = 0; a < GameMgr.Instance._CurDeck.CurCardList.Count; a++)
			{
				GameMgr.Instance._CurDeck.CurCardList[a].CostInfoUpdate();
			}
				
			for (int a = 0; a < GameMgr.Instance._CurDeck.ReadyCardList.Count; a++)
			{
				GameMgr.Instance._CurDeck.ReadyCardList[a].CostInfoUpdate();
			}
				
			for (int a = 0; a < GameMgr.Instance._DropDeck.DropCardList.Count; a++)
			{
				GameMgr.Instance._DropDeck.DropCardList[a].CostInfoUpdate();
			}
		}
		
		if (AdvisorCheck(Advisor.Revolutionist))
		{
			// The flag is cleared before TaxResume and the cost refresh. The MouseCost zeroed on
			// grant comes back from the DB base; one-use cards, made free on purpose, stay free.
			Arr_Advisor[(int)Advisor.Revolutionist] = false;
			GameMgr.Instance._GoldUI.TaxResume();
			for (int a = 0; a < GameMgr.Instance._CurDeck.ShowCardList.Count; a++)
			{
				BaseCostBack(GameMgr.Instance._CurDeck.ShowCardList[a]);
				GameMgr.Instance._CurDeck.ShowCardList[a].CostInfoUpdate();
			}
				
			for (int a = 0; a < GameMgr.Instance._CurDeck.CurCardList.Count; a++)
			{
				BaseCostBack(GameMgr.Instance._CurDeck.CurCardList[a]);
				GameMgr.Instance._CurDeck.CurCardList[a].CostInfoUpdate();
			}
				
			for (int a = 0; a < GameMgr.Instance._CurDeck.ReadyCardList.Count; a++)
			{
				BaseCostBack(GameMgr.Instance._CurDeck.ReadyCardList[a]);
				GameMgr.Instance._CurDeck.ReadyCardList[a].CostInfoUpdate();
			}
				
			for (int a = 0; a < GameMgr.Instance._DropDeck.DropCardList.Count; a++)
			{
				BaseCostBack(GameMgr.Instance._DropDeck.DropCardList[a]);
				GameMgr.Instance._DropDeck.DropCardList[a].CostInfoUpdate();
			}
		}
		
		// Worker and Assassin share one branch and are cleared together before CardUpdate, which
		// rebuilds the Effect_ValueC that Worker scaled down from the DB base.
		if (AdvisorCheck(Advisor.Worker) || AdvisorCheck(Advisor.Assassin))
		{
			Arr_Advisor[(int)Advisor.Assassin] = false;
			Arr_Advisor[(int)Advisor.Worker] = false;
			
			for (int a = 0; a < GameMgr.Instance._CurDeck.ShowCardList.Count; a++)
			{
				GameMgr.Instance._CurDeck.ShowCardList[a].CardUpdate();
			}
				
			for (int a = 0; a < GameMgr.Instance._CurDeck.CurCardList.Count; a++)
			{
				GameMgr.Instance._CurDeck.CurCardList[a].CardUpdate();
			}
				
			for (int a = 0; a < GameMgr.Instance._CurDeck.ReadyCardList.Count; a++)
			{
				GameMgr.Instance._CurDeck.ReadyCardList[a].CardUpdate();
			}
				
			for (int a = 0; a < GameMgr.Instance._DropDeck.DropCardList.Count; a++)
			{
				GameMgr.Instance._DropDeck.DropCardList[a].CardUpdate();
			}
		}
	}
	/// <summary>
	/// Gives a card back the MouseCost of its DB tier, unless it is a one-use card.
	/// </summary>
	void BaseCostBack(Card _card)
	{
		// The cost comes from the upgraded or the base card DB, chosen by m_Upgrade, at the card's
		// m_Info.Index.
		if (!_card.m_OneUse)
			_card.m_Info.MouseCost = (_card.m_Upgrade ? GameMgr.Instance._DeckMgr.List_CardUpDB : GameMgr.Instance._DeckMgr.List_CardDB)[_card.m_Info.Index].MouseCost;
	}
	/// <summary>
	/// Linear search over the held icons. Returns the first icon whose m_index equals the advisor,
	/// or null when that advisor is not held.
	/// </summary>
	public AdvisorIcon SearchAdvisor(Advisor _index)
	{
		for (int a = 0; a < List_AdIcon.Count; a++)
		{
			if (List_AdIcon[a].m_index == (int) _index)
			{
				return List_AdIcon[a];
			}
		}

		return null;
	}
	/// <summary>
	/// Grants one advisor. An index outside Arr_Advisor is only logged. An advisor already held is
	/// skipped without any state change, though the achievement checks at the end still run.
	/// </summary>
	public void GetAdvisor(Advisor _index)
	{
		int advNum = (int) _index;
		// The upper bound is Arr_Advisor.Length, which is the DB row count plus one.
		if (advNum >= 0 && advNum < Arr_Advisor.Length)
		{
			if (!Arr_Advisor[(int) _index])
			{
				// DB rarity 1 to 4 becomes pool slot 0 to 3. For example, Rarity 3 removes the
				// index from slot 2 of each pool.
				int rari = m_AdvisorDB.sheets[0].list[(int) _index].Rarity-1;
				RemoveForList(rari, (int) _index);
				Log_Controller.Log("조언자 획득 : " + _index);
				GameMgr.Instance._SfxMgr.PlaySfx(71);
				// m_AdNum is incremented before it is shown, so the first advisor displays "1".
				Txt_AdNum.text = (m_AdNum += 1).ToString();
				// The flag is set before any effect branch runs, so refresh calls below, such as
				// AllListRefresh or DrawCostUpdate, already see this advisor as held.
				Arr_Advisor[(int) _index] = true;
				// The icon is added to List_AdIcon before IconLineUp so the new icon receives a
				// layout slot.
				AdvisorIcon ad = Instantiate(Obj_Pf_AdIcon, Tf_Parent).GetComponent<AdvisorIcon>();
				List_AdIcon.Add(ad);
				ad.IconSet(_index);
				IconLineUp();
				ad.IconMove();
				if (_index == Advisor.Butcher)
				{
					GameMgr.Instance._ProductMgr.m_HuntBonusValue +=
						m_AdvisorDB.sheets[0].list[(int) _index].EffectValueA;
				}
				else if (_index == Advisor.TaxCollector)
				{
					// Shortens the tax interval by EffectValueA; DeleteAllAdviser adds the same
					// amount back.
					GameMgr.Instance._GoldUI.m_TaxTime -= m_AdvisorDB.sheets[0].list[(int) _index].EffectValueA;
				}
				else if (_index == Advisor.TreasureHunter)
				{
					GameMgr.Instance._RewardUI.m_TreasureGoldMul +=
						m_AdvisorDB.sheets[0].list[(int) _index].EffectValueA*0.01f;
				}
				else if (_index == Advisor.Chronicler)
				{
					// Recomputes the draw cost now that the Chronicler flag is set.
					GameMgr.Instance._CurDeck.DrawCostUpdate();
				}
				else if (_index == Advisor.Peddler)
				{
					GameMgr.Instance._RewardUI.m_discount -= m_AdvisorDB.sheets[0].list[(int)_index].EffectValueA*0.01f;
				}
				else if (_index == Advisor.Trainer)
				{
					GameMgr.Instance._CurDeck.AllListRefresh();
				}
				else if (_index == Advisor.LandOwner)
				{
					GameMgr.Instance._GoldUI.TaxValueUpdate(0);
				}
				else if (_index == Advisor.Tactician)
				{
					for (int a = 0; a < GameMgr.Instance._BuildingMgr.List_Building.Count; a++)
					{
						GameMgr.Instance._BuildingMgr.List_Building[a].StorageCheck(true);
					}
				}
				else if (_index == Advisor.Eschatologist)
				{
					GameMgr.Instance._WaveMgr.m_BasicWaitTime -= m_AdvisorDB.sheets[0].list[(int) _index].EffectValueA;

					GameMgr.Instance._PopUI.MaxPopUpdate(m_AdvisorDB.sheets[0].list[(int) _index].EffectValueB);
				}
				else if (_index == Advisor.BladeWorks)
				{
					// Builds a list of EffectValueA copies of one card index and hands it to
					// SendAddCard in a single call.
					List<int> DrawCard = new List<int>();
					for (int a = 0; a < GetValueA(Advisor.BladeWorks); a++)
					{
						DrawCard.Add(30);
					}
					
					GameMgr.Instance._CurDeck.SendAddCard(DrawCard);
				}
				else if (_index == Advisor.QuarterMaster || _index == Advisor.Woodcutter)
				{
					// No value changes here. CostInfoUpdate on every card in the four lists
					// recomputes cost with the new flag.
					for (int a = 0; a < GameMgr.Instance._CurDeck.ShowCardList.Count; a++)
					{
						GameMgr.Instance._CurDeck.ShowCardList[a].CostInfoUpdate();
					}
				
					for (int a = 0; a < GameMgr.Instance._CurDeck.CurCardList.Count; a++)
					{
						GameMgr.Instance._CurDeck.CurCardList[a].CostInfoUpdate();
					}
				
					for (int a = 0; a < GameMgr.Instance._CurDeck.ReadyCardList.Count; a++)
					{
						GameMgr.Instance._CurDeck.ReadyCardList[a].CostInfoUpdate();
					}
				
					for (int a = 0; a < GameMgr.Instance._DropDeck.DropCardList.Count; a++)
					{
						GameMgr.Instance._DropDeck.DropCardList[a].CostInfoUpdate();
					}
				}
				else if (_index == Advisor.Blacksmith)
				{
					GameMgr.Instance._CurDeck.AllListRefresh();
				}
				else if (_index == Advisor.Commander)
				{
					GameMgr.Instance._CurDeck.AllListRefresh();
				}
				else if (_index == Advisor.Recruiter)
				{
					// GetKindIndex(CardType.Army) is called once per card, EffectValueA times, and
					// the whole list is sent together.
					List<int> DrawCard = new List<int>();
					for (int a = 0; a < GetValueA(Advisor.Recruiter); a++)
					{
						DrawCard.Add(GameMgr.Instance._DeckMgr.GetKindIndex(CardType.Army));
					}
					
					GameMgr.Instance._CurDeck.SendAddCard(DrawCard);
				}
				else if (_index == Advisor.Dancer)
				{
					for (int a = 0; a < GameMgr.Instance._PoolMgr.List_OurUnit.Count; a++)
					{
						// Multiplies the speed of units that exist right now; units shown later
						// apply it themselves, and DeleteAllAdviser divides it back out.
						GameMgr.Instance._PoolMgr.List_OurUnit[a].m_MoveSpeed *= 1 + GetPerValueA(Advisor.Dancer);
					}
				}
				else if (_index == Advisor.Watch)
				{
					// Single-card grants such as this one run their loop once and send a
					// one-element list holding a fixed card index.
					List<int> DrawCard = new List<int>();
					for (int a = 0; a < 1; a++)
					{
						DrawCard.Add(2);
					}
					
					GameMgr.Instance._CurDeck.SendAddCard(DrawCard);
				}
				else if (_index == Advisor.Guard)
				{
					List<int> DrawCard = new List<int>();
					for (int a = 0; a < 1; a++)
					{
						DrawCard.Add(12);
					}
					
					GameMgr.Instance._CurDeck.SendAddCard(DrawCard);
				}
				else if (_index == Advisor.Shield)
				{
					List<int> DrawCard = new List<int>();
					for (int a = 0; a < 1; a++)
					{
						DrawCard.Add(15);
					}
					
					GameMgr.Instance._CurDeck.SendAddCard(DrawCard);
				}
				else if (_index == Advisor.Lancer)
				{
					List<int> DrawCard = new List<int>();
					for (int a = 0; a < 1; a++)
					{
						DrawCard.Add(126);
					}
					
					GameMgr.Instance._CurDeck.SendAddCard(DrawCard);
				}
				else if (_index == Advisor.Gladiator)
				{
					List<int> DrawCard = new List<int>();
					for (int a = 0; a < 1; a++)
					{
						DrawCard.Add(13);
					}
					
					GameMgr.Instance._CurDeck.SendAddCard(DrawCard);
				}
				else if (_index == Advisor.Trumpet)
				{
					List<int> DrawCard = new List<int>();
					for (int a = 0; a < 1; a++)
					{
						DrawCard.Add(26);
					}
					
					GameMgr.Instance._CurDeck.SendAddCard(DrawCard);
				}
				else if (_index == Advisor.Defector)
				{
					// Reversed by DefectorOff in DeleteAllAdviser.
					GameMgr.Instance._WaveMgr.DefectorOn();
				}
				else if (_index == Advisor.PlagueDoctor)
				{
					List<int> DrawCard = new List<int>();
					for (int a = 0; a < 1; a++)
					{
						DrawCard.Add(16);
					}
					
					GameMgr.Instance._CurDeck.SendAddCard(DrawCard);
				}
				else if (_index == Advisor.RobinHood)
				{
					List<int> DrawCard = new List<int>();
					for (int a = 0; a < 1; a++)
					{
						DrawCard.Add(142);
					}
					
					GameMgr.Instance._CurDeck.SendAddCard(DrawCard);
				}
				else if (_index == Advisor.Hero)
				{
					List<int> DrawCard = new List<int>();
					for (int a = 0; a < 1; a++)
					{
						DrawCard.Add(136);
					}
					
					GameMgr.Instance._CurDeck.SendAddCard(DrawCard);
				}
				else if (_index == Advisor.Sniper)
				{
					List<int> DrawCard = new List<int>();
					// Adds EffectValueA copies of a card, then rebuilds the attack box of every
					// Gun unit currently in the pool so the flag takes effect at once.
					for (int a = 0; a < GetValueA(Advisor.Sniper); a++)
					{
						DrawCard.Add(71);
					}
					
					GameMgr.Instance._CurDeck.SendAddCard(DrawCard);
					for (int a = 0; a < GameMgr.Instance._PoolMgr.List_OurUnit.Count; a++)
					{
						if (GameMgr.Instance._PoolMgr.List_OurUnit[a].m_Index == UnitKind.Gun)
						{
							GameMgr.Instance._PoolMgr.List_OurUnit[a].m_AttackRange.AttackBoxSet();
						}
					}
				}
				else if (_index == Advisor.HighPriest)
				{
					m_HighPriest = true;
				}
				else if (_index == Advisor.Teacher)
				{
					// The leader level rises by EffectValueA. The level-up effect is then shown
					// and the info text refreshed.
					GameMgr.Instance._HeroAbility.m_LeaderLevel += GetValueA(Advisor.Teacher);
					GameMgr.Instance._HeroAbility.LevelUpEffect(GetValueA(Advisor.Teacher));
					GameMgr.Instance._HeroAbility.InfoTxtUpdate();
				}
				else if (_index == Advisor.Settlers)
				{
					GameMgr.Instance._PopUI.m_PopMulValue += GetPerValueA(Advisor.Settlers);
					GameMgr.Instance._PopUI.MaxPopUpdate(0);
				}
				else if (_index == Advisor.Stonemason)
				{
					// Passes EffectValueA to HP_MaxUpdate on each wall that exists at grant time.
					for (int a = 0; a < GameMgr.Instance._BuildingMgr.List_Wall.Count; a++)
					{
						GameMgr.Instance._BuildingMgr.List_Wall[a].m_WallUI.HP_MaxUpdate(GetValueA(Advisor.Stonemason));
					}
				}
				else if (_index == Advisor.Silent)
				{
					// Adds EffectValueA cards per draw and EffectValueB to the draw cooldown;
					// DeleteAllAdviser subtracts both.
					GameMgr.Instance._CurDeck.m_DrawCardNum += GetValueA(Advisor.Silent);
					GameMgr.Instance._CurDeck.m_DrawCoolTime += GetValueB(Advisor.Silent);
				}
				else if (_index == Advisor.Messenger)
				{
					GameMgr.Instance._WaveMgr.m_AlarmInfo = true;
					GameMgr.Instance._WaveMgr.m_AlarmTime += GetValueA(Advisor.Messenger);
				}
				else if (_index == Advisor.Doctor)
				{
					// Starts the heal loop and keeps its handle so it can be stopped later.
					_corDoctor = Timing.RunCoroutine(AdvisorDoctorC());
				}
				else if (_index == Advisor.HeavyArmor)
				{
					List<int> DrawCard = new List<int>();
					for (int a = 0; a < 1; a++)
					{
						DrawCard.Add(143);
					}
					
					GameMgr.Instance._CurDeck.SendAddCard(DrawCard);
				}
				else if (_index == Advisor.Militia)
				{
					List<int> DrawCard = new List<int>();
					for (int a = 0; a < 1; a++)
					{
						DrawCard.Add(108);
					}
					
					GameMgr.Instance._CurDeck.SendAddCard(DrawCard);
				}
				else if (_index == Advisor.CorruptOfficial)
				{
					// Raises tax by EffectValueA and product price by EffectValueB, then refreshes
					// displayed costs on all four card lists.
					GameMgr.Instance._GoldUI.TaxValueUpdate(GetValueA(Advisor.CorruptOfficial));
					GameMgr.Instance._FixEvent.m_ProductPlusPrice += GetValueB(Advisor.CorruptOfficial);
					for (int a = 0; a < GameMgr.Instance._CurDeck.ShowCardList.Count; a++)
					{
						GameMgr.Instance._CurDeck.ShowCardList[a].CostInfoUpdate();
					}
				
					for (int a = 0; a < GameMgr.Instance._CurDeck.CurCardList.Count; a++)
					{
						GameMgr.Instance._CurDeck.CurCardList[a].CostInfoUpdate();
					}
				
					for (int a = 0; a < GameMgr.Instance._CurDeck.ReadyCardList.Count; a++)
					{
						GameMgr.Instance._CurDeck.ReadyCardList[a].CostInfoUpdate();
					}
				
					for (int a = 0; a < GameMgr.Instance._DropDeck.DropCardList.Count; a++)
					{
						GameMgr.Instance._DropDeck.DropCardList[a].CostInfoUpdate();
					}
				}
				else if (_index == Advisor.Revolutionist)
				{
					// Pauses tax and sets MouseCost to 0 on every card currently in the four
					// lists. DeleteAllAdviser restores the costs from the DB with BaseCostBack.
					GameMgr.Instance._GoldUI.TaxPauseAllTime();
					for (int a = 0; a < GameMgr.Instance._CurDeck.ShowCardList.Count; a++)
					{
						GameMgr.Instance._CurDeck.ShowCardList[a].m_Info.MouseCost = 0;
						GameMgr.Instance._CurDeck.ShowCardList[a].CostInfoUpdate();
					}
				
					for (int a = 0; a < GameMgr.Instance._CurDeck.CurCardList.Count; a++)
					{
						GameMgr.Instance._CurDeck.CurCardList[a].m_Info.MouseCost = 0;
						GameMgr.Instance._CurDeck.CurCardList[a].CostInfoUpdate();
					}
				
					for (int a = 0; a < GameMgr.Instance._CurDeck.ReadyCardList.Count; a++)
					{
						GameMgr.Instance._CurDeck.ReadyCardList[a].m_Info.MouseCost = 0;
						GameMgr.Instance._CurDeck.ReadyCardList[a].CostInfoUpdate();
					}
				
					for (int a = 0; a < GameMgr.Instance._DropDeck.DropCardList.Count; a++)
					{
						GameMgr.Instance._DropDeck.DropCardList[a].m_Info.MouseCost = 0;
						GameMgr.Instance._DropDeck.DropCardList[a].CostInfoUpdate();
					}
				}
				else if (_index == Advisor.Worker)
				{
					for (int a = 0; a < GameMgr.Instance._CurDeck.ShowCardList.Count; a++)
					{
						if (GameMgr.Instance._CurDeck.ShowCardList[a].m_Info.Effect_Type == 2)
						{
							// Only cards with Effect_Type 2 are changed. The value is rounded up,
							// so with 25% a value of 10 becomes ceil(7.5) = 8.
							GameMgr.Instance._CurDeck.ShowCardList[a].m_Info.Effect_ValueC = (int)Mathf.Ceil(GameMgr.Instance._CurDeck.ShowCardList[a].m_Info.Effect_ValueC  * (1 - GetPerValueA(Advisor.Worker)));
						}
						GameMgr.Instance._CurDeck.ShowCardList[a].CardUpdate();
					}
				
					for (int a = 0; a < GameMgr.Instance._CurDeck.CurCardList.Count; a++)
					{
						if (GameMgr.Instance._CurDeck.CurCardList[a].m_Info.Effect_Type == 2)
						{
							GameMgr.Instance._CurDeck.CurCardList[a].m_Info.Effect_ValueC = (int)Mathf.Ceil(GameMgr.Instance._CurDeck.CurCardList[a].m_Info.Effect_ValueC  * (1 - GetPerValueA(Advisor.Worker)));
						}
						GameMgr.Instance._CurDeck.CurCardList[a].CardUpdate();
					}
				
					for (int a = 0; a < GameMgr.Instance._CurDeck.ReadyCardList.Count; a++)
					{
						if (GameMgr.Instance._CurDeck.ReadyCardList[a].m_Info.Effect_Type == 2)
						{
							GameMgr.Instance._CurDeck.ReadyCardList[a].m_Info.Effect_ValueC = (int)Mathf.Ceil(GameMgr.Instance._CurDeck.ReadyCardList[a].m_Info.Effect_ValueC  * (1 - GetPerValueA(Advisor.Worker)));
						}
						GameMgr.Instance._CurDeck.ReadyCardList[a].CardUpdate();
					}
				
					for (int a = 0; a < GameMgr.Instance._DropDeck.DropCardList.Count; a++)
					{
						if (GameMgr.Instance._DropDeck.DropCardList[a].m_Info.Effect_Type == 2)
						{
							GameMgr.Instance._DropDeck.DropCardList[a].m_Info.Effect_ValueC = (int)Mathf.Ceil(GameMgr.Instance._DropDeck.DropCardList[a].m_Info.Effect_ValueC  * (1 - GetPerValueA(Advisor.Worker)));
						}

						GameMgr.Instance._DropDeck.DropCardList[a].CardUpdate();
					}
				
					// Board slots holding an Effect_Type 2 card get their description rebuilt: the
					// StringBuilder is emptied and refilled, and each literal "\n" sequence
					// becomes a real newline. sum_time is then reset to the card's Effect_ValueC.
					for (int a = 0; a < GameMgr.Instance._SlotMgr.List_BSlot.Count; a++)
					{
						if (GameMgr.Instance._SlotMgr.List_BSlot[a].m_card.m_Info.Effect_Type == 2)
						{
							GameMgr.Instance._SlotMgr.List_BSlot[a].m_strb.Remove(0,GameMgr.Instance._SlotMgr.List_BSlot[a].m_strb.Length);
							GameMgr.Instance._SlotMgr.List_BSlot[a].m_strb.Append(GameMgr.Instance._SlotMgr.List_BSlot[a].m_card.m_Info.DescriptSetting());
							GameMgr.Instance._SlotMgr.List_BSlot[a].Txt_Descript.text = GameMgr.Instance._SlotMgr.List_BSlot[a].m_strb.ToString().Replace("\\n","\n");
							GameMgr.Instance._SlotMgr.List_BSlot[a].sum_time = GameMgr.Instance._SlotMgr.List_BSlot[a].m_card.m_Info.Effect_ValueC;
						}
					}
				}
				else if (_index == Advisor.Assassin)
				{
					// Assassin changes no value directly; CardUpdate on each card recomputes it
					// with the flag set.
					for (int a = 0; a < GameMgr.Instance._CurDeck.ShowCardList.Count; a++)
					{
						GameMgr.Instance._CurDeck.ShowCardList[a].CardUpdate();
					}
				
					for (int a = 0; a < GameMgr.Instance._CurDeck.CurCardList.Count; a++)
					{
						GameMgr.Instance._CurDeck.CurCardList[a].CardUpdate();
					}
				
					for (int a = 0; a < GameMgr.Instance._CurDeck.ReadyCardList.Count; a++)
					{
						GameMgr.Instance._CurDeck.ReadyCardList[a].CardUpdate();
					}
				
					for (int a = 0; a < GameMgr.Instance._DropDeck.DropCardList.Count; a++)
					{
						GameMgr.Instance._DropDeck.DropCardList[a].CardUpdate();
					}
				}
			}

			// Runs after every call whose index is in range, including repeats. On Steam,
			// achievement 7 unlocks once 10 or more icons are held, and achievement 8 unlocks once
			// Defector, IronClad and Silent are all held.
			if (SteamManager.m_SteamEnable)
			{
				if (!SteamAchievements.Instance.IsAchComplete(7))
				{
					if (List_AdIcon.Count >= 10)
					{
						SteamAchievements.Instance.UnLockAch(7);
					}
				}
				
				if (!SteamAchievements.Instance.IsAchComplete(8))
				{
					if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Defector) &&
					    GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.IronClad) &&
					    GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Silent))
					{
						SteamAchievements.Instance.UnLockAch(8);
					}
				}
			}
			else
			{
				// Without Steam, the same two conditions clear the local AchievmentLock entries. A
				// value of true means the achievement is still locked.
				if (SaveData.Instance.m_SaveData.AchievmentLock[7])
				{
					if (List_AdIcon.Count >= 10)
					{
						SaveData.Instance.m_SaveData.AchievmentLock[7] = false;
					}
				}
				
				if (SaveData.Instance.m_SaveData.AchievmentLock[8])
				{
					if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Defector) &&
					    GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.IronClad) &&
					    GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Silent))
					{
						SaveData.Instance.m_SaveData.AchievmentLock[8] = false;
					}
				}
			}

		}
		else
			Log_Controller.ErLog("Error : GetAdvisor Fail... 없는 index 입니다");
	}

	/// <summary>
	/// Runs until m_GameOver. Every EffectValueA seconds it passes EffectValueB to SetHP on every
	/// unit in List_OurUnit and plays each unit's heal effect. Both values are read again on every
	/// pass.
	/// </summary>
	IEnumerator<float> AdvisorDoctorC()
	{
		while (!GameMgr.Instance._EventMgr.m_GameOver)
		{
			yield return Timing.WaitForSeconds(GetValueA(Advisor.Doctor));
			for (int a = 0; a < GameMgr.Instance._PoolMgr.List_OurUnit.Count; a++)
			{
				GameMgr.Instance._PoolMgr.List_OurUnit[a].SetHP(GetValueB(Advisor.Doctor));
				GameMgr.Instance._PoolMgr.List_OurUnit[a].m_HealEffect.EffectActive();
			}
		}
	}
	
	/// <summary>
	/// Places icons in rows of six, 60 units apart, with the first row at y = -100 and each later
	/// row 60 lower. Full rows span x from -150 to 150; the last partial row is centred. For
	/// example, 8 icons give lineNum 1 and a remainder of 2: icons 0 to 5 fill the row at y = -100,
	/// and icons 6 and 7 sit at x = -30 and 30 on y = -160.
	/// </summary>
	public void IconLineUp()
	{
		int lineNum = List_AdIcon.Count / 6;
		// (Count - lineNum * 6) % 6 is the remainder, from 0 to 5. A remainder of 0 means there is
		// no partial row to centre.
		if ((List_AdIcon.Count - lineNum * 6) % 6 == 1)
		{
			List_AdIcon[lineNum * 6].Tf.localPosition = new Vector3(0, -100 - 60 * lineNum, 0);
		}
		else if ((List_AdIcon.Count - lineNum * 6) % 6 == 2)
		{
			List_AdIcon[lineNum * 6].Tf.localPosition = new Vector3(-30, -100 - 60 * lineNum, 0);
			List_AdIcon[1 + lineNum * 6].Tf.localPosition = new Vector3(30, -100 - 60 * lineNum, 0);
		}
		else if ((List_AdIcon.Count - lineNum * 6) % 6 == 3)
		{
			List_AdIcon[lineNum * 6].Tf.localPosition = new Vector3(-60, -100 - 60 * lineNum, 0);
			List_AdIcon[1 + lineNum * 6].Tf.localPosition = new Vector3(0, -100 - 60 * lineNum, 0);
			List_AdIcon[2 + lineNum * 6].Tf.localPosition = new Vector3(60, -100 - 60 * lineNum, 0);
		}
		else if ((List_AdIcon.Count - lineNum * 6) % 6 == 4)
		{
			List_AdIcon[lineNum * 6].Tf.localPosition = new Vector3(-90, -100 - 60 * lineNum, 0);
			List_AdIcon[1 + lineNum * 6].Tf.localPosition = new Vector3(-30, -100 - 60 * lineNum, 0);
			List_AdIcon[2 + lineNum * 6].Tf.localPosition = new Vector3(30, -100 - 60 * lineNum, 0);
			List_AdIcon[3 + lineNum * 6].Tf.localPosition = new Vector3(90, -100 - 60 * lineNum, 0);
		}
		else if ((List_AdIcon.Count - lineNum * 6) % 6 == 5)
		{
			List_AdIcon[lineNum * 6].Tf.localPosition = new Vector3(-120, -100 - 60 * lineNum, 0);
			List_AdIcon[1 + lineNum * 6].Tf.localPosition = new Vector3(-60, -100 - 60 * lineNum, 0);
			List_AdIcon[2 + lineNum * 6].Tf.localPosition = new Vector3(0, -100 - 60 * lineNum, 0);
			List_AdIcon[3 + lineNum * 6].Tf.localPosition = new Vector3(60, -100 - 60 * lineNum, 0);
			List_AdIcon[4 + lineNum * 6].Tf.localPosition = new Vector3(120, -100 - 60 * lineNum, 0);
		}

		// Positions every full row. This runs after the partial row, but the two never overlap in
		// indices.
		for (int a = 0; a < lineNum; a++)
		{
			List_AdIcon[a * 6].Tf.localPosition = new Vector3(-150, -100 - 60 * a, 0);
			List_AdIcon[1 + a * 6].Tf.localPosition = new Vector3(-90, -100 - 60 * a, 0);
			List_AdIcon[2 + a * 6].Tf.localPosition = new Vector3(-30, -100 - 60 * a, 0);
			List_AdIcon[3 + a * 6].Tf.localPosition = new Vector3(30, -100 - 60 * a, 0);
			List_AdIcon[4 + a * 6].Tf.localPosition = new Vector3(90, -100 - 60 * a, 0);
			List_AdIcon[5 + a * 6].Tf.localPosition = new Vector3(150, -100 - 60 * a, 0);
		}

		for (int a = 0; a < List_AdIcon.Count; a++)
		{
			List_AdIcon[a].PosCheck();

			// Once there are two or more icons, visibility follows the panel state. A single icon
			// forces the panel open so the first advisor gained is visible.
			if (List_AdIcon.Count > 1)
			{
				if (Img_Dir.enabled)
					List_AdIcon[a].gameObject.SetActive(true);
				else
					List_AdIcon[a].gameObject.SetActive(false);
			}
			else if (List_AdIcon.Count == 1)
			{
				Img_Dir.enabled = true;
				List_AdIcon[a].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Reads the flag directly. An index at or beyond Arr_Advisor.Length throws
	/// IndexOutOfRangeException, and any call before Awake fails because the array is still null.
	/// </summary>
	public bool AdvisorCheck(Advisor _index)
	{
		return Arr_Advisor[(int)_index];
	}
	/// <summary>
	/// Converts the stored percent to a fraction; 25 becomes 0.25.
	/// </summary>
	public float GetPerValueA(Advisor _index)
	{
		return m_AdvisorDB.sheets[0].list[(int)_index].EffectValueA*0.01f;
	}
	public float GetPerValueB(Advisor _index)
	{
		return m_AdvisorDB.sheets[0].list[(int)_index].EffectValueB*0.01f;
	}

	/// <summary>
	/// Raw integer from the DB, used as counts, seconds and flat amounts by the effect code.
	/// </summary>
	public int GetValueA(Advisor _index)
	{
		return m_AdvisorDB.sheets[0].list[(int)_index].EffectValueA;
	}

	public int GetValueB(Advisor _index)
	{
		return m_AdvisorDB.sheets[0].list[(int)_index].EffectValueB;
	}

	/// <summary>
	/// Takes adNum out of List_AllAdvisor and out of every pool at the given rarity slot;
	/// List.Remove on an absent item simply returns false. The index is then added to all five Use
	/// lists at that slot, but only once, because of the Contains checks. A second call with the
	/// same arguments therefore changes nothing.
	/// </summary>
	void RemoveForList(int rarity, int adNum)
	{
		List_AllAdvisor.Remove(adNum);
		
		List_Advisor[rarity].Remove(adNum);
		if(!List_UseAdvisor[rarity].Contains(adNum)) 
			List_UseAdvisor[rarity].Add(adNum);
			
		List_ProductAdvisor[rarity].Remove(adNum);
		if(!List_UseProductAdvisor[rarity].Contains(adNum)) 
			List_UseProductAdvisor[rarity].Add(adNum);
			
		List_AdminAdvisor[rarity].Remove(adNum);
		if(!List_UseAdminAdvisor[rarity].Contains(adNum)) 
			List_UseAdminAdvisor[rarity].Add(adNum);
			
		List_BuildAdvisor[rarity].Remove(adNum);
		if(!List_UseBuildAdvisor[rarity].Contains(adNum)) 
			List_UseBuildAdvisor[rarity].Add(adNum);
			
		List_ArmyAdvisor[rarity].Remove(adNum);
		if(!List_UseArmyAdvisor[rarity].Contains(adNum))
			List_UseArmyAdvisor[rarity].Add(adNum);
	}

	/// <summary>
	/// Picks uniformly from every advisor not yet gained; Random.Range with int bounds excludes the
	/// maximum. Returns without effect when none remain.
	/// </summary>
	public void GetAllRandomAdvisor()
	{
		if (List_AllAdvisor.Count == 0)
			return;

		int index = List_AllAdvisor[UnityEngine.Random.Range(0,List_AllAdvisor.Count)];

		GetAdvisor((Advisor)index);
	}
	/// <summary>
	/// Picks a rarity from DeckMgr, passing a different argument when Madame is held, then draws
	/// from that rarity's pool. Empty tiers are skipped downward only. For example, if tier 2 is
	/// empty and tier 1 is not, the advisor comes from tier 1. When every tier down to 0 is empty,
	/// rare reaches -1 and only a log is written.
	/// </summary>
	public void GetRandomAdvisor()
	{
		int rare;
		

		if (AdvisorCheck(Advisor.Madame))
			rare = GameMgr.Instance._DeckMgr.GetRarityIndex(10);
		else
			rare = GameMgr.Instance._DeckMgr.GetRarityIndex(0);
		
		int index = -1;
			
		while (rare >= 0 && index == -1)
		{
			if (List_Advisor[rare].Count != 0)
			{
				index = List_Advisor[rare][UnityEngine.Random.Range(0, List_Advisor[rare].Count)];
			}
			else
			{
				rare--;
			}
		}

		if (index != -1)
		{
			GetAdvisor((Advisor) index);
		}
		else
		{
			Log_Controller.Log("Error : GetRandomAdvisor - 조언자 획득에 실패했습니다.");
		}
	}
	/// <summary>
	/// Same downward fallback as GetRandomAdvisor, but over the pool of the requested type. A
	/// CardType outside the four handled here leaves index at -1 and is only logged.
	/// </summary>
	public void GetSelectTypeRandomAdvisor(CardType type)
	{
		int rare = 0;
		if (AdvisorCheck(Advisor.Madame))
		{
			rare = GameMgr.Instance._DeckMgr.GetRarityIndex(10);
		}
		else
		{
			rare = GameMgr.Instance._DeckMgr.GetRarityIndex(0);
		}
		int index = -1;

		if (type == CardType.Product)
		{
			while (rare >= 0 && index == -1)
			{
				if (List_ProductAdvisor[rare].Count != 0)
				{
					index = List_ProductAdvisor[rare][UnityEngine.Random.Range(0, List_ProductAdvisor[rare].Count)];
				}
				else
				{
					rare--;
				}
			}
		}
		else if (type == CardType.Admin)
		{
			while (rare >= 0 && index == -1)
			{
				if (List_AdminAdvisor[rare].Count != 0)
				{
					index = List_AdminAdvisor[rare][UnityEngine.Random.Range(0, List_AdminAdvisor[rare].Count)];
				}
				else
				{
					rare--;
				}
			}
		}
		else if (type == CardType.Build)
		{
			while (rare >= 0 && index == -1)
			{
				if (List_BuildAdvisor[rare].Count != 0)
				{
					index = List_BuildAdvisor[rare][UnityEngine.Random.Range(0, List_BuildAdvisor[rare].Count)];
				}
				else
				{
					rare--;
				}
			}
		}
		else if (type == CardType.Army)
		{
			while (rare >= 0 && index == -1)
			{
				if (List_ArmyAdvisor[rare].Count != 0)
				{
					index = List_ArmyAdvisor[rare][UnityEngine.Random.Range(0, List_ArmyAdvisor[rare].Count)];
				}
				else
				{
					rare--;
				}
			}
		}
		
		if (index != -1)
		{
			// rare here is the tier where the index was found. GetAdvisor calls RemoveForList
			// again with the DB rarity, and that repeat changes nothing.
			RemoveForList(rare, index);
			GetAdvisor((Advisor) index);
		}
		else
		{
			Log_Controller.Log("Error : 없는 종류의 type입니다");
		}
	}

	/// <summary>
	/// Returns a random remaining index without granting it, or -1 when none remain, so callers
	/// must check for -1 before casting to Advisor.
	/// </summary>
	public int GetAllRandomAdvisorIndex()
	{
		if (List_AllAdvisor.Count != 0)
		{
			int index = List_AllAdvisor[UnityEngine.Random.Range(0,List_AllAdvisor.Count)];

			return index;
		}
		else
		{
			Log_Controller.Log("Error : GetAllRandomAdvisorIndex - 남은 조언자 index 없음");
			return -1;
		}
	}
}
