/*
 * Applies the effects of Admin-type cards when they are played. AdminCardCheck picks one
 * AdminEffect method by the card's index. That method either acts at once, starts an MEC coroutine
 * that waits for the deck to settle, or passes SlotMgr.SlotSet a callback that runs later. Several
 * effects push values into public lists (List_AtkNum, List_Admin25, List_Admin49, List_Admin147)
 * that the summing getters read, and their slot callbacks take those values back out. A shared
 * multiplier, m_UseNum, raised by card 146, makes later cards act several times: some effects
 * scale their numbers by it and reset it to 1, while AdminCardCheck replays the others, paying the
 * population cost again for each replay.
 */
using System;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using Random = UnityEngine.Random;

public class AdminMgr : MonoBehaviour
{
	public struct AdminGold
	{
		public DateTime _time;

		public float _multiple;
	}

	[HideInInspector]
	public bool m_GoldEffect;

	[HideInInspector]
	public float m_GoldMutiple;

	[HideInInspector]
	public bool m_AttackCheck;

	[HideInInspector]
	public List<int> List_AtkNum = new List<int>();

	[HideInInspector]
	public List<int> List_Admin25 = new List<int>();

	/// <summary>
	/// Next position in the m_KillNum ring, cycling 0..9.
	/// </summary>
	private int m_KillIndex = 0;

	/// <summary>
	/// Ten kill counters shared round-robin by effect-9 activations; KillNumUp raises all ten at
	/// once, and each activation reads only its own counter.
	/// </summary>
	private int[] m_KillNum = new int[10];

	[HideInInspector]
	public List<int> List_Admin49 = new List<int>();

	private CoroutineHandle _corAdmin30;

	private CoroutineHandle _corAdmin56;

	private CoroutineHandle _corAdmin65;

	[HideInInspector]
	public List<int> List_Admin147 = new List<int>();

	/// <summary>
	/// Replay multiplier for the next Admin card, starting at 1. Card 146 multiplies it, effects
	/// that use it reset it to 1 after scaling, and AdminCardCheck counts it down while replaying
	/// other cards. In the code here it only drops while it is above 1.
	/// </summary>
	private int m_UseNum = 1;

	[HideInInspector]
	public List<BonusSlot> List_Admin146 = new List<BonusSlot>();

	/// <summary>
	/// Handle of the SendFishCard coroutine started by effect 141, kept so a second use of that
	/// card waits until the first has finished delivering cards.
	/// </summary>
	private CoroutineHandle _cor141 = default(CoroutineHandle);

	[HideInInspector]
	public int m_Admin63Num = 0;

	[HideInInspector]
	public List<BonusSlot> List_Admin63Slot = new List<BonusSlot>();

	[HideInInspector]
	public List<Card> List_Admin63 = new List<Card>();

	/// <summary>
	/// Registers this instance on the GameMgr singleton, which is how other code reaches the
	/// getters and KillNumUp below.
	/// </summary>
	private void Awake()
	{
		GameMgr.Instance._AdminMgr = this;
	}

	/// <summary>
	/// Entry point for a played card. Non-Admin cards skip the dispatch but still pass through the
	/// gold display and replay steps below.
	/// </summary>
	public void AdminCardCheck(Card _card)
	{
		if (_card.m_Info.Type.Equals(CardType.Admin))
		{
			if (_card.m_Info.Index == 5)
			{
				AdminEffect5(_card);
			}
			else if (_card.m_Info.Index == 9)
			{
				AdminEffect9(_card);
			}
			else if (_card.m_Info.Index == 23)
			{
				AdminEffect23(_card);
			}
			else if (_card.m_Info.Index == 24)
			{
				AdminEffect24(_card);
			}
			else if (_card.m_Info.Index == 25)
			{
				AdminEffect25(_card);
			}
			else if (_card.m_Info.Index == 30)
			{
				_corAdmin30 = Timing.RunCoroutine(AdminEffect30(_card));
			}
			else if (_card.m_Info.Index == 40)
			{
				AdminEffect40(_card);
			}
			else if (_card.m_Info.Index == 41)
			{
				AdminEffect41(_card);
			}
			else if (_card.m_Info.Index == 42)
			{
				AdminEffect42(_card);
			}
			else if (_card.m_Info.Index == 43)
			{
				AdminEffect43(_card);
			}
			else if (_card.m_Info.Index == 48)
			{
				AdminEffect48(_card);
			}
			else if (_card.m_Info.Index == 49)
			{
				AdminEffect49(_card);
			}
			else if (_card.m_Info.Index == 50)
			{
				AdminEffect50(_card);
			}
			else if (_card.m_Info.Index == 54)
			{
				AdminEffect54(_card);
			}
			else if (_card.m_Info.Index == 55)
			{
				AdminEffect55(_card);
			}
			else if (_card.m_Info.Index == 56)
			{
				_corAdmin56 = Timing.RunCoroutine(AdminEffect56C(_card));
			}
			else if (_card.m_Info.Index == 57)
			{
				AdminEffect57(_card);
			}
			else if (_card.m_Info.Index == 58)
			{
				AdminEffect58(_card);
			}
			else if (_card.m_Info.Index == 59)
			{
				AdminEffect59(_card);
			}
			else if (_card.m_Info.Index == 63)
			{
				AdminEffect63(_card);
			}
			else if (_card.m_Info.Index == 64)
			{
				AdminEffect64(_card);
			}
			else if (_card.m_Info.Index == 65)
			{
				_corAdmin65 = Timing.RunCoroutine(AdminEffect65C(_card));
			}
			else if (_card.m_Info.Index == 69)
			{
				AdminEffect69(_card);
			}
			else if (_card.m_Info.Index == 73)
			{
				AdminEffect73(_card);
			}
			else if (_card.m_Info.Index == 74)
			{
				AdminEffect74(_card);
			}
			else if (_card.m_Info.Index == 77)
			{
				AdminEffect77(_card);
			}
			else if (_card.m_Info.Index == 78)
			{
				AdminEffect78(_card);
			}
			else if (_card.m_Info.Index == 79)
			{
				AdminEffect79(_card);
			}
			else if (_card.m_Info.Index == 81)
			{
				AdminEffect81(_card);
			}
			else if (_card.m_Info.Index == 86)
			{
				AdminEffect86(_card);
			}
			else if (_card.m_Info.Index == 91)
			{
				AdminEffect91(_card);
			}
			else if (_card.m_Info.Index == 93)
			{
				AdminEffect93(_card);
			}
			else if (_card.m_Info.Index == 97)
			{
				AdminEffect97(_card);
			}
			else if (_card.m_Info.Index == 104)
			{
				AdminEffect104(_card);
			}
			else if (_card.m_Info.Index == 105)
			{
				AdminEffect105(_card);
			}
			else if (_card.m_Info.Index == 109)
			{
				AdminEffect109(_card);
			}
			else if (_card.m_Info.Index == 110)
			{
				AdminEffect110(_card);
			}
			else if (_card.m_Info.Index == 112)
			{
				AdminEffect112(_card);
			}
			else if (_card.m_Info.Index == 113)
			{
				AdminEffect113(_card);
			}
			else if (_card.m_Info.Index == 114)
			{
				AdminEffect114(_card);
			}
			else if (_card.m_Info.Index == 115)
			{
				AdminEffect115(_card);
			}
			else if (_card.m_Info.Index == 116)
			{
				AdminEffect116(_card);
			}
			else if (_card.m_Info.Index == 117)
			{
				AdminEffect117(_card);
			}
			else if (_card.m_Info.Index == 121)
			{
				AdminEffect121(_card);
			}
			else if (_card.m_Info.Index == 131)
			{
				AdminEffect131(_card);
			}
			else if (_card.m_Info.Index == 132)
			{
				AdminEffect132(_card);
			}
			else if (_card.m_Info.Index == 140)
			{
				AdminEffect140(_card);
			}
			else if (_card.m_Info.Index == 141)
			{
				AdminEffect141(_card);
			}
			else if (_card.m_Info.Index == 145)
			{
				AdminEffect145(_card);
			}
			else if (_card.m_Info.Index == 146)
			{
				AdminEffect146(_card);
			}
			else if (_card.m_Info.Index == 147)
			{
				AdminEffect147(_card);
			}
		}
		// Shows the pending experiment gold at the city hall position whenever it is positive,
		// whatever card was played.
		if (GameMgr.Instance._ProductMgr.m_ExperiementGold > 0)
		{
			GameMgr.Instance._GoldUI.SetGoldValue(GameMgr.Instance._ProductMgr.m_ExperiementGold, GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Card);
		}
		// With no multiplier left, nothing more happens. Card 146 is excluded because it is the
		// card that builds the multiplier, so replaying it would stack the multiplier onto itself.
		if (m_UseNum <= 1 || _card.m_Info.Index == 146)
		{
			return;
		}
		// Any replay spends the multiplier, so the 146 slots that would later halve it are ended
		// here.
		UseNumSlotInit();
		// For these indices the multiplier is dropped without a replay. For the remaining cards,
		// the card's effect runs again once per extra use. Example: m_UseNum 3 on card 5 gives the
		// first run, then decrements to 2 and replays, then decrements to 1 and replays, then
		// returns: three runs in all. Each replay first needs PopNumCheck to pass. If it fails,
		// the count has already been lowered, so that replay is simply lost.
		if (_card.m_Info.Index != 69 && _card.m_Info.Index != 113 && _card.m_Info.Index != 117 && _card.m_Info.Index != 121 && _card.m_Info.Index != 131 && _card.m_Info.Index != 140)
		{
			m_UseNum--;
			if (GameMgr.Instance._PopUI.PopNumCheck(_card.m_Info.PopCost))
			{
				GameMgr.Instance._PopUI.SetPopNum(_card.m_Info.PopCost);
				AdminCardCheck(_card);
			}
		}
		else
		{
			m_UseNum = 1;
		}
	}

