/*
 * Shows a fixed story event as a modal panel with up to eight choice buttons. EventCall records
 * the index, so a repeated index only logs. It then starts a MEC coroutine that waits, optionally
 * after a delay, until the deck, scrolling, card selection and time scale are idle. EventInfoSet
 * then fills the title, text, illustration and buttons from the FixEvent_DB3 rows. While the panel
 * is shown, it adds 31 to the deck's List_CorCheck, locks scrolling with 40 and sets the time
 * scale to 0; EventFrameExit undoes these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using MEC;
using TMPro;

public class EventFrame : MonoBehaviour
{
	[SerializeField] public FixEvent_DB3 m_FixEventDB;
	[SerializeField] private Image Img_Fade;
	[SerializeField] private Text Txt_Title;
	[SerializeField] private Text Txt_Descript;
	[SerializeField] private Image Img_illuste;
	[SerializeField] private EventBtn[] m_EventBtn;

	/// <summary>
	/// Row index of the event on screen. GetEffectValue, DisableScript and DescriptSetting all read
	/// this row, so it must be set before they are called.
	/// </summary>
	[HideInInspector] public int m_CurIndex;
	[HideInInspector] public int m_ChoiceNum;
	[HideInInspector] public int m_AdminPlusPrice;
	[HideInInspector] public int m_ProductPlusPrice;
	[HideInInspector] public int m_BuildPlusPrice;
	/// <summary>
	/// Effect value for each visible button slot, stored by slot position. The eight entries match
	/// the eight possible options.
	/// </summary>
	[HideInInspector] public int[] m_EffectValue = new int[8];
	/// <summary>
	/// Indices already requested. EventCall checks this list before starting a coroutine.
	/// </summary>
	[HideInInspector] public List<int> List_Recrod = new List<int>();
	
	private List<int> list_int = new List<int>();
	CoroutineHandle _corhandle;

	/// <summary>
	/// Language sheet, cached once in Init and not read again. Text comes from this sheet, while
	/// the illustration and effect values come from sheet 0.
	/// </summary>
	private int m_snum;
	private bool m_Init;
	
	/// <summary>
	/// Runs once, on the first call to either EventCall overload.
	/// </summary>
	private void Init()
	{
		m_snum = SaveData.Instance.m_SaveData.LanguageIndex;

		// On game over, the pending wait coroutine is stopped so no panel opens afterwards.
		GameMgr.Instance._EventMgr.m_GameOverEvent += () =>
		{
			GameOverSet();
		};
	}

	public void EventCall(int index)
	{
		if (!m_Init)
		{
			m_Init = true;
			Init();
		}

		if (!List_Recrod.Contains(index))
		{
			List_Recrod.Add(index);
			// _corhandle keeps only the most recent coroutine, and that is the one GameOverSet
			// kills.
			_corhandle = Timing.RunCoroutine(EventCallC(index));
		}
		else
			Log_Controller.Log("중복된 고정 이벤트 입니다 - Index :" + index);
	}

	IEnumerator<float> EventCallC(int index)
	{
		// Polls once per frame (yield 0f) until every blocking condition clears, including a time
		// scale of exactly 1.
		while (!GameMgr.Instance._CurDeck.CorCheck() ||
			GameMgr.Instance._CurDeck.SwapDrawCheck() ||
			GameMgr.Instance._CurDeck.CorNumCheck(31) ||
			GameMgr.Instance._ScreenScroll.LockCheck() ||
			GameMgr.Instance.SelectOfShowCardID != 0 ||
			Time.timeScale != 1 ||
            GameMgr.Instance._DeckViewMgr.m_UseCheck)
        {
			yield return 0f;
		}
		EventInfoSet(index);
	}

	public void EventCall(int index, float delay)
	{
		if (!m_Init)
		{
			m_Init = true;
			Init();
		}

		if (!List_Recrod.Contains(index))
		{
			List_Recrod.Add(index);
			_corhandle = Timing.RunCoroutine(EventCallC(index, delay));
		}
		else
			Log_Controller.Log("중복된 고정 이벤트 입니다 - Index :" + index);
	}

	IEnumerator<float> EventCallC(int index, float delay)
	{
		// The delay runs out first; only then does the same idle polling as the other overload
		// begin.
		yield return Timing.WaitForSeconds(delay);
		while (!GameMgr.Instance._CurDeck.CorCheck() ||
			GameMgr.Instance._CurDeck.SwapDrawCheck() ||
			GameMgr.Instance._CurDeck.CorNumCheck(31) ||
			GameMgr.Instance._ScreenScroll.LockCheck() ||
			GameMgr.Instance.SelectOfShowCardID != 0 ||
			Time.timeScale != 1 ||
            GameMgr.Instance._DeckViewMgr.m_UseCheck)
        {
			yield return 0f;
		}
		EventInfoSet(index);
	}

	private void EventInfoSet(int index)
	{
		// Show cards are reset both before and after the panel is set up.
		for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
		{
			GameMgr.Instance._CurDeck.ShowCardList[i].StateReset();
		}
		// If the game is already over, the marker 31 is removed and nothing is shown. The index
		// stays in List_Recrod, so the event will not fire again.
		GameMgr.Instance._CurDeck.List_CorCheck.Add(31);
		if (GameMgr.Instance._EventMgr.m_GameOver)
		{
			GameMgr.Instance._CurDeck.List_CorCheck.Remove(31);
			return;
		}

		
		GameMgr.Instance._ScreenScroll.ScreenScrollLock(40);
		// Gameplay is paused while the panel is open. EventFrameExit restores the saved scale.
		Func.Instance.SetTimeScale(0f);
		Img_Fade.gameObject.SetActive(true);

		m_CurIndex = index;

		Txt_Title.text = m_FixEventDB.sheets[m_snum].list[index].Name;
		// The sheet stores line breaks as a literal backslash-n, which is turned into real
		// newlines here.
		Txt_Descript.text = m_FixEventDB.sheets[m_snum].list[index].Script.Replace(@"\n", "\n");
		Img_illuste.sprite = Func.Instance.LoadSprite("Card/illuste/FixEvent/Event_Illust_Fixed_" + m_FixEventDB.sheets[0].list[index].Illustration);

		list_int.Clear();

		EventRecord record;
		record = new EventRecord();
		record.Txt_Name = Txt_Title.text;
		record.Index = m_CurIndex;
		// Fixed events are appended to the same record list that _RandEvent keeps.
		GameMgr.Instance._RandEvent.List_Record.Add(record);

		// Chooses which option indices get buttons. Index 0 gives 3 distinct options from 0–7 in
		// random order, and index 2 gives [0,1]. Any index not listed here, such as 4, 7 or 36,
		// leaves list_int empty, so no buttons are shown.
		if (index == 0) list_int = GetRandIntArray(3, 8);
		else if (index == 1) list_int = GetRandIntArray(2, 2); // 전자결재시스템
		else if (index == 2) list_int = GetRandIntArray(2, 2); // 행운의 주식투자
		else if (index == 3) list_int = GetRandIntArray(3, 3); // 전자결재시스템
		else if (index == 5) list_int = GetRandIntArray(3, 3); // 프로젝트의 최종 결재
        else if (index == 6) list_int = GetRandIntArray(2, 2); // 지식 습득의 비밀
        else if (index == 8 || index == 9 || index == 10 || index == 11) list_int = GetRandIntArray(3, 3); // 첫번째 출장, 첫번째 접대, 회식
        else if (index >= 12 && index <= 17) list_int = GetRandIntArray(2, 2); // 야근 이벤트
        else if (index >= 18 && index <= 23) list_int = GetRandIntArray(2, 2); // 제품 조립 실패
        else if (index >= 24 && index <= 29) list_int = GetRandIntArray(2, 2); // 프로젝트 긴급 지원
        else if (index >= 30 && index <= 35) list_int = GetRandIntArray(2, 2); // 위기의 야근

        // All buttons are hidden first so slots from an earlier event don't stay visible.
        for (int i = 0; i < m_EventBtn.Length; i++)
        {
			m_EventBtn[i].gameObject.SetActive(false);
		}

		// 버튼 갯수만큼 반복
		for (int i = 0; i < list_int.Count; i++)
		{
			m_EventBtn[i].gameObject.SetActive(true);
			m_EventBtn[i].m_BtnIndex = list_int[i];
			m_EventBtn[i].m_EventIndex = m_CurIndex;
			// Slot i shows option list_int[i]. For example, with list_int [5,0,3], slot 0 gets
			// Button6's effect value.
			m_EventBtn[i].m_EffectValue = m_EffectValue[i] = GetEffectValue(list_int[i]);


			// When EventCheck returns true, interactable, m_Disable and the text are not set here.
			if (m_EventBtn[i].EventCheck(list_int[i]) == false)
			{
				// 활성화 작업
				m_EventBtn[i].Btn_mine.interactable = true;
				m_EventBtn[i].m_Disable = false;
				m_EventBtn[i].Txt_Descript.text = DescriptSetting(list_int[i], m_EventBtn[i].m_EffectValue);
			}
		}

		this.gameObject.SetActive(true);


		for (int i = 0; i < GameMgr.Instance._CurDeck.ShowCardList.Count; i++)
		{
			GameMgr.Instance._CurDeck.ShowCardList[i].StateReset();
		}
	}

	/// <summary>
	/// Undoes the 31 marker and the scroll lock 40 set in EventInfoSet. Time scale and fade are
	/// restored only while the ad choice panel is closed.
	/// </summary>
	public void EventFrameExit()
	{
		GameMgr.Instance._CurDeck.List_CorCheck.Remove(31);
		this.gameObject.SetActive(false);
		GameMgr.Instance._ScreenScroll.ScreenUnlock(40);
		if (!GameMgr.Instance._AdChoice.Obj_Main.activeSelf)
		{
			Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);
			Img_Fade.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns num distinct values from 0 to max-1. When num equals max it returns 0..max-1 in
	/// order; otherwise the values come in random order through retry-on-duplicate. Requires num
	/// &lt;= max, or the loop cannot end.
	/// </summary>
	public List<int> GetRandIntArray(int num, int max)
	{
		List<int> result = new List<int>();

		if(num != max)
        {

		    int rand = 0;
		    bool duplicated = false;

		    while (result.Count < num)
		    {
			    duplicated = false;
			    // The integer Range excludes max, so values fall between 0 and max-1.
			    rand = UnityEngine.Random.Range(0, max);
			    for (int i = 0; i < result.Count; i++)
			    {
				    if (result[i] == rand)
				    {
					    duplicated = true;
					    break;
				    }
			    }
			    if (!duplicated)
			    {
				    result.Add(rand);
			    }
		   }
            }
		else
        {
                for( int i = 0; i < max; i++)
                {
                result.Add(i);
            }
        }
        
		return result;
	}

	/// <summary>
	/// Maps options 0–7 to Button1–Button8 effect values of row m_CurIndex on sheet 0. Any other
	/// value logs an error and returns 0.
	/// </summary>
	int GetEffectValue(int index)
	{
		if (index == 0) return m_FixEventDB.sheets[0].list[m_CurIndex].Button1_EffectValueA;
		else if (index == 1) return m_FixEventDB.sheets[0].list[m_CurIndex].Button2_EffectValueA;
		else if (index == 2) return m_FixEventDB.sheets[0].list[m_CurIndex].Button3_EffectValueA;
		else if (index == 3) return m_FixEventDB.sheets[0].list[m_CurIndex].Button4_EffectValueA;
		else if (index == 4) return m_FixEventDB.sheets[0].list[m_CurIndex].Button5_EffectValueA;
		else if (index == 5) return m_FixEventDB.sheets[0].list[m_CurIndex].Button6_EffectValueA;
		else if (index == 6) return m_FixEventDB.sheets[0].list[m_CurIndex].Button7_EffectValueA;
		else if (index == 7) return m_FixEventDB.sheets[0].list[m_CurIndex].Button8_EffectValueA;
		Log_Controller.ErLog("Error : GetEffectValue - 없는 index 값입니다.");
		return 0;
	}

	/// <summary>
	/// Only options 0 and 1 have a disabled-state text, taken from the language sheet.
	/// </summary>
	public string DisableScript(int index)
	{
		if (index == 0) return m_FixEventDB.sheets[m_snum].list[m_CurIndex].Disabled_Button_TextA;
		else if (index == 1) return m_FixEventDB.sheets[m_snum].list[m_CurIndex].Disabled_Button_TextB;
		Log_Controller.ErLog("Error : DisableScript - 없는 index 값입니다");
		return string.Empty;

	}

	/// <summary>
	/// Builds a button's text by replacing each "(A" plus the character after it with value. For
	/// example, "Gain (A) gold" with 50 becomes "Gain 50 gold".
	/// </summary>
	public string DescriptSetting(int _valIndex, int value)
	{
		StringBuilder sb = new StringBuilder();
		string text = "";
		if (_valIndex == 0)
		{
			text = m_FixEventDB.sheets[m_snum].list[m_CurIndex].Button1_Text;
		}
		else if (_valIndex == 1)
		{
			text = m_FixEventDB.sheets[m_snum].list[m_CurIndex].Button2_Text;
		}
		else if (_valIndex == 2)
		{
			text = m_FixEventDB.sheets[m_snum].list[m_CurIndex].Button3_Text;
		}
		else if (_valIndex == 3)
		{
			text = m_FixEventDB.sheets[m_snum].list[m_CurIndex].Button4_Text;
		}
		else if (_valIndex == 4)
		{
			text = m_FixEventDB.sheets[m_snum].list[m_CurIndex].Button5_Text;
		}
		else if (_valIndex == 5)
		{
			text = m_FixEventDB.sheets[m_snum].list[m_CurIndex].Button6_Text;
		}
		else if (_valIndex == 6)
		{
			text = m_FixEventDB.sheets[m_snum].list[m_CurIndex].Button7_Text;
		}
		else if (_valIndex == 7)
		{
			text = m_FixEventDB.sheets[m_snum].list[m_CurIndex].Button8_Text;
		}
		else
		{
			Log_Controller.ErLog("Error : DescriptSetting - 없는 _valIndex 값입니다.");
			text = string.Empty;
		}

		for (int i = 0; i < text.Length; i++)
		{
			// A "(" in the last position has no following character and is copied as is.
			if (i + 1 < text.Length)
			{
				if (text[i].ToString().Equals("("))
				{
					if (text[i + 1].ToString().Equals("A"))
					{
						sb.Append(value);
						// Together with the loop's i++, this skips three characters: '(', 'A' and
						// the next one.
						i += 2;
						continue;
					}
				}
			}

			sb.Append(text[i]);
		}
		return sb.ToString();
	}

	public void GameOverSet()
	{
		// Stops only the coroutine held in _corhandle.
		Timing.KillCoroutines(_corhandle);
	}
}
