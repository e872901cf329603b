/*
 * Runs one choice button of an event popup: EventCheck sets the button up when the event is shown,
 * and BtnClick applies the chosen outcome to game state through the GameMgr.Instance managers.
 * EventCheck starts a short click lock, resets the label position, and either attaches a preview
 * card or disables the button. A true return means it disabled the button and already wrote its
 * text. BtnClick ignores clicks while m_Lock is set, then branches on m_EventIndex and m_BtnIndex,
 * usually recording a choice number first. Every click that passes the lock ends by playing sound
 * 11 and closing the event frame. PointerEnter and PointerExit show the preview card only when
 * EventCheck set m_CardCheck.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class EventBtn : MonoBehaviour
{
	/// <summary>
	/// Label whose transform is cached in Tf_Text; EventCheck overwrites its text when it disables
	/// the button.
	/// </summary>
	public Text Txt_Descript;

	public Button Btn_mine;

	[SerializeField]
	private Animator m_Animator;

	/// <summary>
	/// Preview card that EventCheck fills through FixSetInfo. It is shown only on hover while
	/// m_CardCheck is true, and BtnClick hides it before applying a choice.
	/// </summary>
	public Card m_Card;

	/// <summary>
	/// Position of this choice within its event. Together with m_EventIndex it selects the branch
	/// in both EventCheck and BtnClick.
	/// </summary>
	[HideInInspector]
	public int m_BtnIndex;

	/// <summary>
	/// Event number. Values with no matching case in BtnClick still reach the common sound and
	/// frame exit at the end.
	/// </summary>
	[HideInInspector]
	public int m_EventIndex;

	/// <summary>
	/// Magnitude used by the selected branch. Depending on the case it is a gold amount, a card
	/// count, a stat bonus, a percentage of gold or a time change.
	/// </summary>
	[HideInInspector]
	public int m_EffectValue;

	/// <summary>
	/// Set when EventCheck disables this button. BtnClick reads it only for event 0, button 7, to
	/// skip the advisor purchase.
	/// </summary>
	[HideInInspector]
	public bool m_Disable;

	/// <summary>
	/// True for about half a second after each EventCheck call, and BtnClick returns at once while
	/// it is set.
	/// </summary>
	[HideInInspector]
	public bool m_Lock;

	/// <summary>
	/// Whether this button has a preview card. Both EventCheck and BtnClick clear it, and only the
	/// card branches of EventCheck set it.
	/// </summary>
	private bool m_CardCheck;

	private Transform Tf_Text;

	/// <summary>
	/// Called with valIndex, which is passed only to DescriptSetting for the disabled-button text.
	/// It returns true when it disabled the button and set Txt_Descript itself, and false when the
	/// button stays usable.
	/// </summary>
	public bool EventCheck(int valIndex)
	{
		// Started before any early return, so disabled buttons get the same lock window as enabled
		// ones.
		Timing.RunCoroutine(UnLockC());
		// The label transform is looked up once and reused on later calls.
		if (Tf_Text == null)
		{
			Tf_Text = Txt_Descript.transform;
		}
		// Reset on every call so the label starts at the same offset no matter what an earlier
		// call did.
		Tf_Text.localPosition = new Vector3(0f, 10f, 0f);
		// Cleared before the switch so a button without a preview never shows a card set up on an
		// earlier call.
		m_CardCheck = false;
		switch (m_EventIndex)
		{
		// Buttons 5 and 6 preview cards 32 and 1, the same indices BtnClick adds for those
		// buttons.
		case 0:
			if (m_BtnIndex == 5)
			{
				m_CardCheck = true;
				m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[32]);
			}
			else if (m_BtnIndex == 6)
			{
				m_CardCheck = true;
				m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[1]);
			}
			// Button 7 is disabled when GoldEnableCheck says the current gold cannot cover
			// m_EffectValue; BtnClick deducts that amount for this button.
			if (m_BtnIndex == 7 && !GameMgr.Instance._GoldUI.GoldEnableCheck(m_EffectValue))
			{
				Btn_mine.interactable = false;
				m_Disable = true;
				Txt_Descript.text = GameMgr.Instance._EventMgr.m_FixEvent.DisableScript(0);
				return true;
			}
			break;
		// Button 0 of event 1 is always disabled, and its text comes from DescriptSetting.
		// BtnClick has no effect for event 1.
		case 1:
		{
			if (m_BtnIndex == 0)
			{
				Btn_mine.interactable = false;
				m_Disable = true;
				Txt_Descript.text = GameMgr.Instance._EventMgr.m_FixEvent.DescriptSetting(valIndex, m_EffectValue);
				return true;
			}
			break;
		}
		// Previews card 3, which BtnClick adds m_EffectValue copies of for this button.
		case 2:
			if (m_BtnIndex == 1)
			{
				m_CardCheck = true;
				m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[3]);
			}
			break;
		// Buttons 1 and 2 preview cards 3 and 18, matching the card indices BtnClick adds for
		// them.
		case 4:
			if (m_BtnIndex == 1)
			{
				m_CardCheck = true;
				m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[3]);
			}
			else if (m_BtnIndex == 2)
			{
				m_CardCheck = true;
				m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[18]);
			}
			break;
		case 6:
			// Button 1 is locked only in demo builds. The description is wrapped in a color tag,
			// with a prefix chosen by language index 0 or 1.
			if (m_BtnIndex == 1 && SaveData.IsDemo)
			{
				Btn_mine.interactable = false;
				m_Disable = true;
				if (SaveData.Instance.m_SaveData.LanguageIndex == 0)
				{
					Txt_Descript.text = "<color=#969696> [잠김] " + GameMgr.Instance._EventMgr.m_FixEvent.DescriptSetting(valIndex, m_EffectValue) + "</color>";
				}
				else if (SaveData.Instance.m_SaveData.LanguageIndex == 1)
				{
					Txt_Descript.text = "<color=#969696> [Lock] " + GameMgr.Instance._EventMgr.m_FixEvent.DescriptSetting(valIndex, m_EffectValue) + "</color>";
				}
				// For any other language index the text is left as it was, but the button is still
				// disabled and true is returned.
				return true;
			}
			break;
		// Card 125 is previewed here and for event 16 button 1; BtnClick adds exactly one copy in
		// both cases.
		case 15:
			if (m_BtnIndex == 0)
			{
				m_CardCheck = true;
				m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[125]);
			}
			break;
		case 16:
			if (m_BtnIndex == 1)
			{
				m_CardCheck = true;
				m_Card.FixSetInfo(GameMgr.Instance._DeckMgr.List_CardDB[125]);
			}
			break;
		}
		// Reached by every path that did not disable the button, whether or not a preview card was
		// attached.
		return false;
	}

	/// <summary>
	/// MEC coroutine that holds m_Lock for at least 0.5 s. It counts unscaled delta time, so the
	/// wait still ends when the time scale is 0. Each EventCheck call starts another copy, and
	/// whichever finishes first clears the flag. For example, calls at 0 s and 0.3 s unlock at
	/// about 0.5 s.
	/// </summary>
	private IEnumerator<float> UnLockC()
	{
		m_Lock = true;
		float _time = 0f;
		while (_time < 0.5f)
		{
			_time += Time.unscaledDeltaTime;
			// Yielding 0 resumes the loop on the next frame under MEC.
			yield return 0f;
		}
		m_Lock = false;
	}

	/// <summary>
	/// Applies this choice's outcome and then closes the event frame. Most branches first write
	/// m_ChoiceNum on the fixed-event object.
	/// </summary>
	public void BtnClick()
	{
		if (m_Lock)
		{
			return;
		}
		// The preview is cleared and hidden before the effect runs, so no card stays visible after
		// the popup exits.
		m_CardCheck = false;
		m_Card.gameObject.SetActive(value: false);
		switch (m_EventIndex)
		{
		// In event 0, button 0 grants gold and button 1 raises max population. Buttons 2 to 4 add
		// m_EffectValue cards picked per type, buttons 5 and 6 add copies of fixed card indices,
		// and button 7 buys random advisors.
		case 0:
			switch (m_BtnIndex)
			{
			case 0:
				GameMgr.Instance._GoldUI.SetGoldValue(m_EffectValue, GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
				break;
			case 1:
				GameMgr.Instance._PopUI.MaxPopUpdate(m_EffectValue);
				break;
			case 2:
			{
				// Example: m_EffectValue 3 gives three separate GetKindIndex(Army) results, all
				// sent in one SendAddCard call.
				List<int> list2 = new List<int>();
				for (int i = 0; i < m_EffectValue; i++)
				{
					list2.Add(GameMgr.Instance._DeckMgr.GetKindIndex(CardType.Army));
				}
				GameMgr.Instance._CurDeck.SendAddCard(list2);
				break;
			}
			case 3:
			{
				List<int> list4 = new List<int>();
				for (int k = 0; k < m_EffectValue; k++)
				{
					list4.Add(GameMgr.Instance._DeckMgr.GetKindIndex(CardType.Build));
				}
				GameMgr.Instance._CurDeck.SendAddCard(list4);
				break;
			}
			case 4:
			{
				List<int> list3 = new List<int>();
				for (int j = 0; j < m_EffectValue; j++)
				{
					list3.Add(GameMgr.Instance._DeckMgr.GetKindIndex(CardType.Admin));
				}
				GameMgr.Instance._CurDeck.SendAddCard(list3);
				break;
			}
			case 5:
			{
				List<int> list6 = new List<int>();
				for (int m = 0; m < m_EffectValue; m++)
				{
					list6.Add(32);
				}
				GameMgr.Instance._CurDeck.SendAddCard(list6);
				break;
			}
			case 6:
			{
				List<int> list5 = new List<int>();
				for (int l = 0; l < m_EffectValue; l++)
				{
					list5.Add(1);
				}
				GameMgr.Instance._CurDeck.SendAddCard(list5);
				break;
			}
			case 7:
				// Skipped when EventCheck disabled this button for lack of gold, so no advisors
				// are granted and no gold is taken.
				if (!m_Disable)
				{
					GameMgr.Instance._AdvisorUI.GetAllRandomAdvisor();
					// Deducts through the overload without a screen position, unlike the gold
					// gains that start at Pos_CityHall.
					GameMgr.Instance._GoldUI.SetGoldValue(-m_EffectValue, GoldType.Event);
				}
				break;
			}
			break;
		// Event 1 has no effect of its own; only the common tail runs.
		case 1:
			break;
		case 2:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._AdvisorUI.GetAllRandomAdvisor();
			}
			if (m_BtnIndex == 1)
			{
				List<int> list7 = new List<int>();
				for (int n = 0; n < m_EffectValue; n++)
				{
					list7.Add(3);
				}
				GameMgr.Instance._CurDeck.SendAddCard(list7);
			}
			break;
		case 3:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._AdvisorUI.GetRandomAdvisor();
			}
			if (m_BtnIndex == 1)
			{
				// Raises m_Attack of every unit currently in List_OurUnit, then turns off the wave
				// alarm flag and both side alarms.
				for (int num = 0; num < GameMgr.Instance._PoolMgr.List_OurUnit.Count; num++)
				{
					GameMgr.Instance._PoolMgr.List_OurUnit[num].m_Attack += m_EffectValue;
				}
				GameMgr.Instance._WaveMgr.m_AlarmOff = true;
				GameMgr.Instance._WaveMgr.m_WaveAlarm_left.AlarmOff();
				GameMgr.Instance._WaveMgr.m_WaveAlarm_right.AlarmOff();
			}
			break;
		case 4:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._AdChoice.AdChoiceInit();
			}
			else if (m_BtnIndex == 1)
			{
				List<int> list11 = new List<int>();
				for (int num3 = 0; num3 < m_EffectValue; num3++)
				{
					list11.Add(3);
				}
				GameMgr.Instance._CurDeck.SendAddCard(list11);
			}
			else if (m_BtnIndex == 2)
			{
				List<int> list12 = new List<int>();
				for (int num4 = 0; num4 < m_EffectValue; num4++)
				{
					list12.Add(18);
				}
				GameMgr.Instance._CurDeck.SendAddCard(list12);
			}
			else if (m_BtnIndex == 3)
			{
				// Adds m_EffectValue to Effect_ValueA of every Army card in the shown, current and
				// drop lists. ReadyCardList is not touched here.
				for (int num5 = 0; num5 < GameMgr.Instance._CurDeck.ShowCardList.Count; num5++)
				{
					if (GameMgr.Instance._CurDeck.ShowCardList[num5].m_Info.Type.Equals(CardType.Army))
					{
						GameMgr.Instance._CurDeck.ShowCardList[num5].m_Info.Effect_ValueA += m_EffectValue;
						GameMgr.Instance._CurDeck.ShowCardList[num5].Refresh();
						// Only cards in ShowCardList get the reinforce type effect; the other
						// lists are just refreshed.
						GameMgr.Instance._CurDeck.ShowCardList[num5].m_CardUI.m_TypeEffect.TypeEffectSet(CardSkillType.Reinforce);
					}
				}
				for (int num6 = 0; num6 < GameMgr.Instance._CurDeck.CurCardList.Count; num6++)
				{
					if (GameMgr.Instance._CurDeck.CurCardList[num6].m_Info.Type.Equals(CardType.Army))
					{
						GameMgr.Instance._CurDeck.CurCardList[num6].m_Info.Effect_ValueA += m_EffectValue;
						GameMgr.Instance._CurDeck.CurCardList[num6].Refresh();
					}
				}
				for (int num7 = 0; num7 < GameMgr.Instance._DropDeck.DropCardList.Count; num7++)
				{
					if (GameMgr.Instance._DropDeck.DropCardList[num7].m_Info.Type.Equals(CardType.Army))
					{
						GameMgr.Instance._DropDeck.DropCardList[num7].m_Info.Effect_ValueA += m_EffectValue;
						GameMgr.Instance._DropDeck.DropCardList[num7].Refresh();
					}
				}
			}
			else if (m_BtnIndex == 4)
			{
				GameMgr.Instance._GoldUI.SetGoldValue(m_EffectValue, GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
			}
			break;
		case 5:
			// Event 5 holds penalties: button 0 lowers max population, button 1 removes a
			// percentage of gold, and button 2 shortens m_AltarTime.
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._PopUI.MaxPopUpdate(-m_EffectValue);
			}
			if (m_BtnIndex == 1)
			{
				// Example: 250 gold and m_EffectValue 20 give 250 × 0.01 × 20 = 50, so -50 is
				// applied. The int cast truncates, so 99 gold at 10 percent removes 9.
				GameMgr.Instance._GoldUI.SetGoldValue(-(int)((float)GameMgr.Instance._GoldUI.m_GoldValue * 0.01f * (float)m_EffectValue), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
			}
			if (m_BtnIndex == 2)
			{
				GameMgr.Instance._WaveMgr.m_AltarTime -= m_EffectValue;
			}
			break;
		// Button 0 starts the demo wave. Button 1, which EventCheck locks in demo builds, only
		// runs the common tail.
		case 6:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._WaveMgr.DemoWave();
			}
			else if (m_BtnIndex == 1)
			{
			}
			break;
		case 8:
			if (m_BtnIndex == 0)
			{
				// m_ChoiceNum follows event × 10 + button + 1 in every case that sets it. For
				// example, event 8 button 0 gives 81 and event 35 button 1 gives 352.
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 81;
				GameMgr.Instance._DeckViewMgr.SetDeleteView(check: false);
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 82;
				GameMgr.Instance._GoldUI.SetGoldValue(m_EffectValue, GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
			}
			else if (m_BtnIndex == 2)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 83;
				// Takes half of current gold, truncated: 301 gold gives 150.5, so 150 is deducted.
				// The leader level then rises by one and its text is updated.
				GameMgr.Instance._GoldUI.SetGoldValue(-(int)((float)GameMgr.Instance._GoldUI.m_GoldValue * 0.5f), GoldType.Event);
				GameMgr.Instance._HeroAbility.m_LeaderLevel++;
				GameMgr.Instance._HeroAbility.InfoTxtUpdate();
			}
			break;
		case 9:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 91;
				// Random.Range with int bounds returns 0 to 9, so values 0 to 4 give the advisor
				// half the time.
				if (UnityEngine.Random.Range(0, 10) <= 4)
				{
					Log_Controller.Log("조언자 확률 당첨 성공");
					GameMgr.Instance._AdvisorUI.GetRandomAdvisor();
				}
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 92;
				for (int num14 = 0; num14 < GameMgr.Instance._PoolMgr.List_OurUnit.Count; num14++)
				{
					GameMgr.Instance._PoolMgr.List_OurUnit[num14].m_Attack += m_EffectValue;
					GameMgr.Instance._PoolMgr.List_OurUnit[num14].m_Attack2 += m_EffectValue;
					GameMgr.Instance._PoolMgr.List_OurUnit[num14].m_HealEffect.PowerEffectActive();
				}
			}
			else if (m_BtnIndex == 2)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 93;
				GameMgr.Instance._AdvisorUI.GetRandomAdvisor();
				GameMgr.Instance._GoldUI.SetGoldValue(-(int)((float)GameMgr.Instance._GoldUI.m_GoldValue * 0.5f), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
			}
			break;
		case 10:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 101;
				if (UnityEngine.Random.Range(0, 10) <= 4)
				{
					Log_Controller.Log("조언자 확률 당첨 성공");
					GameMgr.Instance._AdvisorUI.GetRandomAdvisor();
				}
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 102;
				// After the admin price bonus changes, every card in the current, ready, shown and
				// drop lists is refreshed, and then an advisor is granted.
				GameMgr.Instance._FixEvent.m_AdminPlusPrice += m_EffectValue;
				for (int num15 = 0; num15 < GameMgr.Instance._CurDeck.CurCardList.Count; num15++)
				{
					GameMgr.Instance._CurDeck.CurCardList[num15].Refresh();
				}
				for (int num16 = 0; num16 < GameMgr.Instance._CurDeck.ReadyCardList.Count; num16++)
				{
					GameMgr.Instance._CurDeck.ReadyCardList[num16].Refresh();
				}
				for (int num17 = 0; num17 < GameMgr.Instance._CurDeck.ShowCardList.Count; num17++)
				{
					GameMgr.Instance._CurDeck.ShowCardList[num17].Refresh();
				}
				for (int num18 = 0; num18 < GameMgr.Instance._DropDeck.DropCardList.Count; num18++)
				{
					GameMgr.Instance._DropDeck.DropCardList[num18].Refresh();
				}
				GameMgr.Instance._AdvisorUI.GetRandomAdvisor();
			}
			else if (m_BtnIndex == 2)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 103;
				GameMgr.Instance._GoldUI.SetGoldValue(m_EffectValue, GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
			}
			break;
		case 11:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 111;
				GameMgr.Instance._AdvisorUI.GetRandomAdvisor();
				// Grants an advisor, then lowers Effect_ValueA of every Army card in the shown,
				// current and drop lists by m_EffectValue. No lower bound is applied.
				for (int num19 = 0; num19 < GameMgr.Instance._CurDeck.ShowCardList.Count; num19++)
				{
					if (GameMgr.Instance._CurDeck.ShowCardList[num19].m_Info.Type.Equals(CardType.Army))
					{
						GameMgr.Instance._CurDeck.ShowCardList[num19].m_Info.Effect_ValueA -= m_EffectValue;
						GameMgr.Instance._CurDeck.ShowCardList[num19].Refresh();
					}
				}
				for (int num20 = 0; num20 < GameMgr.Instance._CurDeck.CurCardList.Count; num20++)
				{
					if (GameMgr.Instance._CurDeck.CurCardList[num20].m_Info.Type.Equals(CardType.Army))
					{
						GameMgr.Instance._CurDeck.CurCardList[num20].m_Info.Effect_ValueA -= m_EffectValue;
						GameMgr.Instance._CurDeck.CurCardList[num20].Refresh();
					}
				}
				for (int num21 = 0; num21 < GameMgr.Instance._DropDeck.DropCardList.Count; num21++)
				{
					if (GameMgr.Instance._DropDeck.DropCardList[num21].m_Info.Type.Equals(CardType.Army))
					{
						GameMgr.Instance._DropDeck.DropCardList[num21].m_Info.Effect_ValueA -= m_EffectValue;
						GameMgr.Instance._DropDeck.DropCardList[num21].Refresh();
					}
				}
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 112;
				// Raises both attack values of every pooled unit and plays the power effect on
				// each.
				for (int num22 = 0; num22 < GameMgr.Instance._PoolMgr.List_OurUnit.Count; num22++)
				{
					GameMgr.Instance._PoolMgr.List_OurUnit[num22].m_Attack += m_EffectValue;
					GameMgr.Instance._PoolMgr.List_OurUnit[num22].m_Attack2 += m_EffectValue;
					GameMgr.Instance._PoolMgr.List_OurUnit[num22].m_HealEffect.PowerEffectActive();
				}
			}
			else if (m_BtnIndex == 2)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 113;
				GameMgr.Instance._GoldUI.SetGoldValue(m_EffectValue, GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
			}
			break;
		case 12:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 121;
				GameMgr.Instance._GoldUI.SetGoldValue(m_EffectValue, GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
				// Gold is granted first, and then the deck view opens with SetDeleteView(false).
				GameMgr.Instance._DeckViewMgr.SetDeleteView(check: false);
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 122;
				GameMgr.Instance._AdvisorUI.GetRandomAdvisor();
				GameMgr.Instance._GoldUI.SetGoldValue(-(int)((float)GameMgr.Instance._GoldUI.m_GoldValue * 0.5f), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 13:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 131;
				// Lowers the tax value and shortens the draw cool time by a fixed 2 seconds.
				GameMgr.Instance._GoldUI.TaxValueUpdate(-m_EffectValue);
				GameMgr.Instance._CurDeck.m_DrawCoolTime -= 2f;
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 132;
				// Same refresh pattern as event 10 button 1, here after raising the product price
				// bonus.
				GameMgr.Instance._FixEvent.m_ProductPlusPrice += m_EffectValue;
				for (int num23 = 0; num23 < GameMgr.Instance._CurDeck.CurCardList.Count; num23++)
				{
					GameMgr.Instance._CurDeck.CurCardList[num23].Refresh();
				}
				for (int num24 = 0; num24 < GameMgr.Instance._CurDeck.ReadyCardList.Count; num24++)
				{
					GameMgr.Instance._CurDeck.ReadyCardList[num24].Refresh();
				}
				for (int num25 = 0; num25 < GameMgr.Instance._CurDeck.ShowCardList.Count; num25++)
				{
					GameMgr.Instance._CurDeck.ShowCardList[num25].Refresh();
				}
				for (int num26 = 0; num26 < GameMgr.Instance._DropDeck.DropCardList.Count; num26++)
				{
					GameMgr.Instance._DropDeck.DropCardList[num26].Refresh();
				}
				GameMgr.Instance._AdvisorUI.GetRandomAdvisor();
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 14:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 141;
				// The type filter, type-check and reinforce flags are set before SetDeleteView, so
				// they are already in place when the view opens.
				GameMgr.Instance._DeckViewMgr.m_TypeNum = CardType.Army;
				GameMgr.Instance._DeckViewMgr.m_TypeCheck = true;
				GameMgr.Instance._DeckViewMgr.m_ReinforceCheck = true;
				GameMgr.Instance._DeckViewMgr.SetDeleteView(check: false);
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 142;
				GameMgr.Instance._GoldUI.SetGoldValue(m_EffectValue, GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 15:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 151;
				GameMgr.Instance._HeroAbility.m_LeaderLevel++;
				GameMgr.Instance._HeroAbility.InfoTxtUpdate();
				List<int> list6 = new List<int>();
				// The loop runs once, so exactly one card 125 is added.
				for (int num30 = 0; num30 < 1; num30++)
				{
					list6.Add(125);
				}
				GameMgr.Instance._CurDeck.SendAddCard(list6);
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 152;
				// Hero cool time is reduced with no lower bound here, while event 34 clamps it.
				GameMgr.Instance._HeroAbility.m_CoolTime -= (float)m_EffectValue;
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 16:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 161;
				// Raises the hunt bonus and takes half of current gold.
				GameMgr.Instance._ProductMgr.m_HuntBonusValue += m_EffectValue;
				GameMgr.Instance._GoldUI.SetGoldValue(-(int)((float)GameMgr.Instance._GoldUI.m_GoldValue * 0.5f), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 162;
				for (int num31 = 0; num31 < GameMgr.Instance._PoolMgr.List_OurUnit.Count; num31++)
				{
					GameMgr.Instance._PoolMgr.List_OurUnit[num31].m_Attack += m_EffectValue;
					GameMgr.Instance._PoolMgr.List_OurUnit[num31].m_Attack2 += m_EffectValue;
					GameMgr.Instance._PoolMgr.List_OurUnit[num31].m_HealEffect.PowerEffectActive();
				}
				List<int> list7 = new List<int>();
				for (int num32 = 0; num32 < 1; num32++)
				{
					list7.Add(125);
				}
				GameMgr.Instance._CurDeck.SendAddCard(list7);
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 17:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 171;
				GameMgr.Instance._HeroAbility.m_LeaderLevel++;
				GameMgr.Instance._HeroAbility.InfoTxtUpdate();
				GameMgr.Instance._FixEvent.m_BuildPlusPrice += m_EffectValue;
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 172;
				// Index of a Build card chosen by GetRaritySelectTypeIndex with rarity argument 2;
				// exactly one copy is added.
				int typeIndex = GameMgr.Instance._DeckMgr.GetRaritySelectTypeIndex(CardType.Build, 2);
				List<int> list8 = new List<int>();
				for (int num33 = 0; num33 < 1; num33++)
				{
					list8.Add(typeIndex);
				}
				GameMgr.Instance._CurDeck.SendAddCard(list8);
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 18:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 181;
				GameMgr.Instance._PopUI.MaxPopUpdate(m_EffectValue);
				// Raises max population at the cost of 2 extra seconds of draw cool time.
				GameMgr.Instance._CurDeck.m_DrawCoolTime += 2f;
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 182;
				// The coroutine grants one advisor now and another 3 s later, running on after the
				// frame exits. Half the gold is taken right away. Event 19 button 1 reuses it.
				Timing.RunCoroutine(Event18_1C());
				GameMgr.Instance._GoldUI.SetGoldValue(-(int)((float)GameMgr.Instance._GoldUI.m_GoldValue * 0.5f), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 19:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 191;
				GameMgr.Instance._GoldUI.TaxValueUpdate(m_EffectValue);
				// Raises tax by m_EffectValue but adds 3 seconds to the draw cool time; event 20
				// button 0 does the same.
				GameMgr.Instance._CurDeck.m_DrawCoolTime += 3f;
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 192;
				Timing.RunCoroutine(Event18_1C());
				GameMgr.Instance._GoldUI.SetGoldValue(-(int)((float)GameMgr.Instance._GoldUI.m_GoldValue * 0.5f), GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 20:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 201;
				GameMgr.Instance._GoldUI.TaxValueUpdate(m_EffectValue);
				GameMgr.Instance._CurDeck.m_DrawCoolTime += 3f;
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 202;
				GameMgr.Instance._GoldUI.SetGoldValue(m_EffectValue, GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
				// Grants gold and removes all advisors.
				GameMgr.Instance._AdvisorUI.DeleteAllAdviser();
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 21:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 211;
				// Leader level rises by m_EffectValue rather than by one, and two copies of card
				// 125 are added.
				GameMgr.Instance._HeroAbility.m_LeaderLevel += m_EffectValue;
				GameMgr.Instance._HeroAbility.InfoTxtUpdate();
				List<int> list9 = new List<int>();
				for (int num34 = 0; num34 < 2; num34++)
				{
					list9.Add(125);
				}
				GameMgr.Instance._CurDeck.SendAddCard(list9);
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 212;
				GameMgr.Instance._GoldUI.SetGoldValue(m_EffectValue, GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
				GameMgr.Instance._AdvisorUI.DeleteAllAdviser();
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 22:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 221;
				GameMgr.Instance._HeroAbility.m_LeaderLevel += m_EffectValue;
				GameMgr.Instance._HeroAbility.InfoTxtUpdate();
				List<int> list10 = new List<int>();
				for (int num35 = 0; num35 < 2; num35++)
				{
					list10.Add(125);
				}
				GameMgr.Instance._CurDeck.SendAddCard(list10);
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 222;
				GameMgr.Instance._ProductMgr.m_HuntBonusValue += m_EffectValue;
				// The tax cut here is a fixed 5 and does not depend on m_EffectValue.
				GameMgr.Instance._GoldUI.TaxValueUpdate(-5);
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 23:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 231;
				GameMgr.Instance._PopUI.MaxPopUpdate(m_EffectValue);
				GameMgr.Instance._CurDeck.m_DrawCoolTime += 3f;
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 232;
				GameMgr.Instance._ProductMgr.m_HuntBonusValue += m_EffectValue;
				GameMgr.Instance._GoldUI.TaxValueUpdate(-5);
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 24:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 241;
				// Button 0 opens the deck view with the reinforce flag set, and button 1 opens it
				// with the card-change flag set.
				GameMgr.Instance._DeckViewMgr.m_ReinforceCheck = true;
				GameMgr.Instance._DeckViewMgr.SetDeleteView(check: false);
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 242;
				GameMgr.Instance._DeckViewMgr.m_CardChangeCheck = true;
				GameMgr.Instance._DeckViewMgr.SetDeleteView(check: false);
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 25:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 251;
				// Calls GetCardReward for Admin cards with upgrade set and arguments 3 and 3, then
				// lowers max population by m_EffectValue.
				GameMgr.Instance._RewardUI.GetCardReward(CardType.Admin, upgrade: true, 3, 3);
				GameMgr.Instance._PopUI.MaxPopUpdate(-m_EffectValue);
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 252;
				GameMgr.Instance._DeckViewMgr.m_CardChangeCheck = true;
				GameMgr.Instance._DeckViewMgr.SetDeleteView(check: false);
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 26:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 261;
				GameMgr.Instance._GoldUI.TaxValueUpdate(m_EffectValue);
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 262;
				GameMgr.Instance._AdvisorUI.GetRandomAdvisor();
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 27:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 271;
				GameMgr.Instance._GoldUI.TaxValueUpdate(m_EffectValue);
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 272;
				GameMgr.Instance._HeroAbility.m_LeaderLevel++;
				GameMgr.Instance._HeroAbility.InfoTxtUpdate();
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 28:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 281;
				GameMgr.Instance._GoldUI.SetGoldValue(m_EffectValue, GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 282;
				// Lengthens m_AltarTime and turns off m_ExtendEnable on the wall manager; event 29
				// button 1 does the same.
				GameMgr.Instance._WaveMgr.m_AltarTime += m_EffectValue;
				GameMgr.Instance._WallMgr.m_ExtendEnable = false;
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 29:
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 291;
				List<int> list11 = new List<int>();
				for (int num36 = 0; num36 < 1; num36++)
				{
					// One Build card from GetRaritySelectTypeIndex with rarity argument 3.
					list11.Add(GameMgr.Instance._DeckMgr.GetRaritySelectTypeIndex(CardType.Build, 3));
				}
				GameMgr.Instance._CurDeck.SendAddCard(list11);
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 292;
				GameMgr.Instance._WaveMgr.m_AltarTime += m_EffectValue;
				GameMgr.Instance._WallMgr.m_ExtendEnable = false;
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 30:
			// Events 30 to 35 first clear achievement locks 15 to 20 in save data, whichever
			// button was pressed. They then unlock the matching Steam achievement if Steam is
			// enabled. Exceptions from the Steam calls are logged and swallowed, so the choice
			// below still applies.
			if (SaveData.Instance.m_SaveData.AchievmentLock[15])
			{
				SaveData.Instance.m_SaveData.AchievmentLock[15] = false;
			}
			if (SteamManager.m_SteamEnable)
			{
				try
				{
					if (!SteamAchievements.Instance.IsAchComplete(15))
					{
						SteamAchievements.Instance.UnLockAch(15);
					}
				}
				catch (Exception)
				{
					Log_Controller.Log("Error : SteamAchievements.Instance.IsAchComplete(15) - Steam Connect Error");
				}
			}
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 301;
				GameMgr.Instance._PopUI.MaxPopUpdate(m_EffectValue);
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 302;
				GameMgr.Instance._RewardUI.GetCardReward(CardType.Build, upgrade: true, 3, 3);
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 31:
			if (SaveData.Instance.m_SaveData.AchievmentLock[16])
			{
				SaveData.Instance.m_SaveData.AchievmentLock[16] = false;
			}
			if (SteamManager.m_SteamEnable)
			{
				try
				{
					if (!SteamAchievements.Instance.IsAchComplete(16))
					{
						SteamAchievements.Instance.UnLockAch(16);
					}
				}
				catch (Exception)
				{
					Log_Controller.Log("Error : SteamAchievements.Instance.IsAchComplete(16) - Steam Connect Error");
				}
			}
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 311;
				List<int> list12 = new List<int>();
				for (int num37 = 0; num37 < m_EffectValue; num37++)
				{
					list12.Add(GameMgr.Instance._DeckMgr.GetKindIndex(CardType.Army));
				}
				// Adds m_EffectValue upgraded Army cards, then calls SetLock on the hero ability.
				// Button 1 calls it too, after raising the draw count.
				GameMgr.Instance._CurDeck.SendAddUpgradeCard(list12);
				GameMgr.Instance._HeroAbility.SetLock();
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 312;
				GameMgr.Instance._CurDeck.m_DrawCardNum += m_EffectValue;
				GameMgr.Instance._HeroAbility.SetLock();
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 32:
			if (SaveData.Instance.m_SaveData.AchievmentLock[17])
			{
				SaveData.Instance.m_SaveData.AchievmentLock[17] = false;
			}
			if (SteamManager.m_SteamEnable)
			{
				try
				{
					if (!SteamAchievements.Instance.IsAchComplete(17))
					{
						SteamAchievements.Instance.UnLockAch(17);
					}
				}
				catch (Exception)
				{
					Log_Controller.Log("Error : SteamAchievements.Instance.IsAchComplete(17) - Steam Connect Error");
				}
			}
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 321;
				// Each coroutine grants an advisor of one type now and another 2.5 s later: Admin
				// for button 0, Army for button 1.
				Timing.RunCoroutine(Event32_1C());
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 322;
				Timing.RunCoroutine(Event32_2C());
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 33:
			if (SaveData.Instance.m_SaveData.AchievmentLock[18])
			{
				SaveData.Instance.m_SaveData.AchievmentLock[18] = false;
			}
			if (SteamManager.m_SteamEnable)
			{
				try
				{
					if (!SteamAchievements.Instance.IsAchComplete(18))
					{
						SteamAchievements.Instance.UnLockAch(18);
					}
				}
				catch (Exception)
				{
					Log_Controller.Log("Error : SteamAchievements.Instance.IsAchComplete(18) - Steam Connect Error");
				}
			}
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 331;
				GameMgr.Instance._GoldUI.TaxValueUpdate(m_EffectValue);
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 332;
				for (int num38 = 0; num38 < GameMgr.Instance._PoolMgr.List_OurUnit.Count; num38++)
				{
					// Adds each value to itself, so HP and max HP double: 40/100 becomes 80/200.
					GameMgr.Instance._PoolMgr.List_OurUnit[num38].m_HP += GameMgr.Instance._PoolMgr.List_OurUnit[num38].m_HP;
					GameMgr.Instance._PoolMgr.List_OurUnit[num38].m_MaxHP += GameMgr.Instance._PoolMgr.List_OurUnit[num38].m_MaxHP;
				}
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 34:
			if (SaveData.Instance.m_SaveData.AchievmentLock[19])
			{
				SaveData.Instance.m_SaveData.AchievmentLock[19] = false;
			}
			if (SteamManager.m_SteamEnable)
			{
				try
				{
					if (!SteamAchievements.Instance.IsAchComplete(19))
					{
						SteamAchievements.Instance.UnLockAch(19);
					}
				}
				catch (Exception)
				{
					Log_Controller.Log("Error : SteamAchievements.Instance.IsAchComplete(19) - Steam Connect Error");
				}
			}
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 341;
				GameMgr.Instance._HeroAbility.m_CoolTime -= (float)m_EffectValue;
				// Example: cool time 5 minus 7 gives -2, which is set to 1. Only results at or
				// below 0 are changed, so 0.5 stays 0.5.
				if (GameMgr.Instance._HeroAbility.m_CoolTime <= 0f)
				{
					GameMgr.Instance._HeroAbility.m_CoolTime = 1f;
				}
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 342;
				// The draw cool time is lowered without a clamp.
				GameMgr.Instance._CurDeck.m_DrawCoolTime -= (float)m_EffectValue;
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		case 35:
			if (SaveData.Instance.m_SaveData.AchievmentLock[20])
			{
				SaveData.Instance.m_SaveData.AchievmentLock[20] = false;
			}
			if (SteamManager.m_SteamEnable)
			{
				try
				{
					if (!SteamAchievements.Instance.IsAchComplete(20))
					{
						SteamAchievements.Instance.UnLockAch(20);
					}
				}
				catch (Exception)
				{
					Log_Controller.Log("Error : SteamAchievements.Instance.IsAchComplete(20) - Steam Connect Error");
				}
			}
			if (m_BtnIndex == 0)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 351;
				GameMgr.Instance._WaveMgr.m_AltarTime += m_EffectValue;
			}
			else if (m_BtnIndex == 1)
			{
				GameMgr.Instance._EventMgr.m_FixEvent.m_ChoiceNum = 352;
				// Collects every card without m_Upgrade from the current, shown and drop lists;
				// ReadyCardList is not scanned.
				List<Card> list13 = new List<Card>();
				for (int num45 = 0; num45 < GameMgr.Instance._CurDeck.CurCardList.Count; num45++)
				{
					if (!GameMgr.Instance._CurDeck.CurCardList[num45].m_Upgrade)
					{
						list13.Add(GameMgr.Instance._CurDeck.CurCardList[num45]);
					}
				}
				for (int num46 = 0; num46 < GameMgr.Instance._CurDeck.ShowCardList.Count; num46++)
				{
					if (!GameMgr.Instance._CurDeck.ShowCardList[num46].m_Upgrade)
					{
						list13.Add(GameMgr.Instance._CurDeck.ShowCardList[num46]);
					}
				}
				for (int num47 = 0; num47 < GameMgr.Instance._DropDeck.DropCardList.Count; num47++)
				{
					if (!GameMgr.Instance._DropDeck.DropCardList[num47].m_Upgrade)
					{
						list13.Add(GameMgr.Instance._DropDeck.DropCardList[num47]);
					}
				}
				// With fewer candidates than m_EffectValue, all candidates are upgraded. For
				// example, 2 candidates and a value of 3 upgrade both.
				if (list13.Count < m_EffectValue)
				{
					for (int num48 = 0; num48 < list13.Count; num48++)
					{
						// The upgrade data is looked up in List_CardUpDB by the card's own
						// m_Info.Index.
						list13[num48].SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[list13[num48].m_Info.Index]);
						if (GameMgr.Instance._CurDeck.ShowCardList.Contains(list13[num48]))
						{
							// Cards currently shown also get the upgrade effect and a green line
							// check.
							list13[num48].m_CardUI.m_TypeEffect.TypeEffectSet(CardSkillType.Upgrade);
							GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);
						}
						// Card positions are reapplied after each card is upgraded, not once at
						// the end.
						GameMgr.Instance._CurDeck.SetCardPosNow(all: true);
					}
				}
				else
				{
					// Otherwise cards are picked at random without repeats, since each pick is
					// removed. With 5 candidates and a value of 2, the picks come from 0–4 and
					// then 0–3. When the count equals m_EffectValue this path also upgrades every
					// candidate.
					for (int num49 = 0; num49 < m_EffectValue; num49++)
					{
						int index = UnityEngine.Random.Range(0, list13.Count);
						list13[index].SetUpgradeInfo(GameMgr.Instance._DeckMgr.List_CardUpDB[list13[index].m_Info.Index]);
						if (GameMgr.Instance._CurDeck.ShowCardList.Contains(list13[index]))
						{
							list13[index].m_CardUI.m_TypeEffect.TypeEffectSet(CardSkillType.Upgrade);
							GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);
						}
						GameMgr.Instance._CurDeck.SetCardPosNow(all: true);
						list13.RemoveAt(index);
					}
				}
			}
			else if (m_BtnIndex == 2)
			{
			}
			break;
		}
		// Common tail for every click that passes the lock, including event indices with no case.
		GameMgr.Instance._SfxMgr.PlaySfx(11);
		GameMgr.Instance._EventMgr.m_FixEvent.EventFrameExit();
	}

	/// <summary>
	/// Shows the preview card on hover, but only for buttons that EventCheck gave a card.
	/// </summary>
	public void PointerEnter()
	{
		if (m_CardCheck)
		{
			m_Card.gameObject.SetActive(value: true);
		}
	}

	/// <summary>
	/// Hides the preview card again when the pointer leaves.
	/// </summary>
	public void PointerExit()
	{
		if (m_CardCheck)
		{
			m_Card.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Grants one random advisor at once and a second one after 3 s of MEC waiting.
	/// </summary>
	private IEnumerator<float> Event18_1C()
	{
		GameMgr.Instance._AdvisorUI.GetRandomAdvisor();
		yield return Timing.WaitForSeconds(3f);
		GameMgr.Instance._AdvisorUI.GetRandomAdvisor();
	}

	/// <summary>
	/// Grants two Admin-type random advisors, 2.5 s apart.
	/// </summary>
	private IEnumerator<float> Event32_1C()
	{
		GameMgr.Instance._AdvisorUI.GetSelectTypeRandomAdvisor(CardType.Admin);
		yield return Timing.WaitForSeconds(2.5f);
		GameMgr.Instance._AdvisorUI.GetSelectTypeRandomAdvisor(CardType.Admin);
	}

	/// <summary>
	/// Grants two Army-type random advisors, 2.5 s apart.
	/// </summary>
	private IEnumerator<float> Event32_2C()
	{
		GameMgr.Instance._AdvisorUI.GetSelectTypeRandomAdvisor(CardType.Army);
		yield return Timing.WaitForSeconds(2.5f);
		GameMgr.Instance._AdvisorUI.GetSelectTypeRandomAdvisor(CardType.Army);
	}
}