	/// <summary>
	/// Marks every pending 146 slot as over and forgets them; a no-op when the list is empty.
	/// </summary>
	private void UseNumSlotInit()
	{
		if (List_Admin146.Count != 0)
		{
			for (int i = 0; i < List_Admin146.Count; i++)
			{
				List_Admin146[i].m_SlotOver = true;
			}
			List_Admin146.Clear();
		}
	}

	private void AdminEffect5(Card _card)
	{
		// Population cost and draw bonus are copied into locals so the callback keeps the values
		// the card had when it was played.
		int pop = _card.m_Info.PopCost;
		int _effValue = _card.m_Info.Effect_ValueA;
		EffectActive _eff5 = delegate
		{
			// The draw bonus change is bracketed by a fresh ID in List_CorCheck, the same
			// add/remove pair used by effects 9, 54, 64 and 79. The callback also hands back the
			// card's population with a negative SetPopNum.
			int corID = GameMgr.Instance.GetCorID();
			GameMgr.Instance._CurDeck.List_CorCheck.Add(corID);
			GameMgr.Instance._CurDeck.m_PlusDraw += _effValue;
			GameMgr.Instance._PopUI.SetPopNum(-pop);
			GameMgr.Instance._CurDeck.List_CorCheck.Remove(corID);
		};
		GameMgr.Instance._SlotMgr.SlotSet(_card, _eff5);
	}

	private void AdminEffect9(Card _card)
	{
		// Claims a ring position and advances the index, wrapping 9 back to 0 (index 9 is used,
		// then m_KillIndex becomes 10 and is reset to 0).
		int killIndex = m_KillIndex++;
		if (m_KillIndex == 10)
		{
			m_KillIndex = 0;
		}
		// The counter starts at zero so only kills after this card was played count.
		m_KillNum[killIndex] = 0;
		EffectActive _eff9 = delegate
		{
			int corID = GameMgr.Instance.GetCorID();
			GameMgr.Instance._CurDeck.List_CorCheck.Add(corID);
			// Kills counted since play become extra draws, and the counter is cleared so a second
			// read would add nothing.
			GameMgr.Instance._CurDeck.m_PlusDraw += m_KillNum[killIndex];
			m_KillNum[killIndex] = 0;
			GameMgr.Instance._CurDeck.List_CorCheck.Remove(corID);
		};
		GameMgr.Instance._SlotMgr.SlotSet(_card, _eff9);
	}

	/// <summary>
	/// Called from outside for each kill; raises all ten counters, including ones no activation is
	/// using, which are zeroed again when claimed.
	/// </summary>
	public void KillNumUp()
	{
		for (int i = 0; i < m_KillNum.Length; i++)
		{
			m_KillNum[i]++;
		}
	}

	private void AdminEffect23(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlayEffectClip(50);
		// Speeds up only the building the card targets; the slot callback is empty, so the slot
		// just occupies a place for the effect's duration.
		_card.m_Building.BuildTimeAccel(_card.m_Info.Effect_ValueC, _card.m_Info.Effect_ValueA);
		EffectActive _eff23 = delegate
		{
		};
		GameMgr.Instance._SlotMgr.SlotSet(_card, _eff23);
	}

	private void AdminEffect24(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlayEffectClip(50);
		for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_Building.Count; i++)
		{
			// Applies to every building that still has a build UI, plus any with build index 39
			// even without one.
			if (GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildUI != null || GameMgr.Instance._BuildingMgr.List_Building[i].m_BuildIndex == 39)
			{
				GameMgr.Instance._BuildingMgr.List_Building[i].BuildTimeAccel(_card.m_Info.Effect_ValueC, _card.m_Info.Effect_ValueA);
			}
		}
		EffectActive _eff24 = delegate
		{
		};
		GameMgr.Instance._SlotMgr.SlotSet(_card, _eff24);
	}

	private void AdminEffect25(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlayEffectClip(57);
		int _effValue = _card.m_Info.Effect_ValueA;
		List_Admin25.Add(_effValue);
		EffectActive _eff25 = delegate
		{
			List_Admin25.Remove(_effValue);
		};
		GameMgr.Instance._SlotMgr.SlotSet(_card, _eff25);
	}

	/// <summary>
	/// Returns the sum of active effect-25 values, or 1 when that sum is 0 (for example an empty
	/// list), so callers never get 0. Values [2, 3] give 5.
	/// </summary>
	public float GetAdmin25Value()
	{
		float num = 0f;
		for (int i = 0; i < List_Admin25.Count; i++)
		{
			num += (float)List_Admin25[i];
		}
		if (num == 0f)
		{
			return 1f;
		}
		return num;
	}

	private IEnumerator<float> AdminEffect30(Card _card)
	{
		// This SlotSet call passes no callback, so the attack bonus is removed by the timer below
		// rather than by the slot.
		GameMgr.Instance._SlotMgr.SlotSet(_card);
		List_AtkNum.Add(_card.m_Info.Effect_ValueA);
		int time = _card.m_Info.Effect_ValueC;
		if (!m_AttackCheck)
		{
			m_AttackCheck = true;
			GameMgr.Instance._CursorMgr.m_CircleCollider.enabled = true;
		}
		// WaitForSeconds takes the integer Effect_ValueC as seconds, so a card with value 5 holds
		// the bonus for five seconds.
		yield return Timing.WaitForSeconds(time);
		// Removes the last entry in the list, not a search for this card's value; once the list is
		// empty, attack mode ends and the cursor's collected units are cleared.
		List_AtkNum.RemoveAt(List_AtkNum.Count - 1);
		if (List_AtkNum.Count == 0)
		{
			GameMgr.Instance._CursorMgr.AttackExit_ByTime();
			m_AttackCheck = false;
			GameMgr.Instance._CursorMgr.m_CircleCollider.enabled = false;
			GameMgr.Instance._CursorMgr.List_GameUnit.Clear();
		}
	}

	/// <summary>
	/// Total attack bonus of all running effect-30 coroutines; 0 when none run.
	/// </summary>
	public int GetSumAtkList()
	{
		int num = 0;
		for (int i = 0; i < List_AtkNum.Count; i++)
		{
			num += List_AtkNum[i];
		}
		return num;
	}

	private void AdminEffect40(Card _card)
	{
		// Only the first wall linked to the card is affected, here and in the other wall effects,
		// so List_Wall must hold at least one wall.
		_card.List_Wall[0].ReflectSet(_card);
		EffectActive _eff40 = delegate
		{
		};
		GameMgr.Instance._SlotMgr.SlotSet(_card, _eff40);
	}

	private void AdminEffect41(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlaySfx(50);
		// Raises the maximum first so the heal by the same amount is not cut off at the old cap.
		_card.List_Wall[0].m_WallUI.m_MaxHP += _card.m_Info.Effect_ValueA;
		_card.List_Wall[0].SetHP(_card.m_Info.Effect_ValueA);
		GameMgr.Instance._BuildingMgr.SmokeEffect(_card.List_Wall[0].m_Tf.position);
	}

	private void AdminEffect42(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlaySfx(50);
		GameMgr.Instance._BuildingMgr.SmokeEffect(_card.List_Wall[0].m_Tf.position);
		// Heals a percentage of maximum HP, rounded up: MaxHP 150 at 15% gives 2250 * 0.01 = 22.5,
		// which becomes 23.
		_card.List_Wall[0].SetHP(Mathf.CeilToInt((float)(_card.List_Wall[0].m_WallUI.m_MaxHP * _card.m_Info.Effect_ValueA) * 0.01f));
	}

	private void AdminEffect43(Card _card)
	{
		GameObject nextObj = GameMgr.Instance._PoolMgr.Pool_Bomb.GetNextObj();
		Bomb component = nextObj.GetComponent<Bomb>();
		component.BombActive(_card.m_Info, GameMgr.Instance._BuildingMgr.ReturnBuildPos(_card));
	}

	private void AdminEffect48(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlayEffectClip(24);
		// Only Army cards currently in hand get the attack and HP bonus; cards in the deck or
		// discard pile are untouched.
		for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
		{
			if (GameMgr.Instance._CurDeck.ShowCardList[i].m_Info.Type.Equals(CardType.Army))
			{
				GameMgr.Instance._CurDeck.ShowCardList[i].m_PlusAtk += _card.m_Info.Effect_ValueA;
				GameMgr.Instance._CurDeck.ShowCardList[i].m_PlusHP += _card.m_Info.Effect_ValueB;
				GameMgr.Instance._CurDeck.ShowCardList[i].Refresh();
				GameMgr.Instance._CurDeck.ShowCardList[i].m_CardUI.m_TypeEffect.TypeEffectSet(CardSkillType.Reinforce);
			}
		}
	}

	private void AdminEffect49(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlayEffectClip(49);
		// The stored value is always 1; only the number of entries carries meaning.
		List_Admin49.Add(1);
		EffectActive _eff49 = delegate
		{
			List_Admin49.RemoveAt(List_Admin49.Count - 1);
		};
		GameMgr.Instance._SlotMgr.SlotSet(_card, _eff49);
	}

	private void AdminEffect50(Card _card)
	{
		AdminInfo item;
		// Pushes the card's info for BuildingMgr to use; the callback pops the last entry, guarded
		// for an empty list.
		item._cardInfo = _card.m_Info;
		GameMgr.Instance._BuildingMgr.List_AdminCard.Add(item);
		EffectActive _eff50 = delegate
		{
			if (GameMgr.Instance._BuildingMgr.List_AdminCard.Count != 0)
			{
				GameMgr.Instance._BuildingMgr.List_AdminCard.RemoveAt(GameMgr.Instance._BuildingMgr.List_AdminCard.Count - 1);
			}
		};
		GameMgr.Instance._SlotMgr.SlotSet(_card, _eff50);
	}

	private void AdminEffect54(Card _card)
	{
		int corID = GameMgr.Instance.GetCorID();
		// Random.Range with integers excludes the maximum, so the +1 makes Effect_ValueB
		// reachable. With A=1, B=3 and m_UseNum 2 this draws 2, 4 or 6 cards.
		int num = Random.Range(_card.m_Info.Effect_ValueA, _card.m_Info.Effect_ValueB + 1);
		GameMgr.Instance._CurDeck.List_CorCheck.Add(corID);
		GameMgr.Instance._CurDeck.DrawCard_CorCheck(num * m_UseNum);
		GameMgr.Instance._CurDeck.UpdateDrawCost();
		GameMgr.Instance._CurDeck.List_CorCheck.Remove(corID);
		// The multiplier was used to scale the draw count, so it is reset here, and AdminCardCheck
		// then sees 1 and does not replay. The other scaled effects end the same way.
		if (m_UseNum != 1)
		{
			UseNumSlotInit();
			m_UseNum = 1;
		}
	}

	private void AdminEffect55(Card _card)
	{
		int num = 0;
		GameMgr.Instance._SfxMgr.PlaySfx(72);
		for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
		{
			// Every card in hand except the one being played is turned into a random card; the
			// same index is looked up in the upgraded table for upgraded cards, so an upgraded
			// card stays upgraded.
			if (GameMgr.Instance._CurDeck.ShowCardList[i] != _card)
			{
				num = GameMgr.Instance._DeckMgr.GetRandomIndex();
				GameMgr.Instance._CurDeck.ShowCardList[i].m_AlchemistChange = true;
				if (!GameMgr.Instance._CurDeck.ShowCardList[i].m_Info.Upgrade)
				{
					GameMgr.Instance._CurDeck.ShowCardList[i].SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[num]);
				}
				else
				{
					GameMgr.Instance._CurDeck.ShowCardList[i].SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[num]);
				}
			}
		}
	}

	private IEnumerator<float> AdminEffect56C(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlayEffectClip(49);
		int _effValue = _card.m_Info.Effect_ValueA;
		// Polls once per frame until the deck reports it is settled and no swap draw is running
		// before adding cards.
		while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck())
		{
			yield return 0f;
		}
		List<Card> _list = new List<Card>();
		// Hand size is capped at 10: with 7 cards and a value of 5 the sum 12 is too many, so only
		// 3 are made. A full hand gives 0 cards and nothing is sent.
		_effValue = ((GameMgr.Instance._CurDeck.ShowCardList.Count + _effValue < 10) ? _effValue : (10 - GameMgr.Instance._CurDeck.ShowCardList.Count));
		for (int i = 0; i < _effValue; i++)
		{
			Card item = GameMgr.Instance._CurDeck.MakeOneUseCard(GameMgr.Instance._DeckMgr.GetKindIndex(CardType.Army), new Vector3(0f, 0f, 0f));
			_list.Add(item);
		}
		if (_list.Count != 0)
		{
			GameMgr.Instance._CurDeck.SendFishCard(_list, 1, true);
		}
	}

	private void AdminEffect57(Card _card)
	{
		AdminInfo item;
		// Same push-and-pop-last pattern as effect 50, against the hero ability's list instead.
		item._cardInfo = _card.m_Info;
		GameMgr.Instance._HeroAbility.List_AdminInfo.Add(item);
		EffectActive _eff57 = delegate
		{
			if (GameMgr.Instance._HeroAbility.List_AdminInfo.Count != 0)
			{
				GameMgr.Instance._HeroAbility.List_AdminInfo.RemoveAt(GameMgr.Instance._HeroAbility.List_AdminInfo.Count - 1);
			}
		};
		GameMgr.Instance._SlotMgr.SlotSet(_card, _eff57);
	}

	private void AdminEffect58(Card _card)
	{
		// The leader bonus and its level-up effect both scale with the multiplier.
		GameMgr.Instance._HeroAbility.m_LeaderPlus += _card.m_Info.Effect_ValueA * m_UseNum;
		GameMgr.Instance._HeroAbility.LevelUpEffect(_card.m_Info.Effect_ValueA * m_UseNum);
		GameMgr.Instance._HeroAbility.InfoTxtUpdate();
		if (m_UseNum != 1)
		{
			UseNumSlotInit();
			m_UseNum = 1;
		}
	}

	private void AdminEffect59(Card _card)
	{
		// The hand count is read after ShowCardUpdate for the played card, and one is added back.
		// For example, 4 remaining cards with value 2 and no multiplier gives (4+1)*2 = 10 added
		// to m_SaveTime.
		GameMgr.Instance._CurDeck.ShowCardUpdate(_card, false);
		int num = GameMgr.Instance._CurDeck.ShowCardList.Count + 1;
		GameMgr.Instance._CurDeck.MerchantCardDrop();
		GameMgr.Instance._HeroAbility.m_SaveTime += (float)(num * _card.m_Info.Effect_ValueA * m_UseNum);
		if (m_UseNum != 1)
		{
			UseNumSlotInit();
			m_UseNum = 1;
		}
	}

	private void AdminEffect63(Card _card)
	{
		// One counter increase and one slot per use. With value 3 and m_UseNum 2 the counter gains
		// 6 and two slots are made, each taking 1 back when it fires.
		for (int i = 0; i < m_UseNum; i++)
		{
			m_Admin63Num += _card.m_Info.Effect_ValueA;
			EffectActive _eff12 = delegate
			{
				m_Admin63Num--;
				if (m_Admin63Num < 0)
				{
					m_Admin63Num = 0;
				}
			};
			List_Admin63Slot.Add(GameMgr.Instance._SlotMgr.SlotSet(_card, _eff12));
		}
		if (m_UseNum != 1)
		{
			UseNumSlotInit();
			m_UseNum = 1;
		}
	}

	private void AdminEffect64(Card _card)
	{
		int corID = GameMgr.Instance.GetCorID();
		GameMgr.Instance._CurDeck.List_CorCheck.Add(corID);
		GameMgr.Instance._CurDeck.DrawCard_CorCheck(_card.m_Info.Effect_ValueA * m_UseNum);
		// Both the draw count and the thief value scale with the multiplier.
		GameMgr.Instance._CurDeck.m_ThiefValue += _card.m_Info.Effect_ValueB * m_UseNum;
		GameMgr.Instance._CurDeck.UpdateDrawCost();
		GameMgr.Instance._CurDeck.List_CorCheck.Remove(corID);
		if (m_UseNum != 1)
		{
			UseNumSlotInit();
			m_UseNum = 1;
		}
	}

	private IEnumerator<float> AdminEffect65C(Card _card)
	{
		// The multiplier is read before it is reset, so the scaled discount survives the reset.
		int _effValue = _card.m_Info.Effect_ValueB * m_UseNum;
		if (m_UseNum != 1)
		{
			UseNumSlotInit();
			m_UseNum = 1;
		}
		// Waits until the deck is settled, nothing is queued in ReadyCardList, time runs at normal
		// speed, no hand card is selected, and the played card has left the hand.
		while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck() || GameMgr.Instance._CurDeck.ReadyCardList.Count != 0 || Time.timeScale != 1f || GameMgr.Instance.SelectOfShowCardID != 0 || GameMgr.Instance._CurDeck.ShowCardList.Contains(_card))
		{
			yield return 0f;
		}
		GameMgr.Instance._CurDeck.DrawCard_Discount(_effValue);
	}

	private void AdminEffect69(Card _card)
	{
		// Needs a target unit; without one the card does nothing.
		if (!(_card.m_Unit != null))
		{
			return;
		}
		GameUnit unit = _card.m_Unit;
		int num = _card.m_Info.Effect_ValueA;
		// Damage is hand size times Effect_ValueA, counted before the hand is discarded. For
		// example, 6 cards at 3 deal 18. A dead unit or an empty hand skips both the discard and
		// the damage.
		int num2 = GameMgr.Instance._CurDeck.ShowCardList.Count * num;
		if (unit.m_State != UnitState.Death && num2 > 0)
		{
			ThrowCardEffect component = GameMgr.Instance._PoolMgr.Pool_ThrowCardEffect.GetNextObj().GetComponent<ThrowCardEffect>();
			component.EffectActive(unit.m_Tf.position, GameMgr.Instance._CurDeck.ShowCardList.Count);
			GameMgr.Instance._CurDeck.AllCardDrop(_card);
			unit.SetHP(-num2);
		}
	}

	private void AdminEffect73(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlayEffectClip(46);
		// The same multiplier scaling and reset as the other draw effects.
		GameMgr.Instance._CurDeck.DrawCardSkill_CorCheck(_card.m_Info.Effect_ValueA * m_UseNum, 1);
		if (m_UseNum != 1)
		{
			UseNumSlotInit();
			m_UseNum = 1;
		}
	}

	private void AdminEffect74(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlayEffectClip(25);
		// The type counter is raised while the slot lasts and lowered by its callback, so
		// overlapping uses stack.
		GameMgr.Instance._CurDeck.m_CardType1++;
		EffectActive _eff74 = delegate
		{
			GameMgr.Instance._CurDeck.m_CardType1--;
		};
		GameMgr.Instance._SlotMgr.SlotSet(_card, _eff74);
	}

	private void AdminEffect77(Card _card)
	{
		// The played card is taken out of the hand first, then counted back in: 4 other cards give
		// 5, or 10 when upgraded.
		if (GameMgr.Instance._CurDeck.ShowCardList.Contains(_card))
		{
			GameMgr.Instance._CurDeck.ShowCardUpdate(_card, false);
		}
		if (!_card.m_Info.Upgrade)
		{
			GameMgr.Instance._CurDeck.AdminEffect77(GameMgr.Instance._CurDeck.ShowCardList.Count + 1);
		}
		else
		{
			GameMgr.Instance._CurDeck.AdminEffect77((GameMgr.Instance._CurDeck.ShowCardList.Count + 1) * 2);
		}
	}

	private void AdminEffect78(Card _card)
	{
		// Cards are drawn only when the previous card played was also an Admin card, but the
		// multiplier is spent in either case.
		if (GameMgr.Instance.m_BeforeCardType == CardType.Admin)
		{
			int num = _card.m_Info.Effect_ValueA;
			GameMgr.Instance._CurDeck.DrawCard_CorCheck(num * m_UseNum);
		}
		if (m_UseNum != 1)
		{
			UseNumSlotInit();
			m_UseNum = 1;
		}
	}

	private void AdminEffect79(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlayEffectClip(26);
		int corID = GameMgr.Instance.GetCorID();
		GameMgr.Instance._CurDeck.List_CorCheck.Add(corID);
		// The extra cooldown scales with the multiplier; a redraw is started only if the deck's
		// m_Corhandle3 coroutine is not already running.
		GameMgr.Instance._CurDeck.m_OnceDrawCoolTime += (float)(_card.m_Info.Effect_ValueB * m_UseNum);
		if (!Timing.IsRunning(GameMgr.Instance._CurDeck.m_Corhandle3))
		{
			GameMgr.Instance._CurDeck.ReDraw(false);
		}
		// Draws up to Effect_ValueA plus one, counting the hand after the redraw. For example,
		// value 5 with 3 cards in hand draws 3.
		int _count = _card.m_Info.Effect_ValueA - GameMgr.Instance._CurDeck.ShowCardList.Count + 1;
		GameMgr.Instance._CurDeck.DrawCard_CorCheck(_count);
		GameMgr.Instance._CurDeck.List_CorCheck.Remove(corID);
		if (m_UseNum != 1)
		{
			UseNumSlotInit();
			m_UseNum = 1;
		}
	}

	private void AdminEffect81(Card _card)
	{
		// The multiplier is captured and reset before the coroutine starts, so its value is fixed
		// at play time and AdminCardCheck sees 1 on return.
		int usenum = m_UseNum;
		if (m_UseNum != 1)
		{
			UseNumSlotInit();
			m_UseNum = 1;
		}
		Timing.RunCoroutine(AdminEffect81C(_card, usenum));
	}

	private IEnumerator<float> AdminEffect81C(Card _card, int usenum)
	{
		while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck() || GameMgr.Instance._CurDeck.ReadyCardList.Count != 0 || Time.timeScale != 1f || GameMgr.Instance.SelectOfShowCardID != 0)
		{
			yield return 0f;
		}
		// Number of Admin cards to pull from the deck; 99 when upgraded. With value 2 and usenum
		// 1, the first two Admin cards in deck order are moved.
		int num = _card.m_Info.Effect_ValueA * usenum;
		if (_card.m_Info.Upgrade)
		{
			num = 99;
		}
		int adminNum = GetCurAdminNum();
		Card _temp = null;
		// The outer loop also stops when the deck empties, or at once if the deck had no Admin
		// cards when counted.
		for (int i = 0; i < num && adminNum != 0 && GameMgr.Instance._CurDeck.CurCardList.Count != 0; i++)
		{
			// The inner scan stops as soon as _temp is set, so exactly one card is moved per outer
			// pass and removing it from CurCardList does not disturb the scan.
			for (int j = 0; j < GameMgr.Instance._CurDeck.CurCardList.Count && !(_temp != null); j++)
			{
				if (GameMgr.Instance._CurDeck.CurCardList[j].m_Info.Type == CardType.Admin)
				{
					_temp = GameMgr.Instance._CurDeck.CurCardList[j];
					GameMgr.Instance._CurDeck.ReadyCardList.Add(_temp);
					GameMgr.Instance._CurDeck.CurCardList.Remove(_temp);
				}
			}
			_temp = null;
		}
		// The collected cards are drawn together after the loop, and DrawReadyCard is still called
		// when none were found.
		GameMgr.Instance._CurDeck.DrawReadyCard();
	}

	/// <summary>
	/// Counts Admin cards currently in the draw deck; used only as the start condition for effect
	/// 81.
	/// </summary>
	private int GetCurAdminNum()
	{
		int num = 0;
		for (int i = 0; i < GameMgr.Instance._CurDeck.CurCardList.Count; i++)
		{
			if (GameMgr.Instance._CurDeck.CurCardList[i].m_Info.Type == CardType.Admin)
			{
				num++;
			}
		}
		return num;
	}

	private void AdminEffect86(Card _card)
	{
		if (_card.m_Unit != null)
		{
			GameMgr.Instance._SfxMgr.PlayEffectClip(152);
			// Each use adds Effect_ValueA to max HP and heals by the same amount. Only the first
			// three injections in the unit's lifetime also grow it by 1.3 times and lift it.
			for (int i = 0; i < m_UseNum; i++)
			{
				// Scale is read fresh each pass. From scale 1 with two uses, the first pass sets
				// 1.3 directly and the last animates to 1.69 over half a second.
				float num = _card.m_Unit.m_Tf.localScale.x * 1.3f;
				_card.m_Unit.m_MaxHP += _card.m_Info.Effect_ValueA;
				_card.m_Unit.SetHP(_card.m_Info.Effect_ValueA);
				if (_card.m_Unit.m_InjectionNum < 3)
				{
					_card.m_Unit.m_InjectionNum++;
					GameObject _obj = _card.m_Unit.gameObject;
					if (m_UseNum - 1 == i)
					{
						Func.Instance.cocos2d.ScaleTo(0.5f, new Vector2(num, num), ref _obj);
					}
					else
					{
						_obj.transform.localScale = new Vector3(num, num, 1f);
					}
					// Each unit kind gets its own vertical lift so the larger sprite stays in
					// place; kinds not listed are not moved.
					if (_card.m_Unit.m_Index == UnitKind.Sword || _card.m_Unit.m_Index == UnitKind.Militia || _card.m_Unit.m_Index == UnitKind.BowM || _card.m_Unit.m_Index == UnitKind.Knight || _card.m_Unit.m_Index == UnitKind.Shield)
					{
						_card.m_Unit.m_Tf.position = new Vector3(_card.m_Unit.m_Tf.position.x, _card.m_Unit.m_Tf.position.y + 0.095f, _card.m_Unit.m_Tf.position.z);
					}
					else if (_card.m_Unit.m_Index == UnitKind.Flag || _card.m_Unit.m_Index == UnitKind.Medic)
					{
						_card.m_Unit.m_Tf.position = new Vector3(_card.m_Unit.m_Tf.position.x, _card.m_Unit.m_Tf.position.y + 0.02f, _card.m_Unit.m_Tf.position.z);
					}
					else if (_card.m_Unit.m_Index == UnitKind.Pikerat)
					{
						_card.m_Unit.m_Tf.position = new Vector3(_card.m_Unit.m_Tf.position.x, _card.m_Unit.m_Tf.position.y + 0.08f, _card.m_Unit.m_Tf.position.z);
					}
					else if (_card.m_Unit.m_Index == UnitKind.Gun)
					{
						_card.m_Unit.m_Tf.position = new Vector3(_card.m_Unit.m_Tf.position.x, _card.m_Unit.m_Tf.position.y + 0.09f, _card.m_Unit.m_Tf.position.z);
					}
					else if (_card.m_Unit.m_Index == UnitKind.Armor)
					{
						_card.m_Unit.m_Tf.position = new Vector3(_card.m_Unit.m_Tf.position.x, _card.m_Unit.m_Tf.position.y + 0.005f, _card.m_Unit.m_Tf.position.z);
					}
					else if (_card.m_Unit.m_Index == UnitKind.Axe)
					{
						_card.m_Unit.m_Tf.position = new Vector3(_card.m_Unit.m_Tf.position.x, _card.m_Unit.m_Tf.position.y + 0.095f, _card.m_Unit.m_Tf.position.z);
					}
					else if (_card.m_Unit.m_Index == UnitKind.Watch)
					{
						_card.m_Unit.m_Tf.position = new Vector3(_card.m_Unit.m_Tf.position.x, _card.m_Unit.m_Tf.position.y + 0.08f, _card.m_Unit.m_Tf.position.z);
					}
					else if (_card.m_Unit.m_Index == UnitKind.StoneM)
					{
						_card.m_Unit.m_Tf.position = new Vector3(_card.m_Unit.m_Tf.position.x, _card.m_Unit.m_Tf.position.y + 0.07f, _card.m_Unit.m_Tf.position.z);
					}
					// The saved position takes the new height so later moves do not drop the unit
					// back down.
					_card.m_Unit.Pos_Save = new Vector3(_card.m_Unit.Pos_Save.x, _card.m_Unit.transform.position.y, _card.m_Unit.Pos_Save.z);
				}
			}
			_card.m_Unit.OutLineSet(false);
			// The card's unit reference is cleared after the outline is removed, so the card no
			// longer points at the unit.
			_card.m_Unit = null;
		}
		else if (_card.m_Butterfly != null)
		{
			// Without a unit, a butterfly target is instead grown to scale 2 over one second.
			Func.Instance.cocos2d.ScaleTo(1f, new Vector2(2f, 2f), ref _card.m_Butterfly.Obj);
			_card.m_Butterfly.OutLineSet(false);
			_card.m_Butterfly = null;
		}
		if (m_UseNum != 1)
		{
			UseNumSlotInit();
			m_UseNum = 1;
		}
	}

	private void AdminEffect91(Card _card)
	{
		GameObject nextObj = GameMgr.Instance._PoolMgr.Pool_Ignition.GetNextObj();
		Ignition component = nextObj.GetComponent<Ignition>();
		component.IgnitionActive(_card.m_Info.Effect_ValueA, GameMgr.Instance._BuildingMgr.ReturnBuildPos(_card), _card.m_Info.Effect_ValueC);
	}

	private void AdminEffect93(Card _card)
	{
		if (_card.m_Unit != null)
		{
			GameObject nextObj = GameMgr.Instance._PoolMgr.Pool_CL_Effect.GetNextObj();
			ChainLightning component = nextObj.GetComponent<ChainLightning>();
			component.ActiveChainLightning(_card.m_Unit, _card.m_Info.Effect_ValueA, false);
		}
	}

	private void AdminEffect97(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlayEffectClip(219);
		// Chance is checked with Random.Range(1, 101), which yields 1..100, against a strict
		// less-than: a value of 30 succeeds on rolls 1..29.
		int _per = _card.m_Info.Effect_ValueA;
		int pop = _card.m_Info.PopCost;
		EffectActive _eff97 = delegate
		{
			GameMgr.Instance._PopUI.SetPopNum(-pop);
			if (Random.Range(1, 101) < _per)
			{
				TreasureShip component = GameMgr.Instance._PoolMgr.Pool_TreasureShip.GetNextObj().GetComponent<TreasureShip>();
				component.TreasureShipActive(false);
			}
		};
		GameMgr.Instance._SlotMgr.SlotSet(_card, _eff97);
		// After this use, the card's own chance grows by Effect_ValueB up to 100 and its display
		// refreshes. The callback keeps _per from before the increase.
		_card.m_Info.Effect_ValueA += _card.m_Info.Effect_ValueB;
		if (_card.m_Info.Effect_ValueA > 100)
		{
			_card.m_Info.Effect_ValueA = 100;
		}
		_card.CardUpdate();
	}

	private void AdminEffect104(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlayEffectClip(218);
		int pop = _card.m_Info.PopCost;
		EffectActive _eff104 = delegate
		{
			GameMgr.Instance._PopUI.SetPopNum(-pop);
			TreasureShip component = GameMgr.Instance._PoolMgr.Pool_TreasureShip.GetNextObj().GetComponent<TreasureShip>();
			component.TreasureShipActive(true);
		};
		GameMgr.Instance._SlotMgr.SlotSet(_card, _eff104);
	}

	private void AdminEffect105(Card _card)
	{
		// Each use permanently raises this card's MouseCost by Effect_ValueB before granting the
		// reward, whose rarity follows the current wave index.
		_card.m_Info.MouseCost += _card.m_Info.Effect_ValueB;
		GameMgr.Instance._RewardUI.GetCardReward(CardType.Random, false, GameMgr.Instance._DeckMgr.GetRarityIndex(GameMgr.Instance._WaveMgr.m_WaveIndex), _card.m_Info.Effect_ValueA);
		if (m_UseNum != 1)
		{
			UseNumSlotInit();
			m_UseNum = 1;
		}
	}

	private void AdminEffect109(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlayEffectClip(28);
		// The wall's unit list is refreshed before it is walked so the buff reaches the current
		// units.
		_card.List_Wall[0].m_WallUI.UpdateUnitNum();
		for (int i = 0; i < _card.List_Wall[0].m_WallUI.List_WallUnit.Count; i++)
		{
			_card.List_Wall[0].m_WallUI.List_WallUnit[i].m_Buff.BuffSet(BuffIdx.AtkUp, (float)_card.m_Info.Effect_ValueA, (float)_card.m_Info.Effect_ValueC);
			_card.List_Wall[0].m_WallUI.List_WallUnit[i].m_HealEffect.PowerEffectActive();
		}
		EffectActive _eff109 = delegate
		{
		};
		GameMgr.Instance._SlotMgr.SlotSet(_card, _eff109);
	}

	private void AdminEffect110(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlayEffectClip(29);
		if (_card.m_Unit != null)
		{
			// Damage scales with the multiplier; without a target unit no damage is dealt, but the
			// multiplier is still spent.
			_card.m_Unit.SetHP(-(_card.m_Info.Effect_ValueA * m_UseNum));
		}
		if (m_UseNum != 1)
		{
			UseNumSlotInit();
			m_UseNum = 1;
		}
	}

	private void AdminEffect112(Card _card)
	{
		_card.List_Wall[0].m_WallUI.UpdateUnitNum();
		for (int i = 0; i < _card.List_Wall[0].m_WallUI.List_WallUnit.Count; i++)
		{
			_card.List_Wall[0].m_WallUI.List_WallUnit[i].SetHP(_card.m_Info.Effect_ValueA * m_UseNum);
			_card.List_Wall[0].m_WallUI.List_WallUnit[i].m_HealEffect.EffectActive();
		}
		if (m_UseNum != 1)
		{
			UseNumSlotInit();
			m_UseNum = 1;
		}
	}

	private void AdminEffect113(Card _card)
	{
		int num = 0;
		// Card count is the free population (never below 0), capped by the room left in a 10-card
		// hand. For example, max 20, current 15 and 8 cards in hand give 5, then 2.
		if (num < GameMgr.Instance._PopUI.m_MaxPopNum - GameMgr.Instance._PopUI.m_CurPopNum)
		{
			num = GameMgr.Instance._PopUI.m_MaxPopNum - GameMgr.Instance._PopUI.m_CurPopNum;
		}
		if (num > 10 - GameMgr.Instance._CurDeck.ShowCardList.Count)
		{
			num = 10 - GameMgr.Instance._CurDeck.ShowCardList.Count;
		}
		List<Card> list = new List<Card>();
		for (int i = 0; i < num; i++)
		{
			Card nextObj = GameMgr.Instance._CurDeck.Pool_Card.GetNextObj(GameMgr.Instance._CurDeck.CurDeckCardPos).GetComponent<Card>();
			if (_card.m_Info.Upgrade)
			{
				nextObj.SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[108]);
			}
			else
			{
				nextObj.SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[108]);
			}
			// The generated cards cost nothing and are shaped the same way as the cards effect 141
			// builds, then marked Used and sent through SendFishCard.
			nextObj.m_Info.MouseCost = 0;
			nextObj.Refresh();
			nextObj.m_TrailEffect.SetActive(true);
			nextObj.m_Tf.localRotation = Quaternion.Euler(0f, 0f, 0f);
			nextObj.m_Tf.localScale = new Vector3(0.7f, 0.7f, 1f);
			nextObj.m_Tf.position = new Vector3(0f, 0f, 0f);
			nextObj.m_Tf.localPosition = new Vector3(0f, 0f, 0f);
			nextObj.SetState(CardState.Used);
			list.Add(nextObj);
		}
		GameMgr.Instance._SfxMgr.PlayEffectClip(26);
		GameMgr.Instance._CurDeck.SendFishCard(list, 1, true);
	}

	private void AdminEffect114(Card _card)
	{
		GameObject nextObj = GameMgr.Instance._PoolMgr.Pool_DropStone.GetNextObj();
		DropStone component = nextObj.GetComponent<DropStone>();
		component.DropStoneActive(_card, GameMgr.Instance._BuildingMgr.ReturnBuildPos(_card));
	}

	private void AdminEffect115(Card _card)
	{
		// Does nothing while the first wall is under repair, so no slot is taken in that case.
		if (!_card.List_Wall[0].m_Repair)
		{
			_card.List_Wall[0].m_WallUI.SoulTimeActive(_card.m_Info.Effect_ValueC);
			EffectActive _eff115 = delegate
			{
			};
			GameMgr.Instance._SlotMgr.SlotSet(_card, _eff115);
		}
	}

	private void AdminEffect116(Card _card)
	{
		Vine component = GameMgr.Instance._PoolMgr.Pool_Vine.GetNextObj().GetComponent<Vine>();
		component.ActiveVine(_card.m_Info.Effect_ValueC, _card.m_Info.Effect_ValueA, GameMgr.Instance._BuildingMgr.ReturnBuildPos(_card));
	}

	private void AdminEffect117(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlayEffectClip(49);
		// The building's card returns to the deck in one of four forms, chosen by whether the
		// played card and the building's own card are upgraded. The building is then demolished.
		if (!_card.m_Upgrade)
		{
			if (!_card.m_Building.m_CardInfo.Upgrade)
			{
				GameMgr.Instance._CurDeck.SendAddCard(_card.m_Building.m_BuildIndex);
			}
			else
			{
				GameMgr.Instance._CurDeck.SendAddUpgradeCard(_card.m_Building.m_BuildIndex);
			}
		}
		else if (!_card.m_Building.m_CardInfo.Upgrade)
		{
			GameMgr.Instance._CurDeck.SendAddFreeCard(_card.m_Building.m_BuildIndex, false);
		}
		else
		{
			GameMgr.Instance._CurDeck.SendAddUpgradeFreeCard(_card.m_Building.m_BuildIndex);
		}
		_card.m_Building.Demolish();
	}

	private void AdminEffect121(Card _card)
	{
		GameObject _obj = GameMgr.Instance._PoolMgr.Pool_Egg.GetNextObj();
		_obj.transform.position = GameMgr.Instance._BuildingMgr.ReturnBuildPos(_card);
		Egg component = _obj.GetComponent<Egg>();
		int pop = _card.m_Info.PopCost;
		// Upgrade flag and population are captured for the callback, which adds one card (144 when
		// upgraded, an upgraded 121 otherwise), hands back the population and returns the egg to
		// its pool.
		bool _upgrade = _card.m_Info.Upgrade;
		component.EggInit(_upgrade, pop);
		EffectActive _eff121 = delegate
		{
			GameMgr.Instance._PopUI.SetPopNum(-pop);
			if (_upgrade)
			{
				List<int> _indexList = new List<int>();
				for (int k = 0; k < 1; k++)
				{
					_indexList.Add(144);
				}
				GameMgr.Instance._CurDeck.SendAddCard(_indexList);
			}
			else
			{
				List<int> _indexList2 = new List<int>();
				for (int l = 0; l < 1; l++)
				{
					_indexList2.Add(121);
				}
				GameMgr.Instance._CurDeck.SendAddUpgradeCard(_indexList2);
			}
			GameMgr.Instance._PoolMgr.Pool_Egg.AddObj(_obj);
		};
		// The egg keeps the slot SlotSet returns.
		component.m_Slot = GameMgr.Instance._SlotMgr.SlotSet(_card, _eff121);
	}

	private void AdminEffect131(Card _card)
	{
		if (!_card.m_Upgrade)
		{
			// A non-upgraded card saves half the building's elapsed span per use; an upgraded one
			// saves the full span once. For example, check 10, admin 4 and multiplier 2 give 6 *
			// 0.5 * 2 = 6.
			_card.m_Building.m_SaveTime += (_card.m_Building.m_CheckTime - _card.m_Building.m_AdminTime) * 0.5f * (float)m_UseNum;
		}
		else
		{
			_card.m_Building.m_SaveTime += _card.m_Building.m_CheckTime - _card.m_Building.m_AdminTime;
		}
		// The once-cooldown grows in both cases; it is started only when the hero's fade box is
		// empty.
		if (GameMgr.Instance._HeroAbility.Img_FadeBox.fillAmount != 0f)
		{
			GameMgr.Instance._HeroAbility.m_OnceCoolTime += _card.m_Info.Effect_ValueC * m_UseNum;
		}
		else
		{
			GameMgr.Instance._HeroAbility.m_OnceCoolTime += _card.m_Info.Effect_ValueC * m_UseNum;
			GameMgr.Instance._HeroAbility.CoolTimeActive_ForOnce();
		}
		if (m_UseNum != 1)
		{
			UseNumSlotInit();
			m_UseNum = 1;
		}
	}

	private void AdminEffect132(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlayEffectClip(217);
		int _effValue = _card.m_Info.Effect_ValueA;
		int pop = _card.m_Info.PopCost;
		// When the slot fires, the population is handed back and the maximum population grows by
		// the card's value.
		EffectActive _senator = delegate
		{
			GameMgr.Instance._PopUI.SetPopNum(-pop);
			GameMgr.Instance._PopUI.MaxPopUpdate(_effValue);
		};
		GameMgr.Instance._SlotMgr.SlotSet(_card, _senator);
	}

	private void AdminEffect140(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlayEffectClip(49);
		if (_card.m_Building != null)
		{
			// A linked building takes priority; only cards without a building raise their first
			// wall's level.
			_card.m_Building.BuildingLevelUp();
			if (_card.m_Info.Index == 129)
			{
				if (_card.m_Info.Upgrade)
				{
					List<int> _indexList2 = new List<int>();
					for (int l = 0; l < 1; l++)
					{
						_indexList2.Add(129);
					}
					GameMgr.Instance._CurDeck.SendAddUpgradeCard(_indexList2);
				}
				else
				{
					List<int> _indexList = new List<int>();
					for (int k = 0; k < 1; k++)
					{
						_indexList.Add(129);
					}
					GameMgr.Instance._CurDeck.SendAddCard(_indexList);
				}
			}
		}
		else if (_card.List_Wall.Count != 0)
		{
			Wall wall = _card.List_Wall[0];
			Wall wall2 = _card.List_Wall[0];
			// Increments the wall's stored level first and passes the new value to SetLevel.
			wall.SetLevel(wall2.m_level = wall2.m_level + 1);
		}
	}

	private void AdminEffect141(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlayEffectClip(30);
		if (_card.List_Wall.Count != 0)
		{
			Wall wall = _card.List_Wall[0];
			if (wall != null)
			{
				// Card values are copied into the coroutine's arguments; nothing is started if the
				// first wall entry is null.
				Timing.RunCoroutine(AdminEffect141C(wall, _card.m_Info.Upgrade, _card.m_Info.Effect_ValueA, _card.m_Info.Effect_ValueB));
			}
		}
	}

	private IEnumerator<float> AdminEffect141C(Wall _wall, bool _up, int _valueA, int _valueB)
	{
		// Besides the usual settle conditions, it also waits for an earlier effect-141 delivery to
		// finish.
		while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck() || GameMgr.Instance._CurDeck.ReadyCardList.Count != 0 || Time.timeScale != 1f || GameMgr.Instance.SelectOfShowCardID != 0 || Timing.IsRunning(_cor141))
		{
			yield return 0f;
		}
		// Takes random units off the wall until the hand has 10 cards or the wall is empty; with 7
		// in hand, at most 3 units.
		int count = 10 - GameMgr.Instance._CurDeck.ShowCardList.Count;
		List<Card> _list = new List<Card>();
		int _index = 0;
		for (int i = 0; i < count && _wall.m_WallUI.List_WallUnit.Count != 0; i++)
		{
			_index = Random.Range(0, _wall.m_WallUI.List_WallUnit.Count);
			Card nextObj = GameMgr.Instance._CurDeck.Pool_Card.GetNextObj(GameMgr.Instance._CurDeck.CurDeckCardPos).GetComponent<Card>();
			if (_wall.m_WallUI.List_WallUnit[_index].m_Upgrade)
			{
				nextObj.SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[_wall.m_WallUI.List_WallUnit[_index].m_CardIndex]);
			}
			else
			{
				nextObj.SetInfo(GameMgr.Instance._DeckMgr.List_CardDB[_wall.m_WallUI.List_WallUnit[_index].m_CardIndex]);
			}
			// Each card keeps its unit's stored and extra stats, plus Effect_ValueA and
			// Effect_ValueB when the played card was upgraded.
			nextObj.m_EternalAtk = _wall.m_WallUI.List_WallUnit[_index].m_EternalAtk;
			nextObj.m_EternalHp = _wall.m_WallUI.List_WallUnit[_index].m_EternalHP;
			nextObj.m_PlusAtk = _wall.m_WallUI.List_WallUnit[_index].m_PlusAtk + (_up ? _valueA : 0);
			nextObj.m_PlusHP = _wall.m_WallUI.List_WallUnit[_index].m_PlusHP + (_up ? _valueB : 0);
			nextObj.m_Info.MouseCost = 0;
			nextObj.Refresh();
			nextObj.m_TrailEffect.SetActive(true);
			nextObj.m_Tf.localRotation = Quaternion.Euler(0f, 0f, 0f);
			nextObj.m_Tf.localScale = new Vector3(0.7f, 0.7f, 1f);
			nextObj.m_Tf.position = new Vector3(0f, 0f, 0f);
			nextObj.m_Tf.localPosition = new Vector3(0f, 0f, 0f);
			nextObj.m_Tf.SetParent(GameMgr.Instance._CurDeck.Tf_Hand);
			nextObj.SetState(CardState.Used);
			// The unit is notified and removed from the wall list, so later picks cannot repeat
			// it.
			_wall.m_WallUI.List_WallUnit[_index].GetUnitCard();
			_wall.m_WallUI.List_WallUnit.Remove(_wall.m_WallUI.List_WallUnit[_index]);
			_list.Add(nextObj);
		}
		if (_list.Count != 0)
		{
			// The wall's glow is switched off only after the delivery coroutine has finished, and
			// only if at least one card was taken.
			_cor141 = GameMgr.Instance._CurDeck.SendFishCard(_list, 1, true);
			while (Timing.IsRunning(_cor141))
			{
				yield return 0f;
			}
			_wall.GlowSet(false, ColorType.White);
		}
	}

	private void AdminEffect145(Card _card)
	{
		GameMgr.Instance._SfxMgr.PlayEffectClip(72);
		int pop = _card.m_Info.PopCost;
		EffectActive _eff145 = delegate
		{
			GameMgr.Instance._PopUI.SetPopNum(-pop);
			// When the slot fires, one random non-upgraded card from the deck, hand or discard
			// pile is upgraded in place. Only a hand card shows the upgrade effect.
			List<Card> list = new List<Card>();
			for (int j = 0; j < GameMgr.Instance._CurDeck.CurCardList.Count; j++)
			{
				if (!GameMgr.Instance._CurDeck.CurCardList[j].m_Info.Upgrade)
				{
					list.Add(GameMgr.Instance._CurDeck.CurCardList[j]);
				}
			}
			for (int k = 0; k < GameMgr.Instance._CurDeck.ShowCardList.Count; k++)
			{
				if (!GameMgr.Instance._CurDeck.ShowCardList[k].m_Info.Upgrade)
				{
					list.Add(GameMgr.Instance._CurDeck.ShowCardList[k]);
				}
			}
			for (int l = 0; l < GameMgr.Instance._DropDeck.DropCardList.Count; l++)
			{
				if (!GameMgr.Instance._DropDeck.DropCardList[l].m_Info.Upgrade)
				{
					list.Add(GameMgr.Instance._DropDeck.DropCardList[l]);
				}
			}
			if (list.Count != 0)
			{
				Card card = list[Random.Range(0, list.Count)];
				card.SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[card.m_Info.Index]);
				if (GameMgr.Instance._CurDeck.ShowCardList.Contains(card))
				{
					card.m_CardUI.m_TypeEffect.TypeEffectSet(CardSkillType.Upgrade);
					GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);
				}
			}
		};
		GameMgr.Instance._SlotMgr.SlotSet(_card, _eff145);
	}

	private void AdminEffect146(Card _card)
	{
		// The multiplier is multiplied by Effect_ValueA. When it was 1 before, a single halving
		// slot is added.
		int useNum = m_UseNum;
		m_UseNum *= _card.m_Info.Effect_ValueA;
		if (useNum == 1)
		{
			EffectActive _eff146 = delegate
			{
				if (m_UseNum > 1)
				{
					m_UseNum /= 2;
				}
				if (List_Admin146.Count != 0)
				{
					List_Admin146.RemoveAt(0);
				}
			};
			List_Admin146.Add(GameMgr.Instance._SlotMgr.SlotSet(_card, _eff146));
		}
		else
		{
			// When the multiplier was already raised, the old slots are ended and rebuilt as
			// m_UseNum / 2 halving slots. With value 2, a second play turns 2 into 4 with two
			// slots, which halve it to 2 and then to 1.
			for (int j = 0; j < List_Admin146.Count; j++)
			{
				List_Admin146[j].m_SlotOver = true;
			}
			List_Admin146.Clear();
			for (int k = 0; k < m_UseNum / 2; k++)
			{
				EffectActive _eff2 = delegate
				{
					if (m_UseNum > 1)
					{
						m_UseNum /= 2;
					}
					if (List_Admin146.Count != 0)
					{
						List_Admin146.RemoveAt(0);
					}
				};
				List_Admin146.Add(GameMgr.Instance._SlotMgr.SlotSet(_card, _eff2));
			}
		}
		// Logs the current multiplier.
		Log_Controller.Log("양손잡이 스택 : " + m_UseNum);
	}

	private void AdminEffect147(Card _card)
	{
		int _effValue = _card.m_Info.Effect_ValueA;
		// The amplify value is listed while the slot lasts. Adding or removing it refreshes every
		// Admin card through AdminCardUpdate so shown values follow GetAmpValue.
		List_Admin147.Add(_effValue);
		EffectActive _eff147 = delegate
		{
			// Remove takes out the first equal value; entries with equal values cannot be told
			// apart, so the total stays right.
			List_Admin147.Remove(_effValue);
			AdminCardUpdate();
		};
		GameMgr.Instance._SlotMgr.SlotSet(_card, _eff147);
		AdminCardUpdate();
	}

	/// <summary>
	/// Refreshes every Admin card wherever it is: hand, draw deck, ready list and discard pile.
	/// </summary>
	private void AdminCardUpdate()
	{
		for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
		{
			if (GameMgr.Instance._CurDeck.ShowCardList[i].m_Info.Type == CardType.Admin)
			{
				GameMgr.Instance._CurDeck.ShowCardList[i].CardUpdate();
			}
		}
		for (int j = 0; j < GameMgr.Instance._CurDeck.CurCardList.Count; j++)
		{
			if (GameMgr.Instance._CurDeck.CurCardList[j].m_Info.Type == CardType.Admin)
			{
				GameMgr.Instance._CurDeck.CurCardList[j].CardUpdate();
			}
		}
		for (int k = 0; k < GameMgr.Instance._CurDeck.ReadyCardList.Count; k++)
		{
			if (GameMgr.Instance._CurDeck.ReadyCardList[k].m_Info.Type == CardType.Admin)
			{
				GameMgr.Instance._CurDeck.ReadyCardList[k].CardUpdate();
			}
		}
		for (int l = 0; l < GameMgr.Instance._DropDeck.DropCardList.Count; l++)
		{
			if (GameMgr.Instance._DropDeck.DropCardList[l].m_Info.Type == CardType.Admin)
			{
				GameMgr.Instance._DropDeck.DropCardList[l].CardUpdate();
			}
		}
	}

	/// <summary>
	/// Sum of active effect-147 values as a fraction: [10, 15] gives 0.25, and an empty list gives
	/// 0.
	/// </summary>
	public float GetAmpValue()
	{
		float num = 0f;
		for (int i = 0; i < List_Admin147.Count; i++)
		{
			num += (float)List_Admin147[i];
		}
		return num * 0.01f;
	}

	private void OnDestroy()
	{
		// Stops the most recent coroutines started for effects 30, 56 and 65, which hold their own
		// handles.
		Timing.KillCoroutines(_corAdmin30);
		Timing.KillCoroutines(_corAdmin56);
		Timing.KillCoroutines(_corAdmin65);
	}
}
