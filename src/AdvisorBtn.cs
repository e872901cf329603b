/*
 * Fills one advisor choice button with the advisor's picture, localised name and a description
 * whose key letters become effect numbers, and turns a click into taking that advisor. InfoSet
 * stores the index that ValueCheck and PointerClick later read, so it has to run before either of
 * them. Names and descriptions come from the current language's sheet, but effect numbers always
 * come from sheet 0. The pointer handlers show and hide the info box.
 */
using UnityEngine;

using UnityEngine.UI;

using System;



public class AdvisorBtn : MonoBehaviour

{

	public Image         Img_Advisor;

	public GameObject    Obj_InfoBox;

	public Text          Txt_InfoName;

	public Text          Txt_InfoDescript;



	/// <summary>
	/// Only InfoSet sets this, so it stays 0 until the first InfoSet call.
	/// </summary>
	private int m_AdIndex;





	public void InfoSet(int index)

	{

		Obj_InfoBox.SetActive(false);

		m_AdIndex = index;

		// Sprite numbers here start at 1: index 0 loads Adviser_1.
		Img_Advisor.sprite = Func.Instance.LoadSprite("GameScene/UI/Advisor/Adviser_" + (index + 1));

		// Reads the sheet of the chosen language, as AdvisorIcon does.
		Txt_InfoName.text = GameMgr.Instance._AdvisorUI.m_AdvisorDB.sheets[SaveData.Instance.m_SaveData.LanguageIndex].list[index].Name;

		string descript = GameMgr.Instance._AdvisorUI.m_AdvisorDB.sheets[SaveData.Instance.m_SaveData.LanguageIndex].list[index].Description;

		/* 고문 중 설명값 2개인 값들  등장순서 : D,N,E,M,G,J index : 12, 15, 16, 17, 19, 20 */

		if (index == 12 || index == 15 || index == 16 || index == 17 || index == 19 || index == 20)
		{ Txt_InfoDescript.text = ColorSetting(descript, "A", "B", TextColor.Blue); }
		else
		{ Txt_InfoDescript.text = ColorSetting(descript, "A", TextColor.Blue); }
	}





	/// <summary>
	/// Maps a key letter to this advisor's effect value from sheet 0, whatever the language. Any
	/// other string returns 0, and so does a key whose value is 0.
	/// </summary>
	public int ValueCheck(string a)

	{

		if (a.Equals("A"))

		{ return GameMgr.Instance._AdvisorUI.m_AdvisorDB.sheets[0].list[m_AdIndex].EffectValueA; }

		else if (a.Equals("B"))

		{ return GameMgr.Instance._AdvisorUI.m_AdvisorDB.sheets[0].list[m_AdIndex].EffectValueB; }



		return 0;

	}



	/// <summary>
	/// Rebuilds the text one character at a time. Each character equal to index becomes its
	/// coloured value. '[', ']' and '%' are dropped, and other characters are copied, except that a
	/// non-key 'A' or 'B' with a non-zero value becomes its plain number. Example: "+[A]%" with
	/// EffectValueA 10 and Blue gives "+", the blue tag, "10%", then the end tag.
	/// </summary>
	public string ColorSetting(string script, string index, TextColor _color)

	{

		System.Text.StringBuilder colorScript = new System.Text.StringBuilder();

		for (int i = 0; i < script.Length; i++)

		{

			if (script[i].ToString().Equals(index))

			{

				// Green never re-adds the '%'. With any colour other than Green or Blue, the key
				// character adds nothing.
				if (_color.Equals(TextColor.Green))

				{ // 초록리한색

					colorScript.Append(Defines.TextColor_Green + ValueCheck(script[i].ToString()) + Defines.TextColor_End);

				}

				else if (_color.Equals(TextColor.Blue))

				{

					// Looks two characters ahead when they exist, as in "[A]%"; the dropped '%'
					// is re-added inside the colour tags.
					if (i + 2 < script.Length && script[i + 2].ToString().Equals("%"))

					{ // 파랑

						colorScript.Append(Defines.TextColor_Blue + ValueCheck(script[i].ToString()) + "%" + Defines.TextColor_End);

					}

					else

					{ // 파랑

						colorScript.Append(Defines.TextColor_Blue + ValueCheck(script[i].ToString()) + Defines.TextColor_End);

					}

				}



			}

			else if(!script[i].ToString().Equals(index))

			{

				if (!script[i].ToString().Equals("[")) {

					if (!script[i].ToString().Equals("]"))

					{

						if(!script[i].ToString().Equals("%"))

						{

							if (ValueCheck(script[i].ToString()) == 0)

							{ colorScript.Append(script[i]); }

							else

							{ colorScript.Append(ValueCheck(script[i].ToString())); }

						}

					}

				}

			}

		}

		return colorScript.ToString();

	}



	/// <summary>
	/// Walks the text like the single-key overload, but colours both index1 and index2.
	/// </summary>
	public string ColorSetting(string script, string index1, string index2, TextColor _color)

	{

		System.Text.StringBuilder colorScript = new System.Text.StringBuilder();

		for (int i = 0; i < script.Length; i++)

		{

			if (script[i].ToString().Equals(index1) || script[i].ToString().Equals(index2))

			{

				if (_color.Equals(TextColor.Green))

				{ // 초록리한색

					colorScript.Append(Defines.TextColor_Green + ValueCheck(script[i].ToString()) + Defines.TextColor_End);

				}

				else if (_color.Equals(TextColor.Blue))

				{

					if (i + 2 < script.Length && script[i + 2].ToString().Equals("%"))

					{ // 파랑

						colorScript.Append(Defines.TextColor_Blue + ValueCheck(script[i].ToString()) + "%" + Defines.TextColor_End);

					}

					else

					{ // 파랑

						colorScript.Append(Defines.TextColor_Blue + ValueCheck(script[i].ToString()) + Defines.TextColor_End);

					}

				}



			}

			else if (!script[i].ToString().Equals(index2))

			{

				if (!script[i].ToString().Equals(index1))

				{

					if (!script[i].ToString().Equals("["))

					{

						if (!script[i].ToString().Equals("]"))

						{

							if (!script[i].ToString().Equals("%"))

							{

								if (ValueCheck(script[i].ToString()) == 0)

								{ colorScript.Append(script[i]); }

								else

								{ colorScript.Append(ValueCheck(script[i].ToString())); }

							}

						}

					}

				}

			}

		}

		return colorScript.ToString();

	}





	public void PointerEnter()

	{

		if (!Obj_InfoBox.activeSelf)

		{ Obj_InfoBox.SetActive(true); }

	}



	/// <summary>
	/// Closing through AdChoiceExit also unlocks scrolling and restores the saved time scale.
	/// </summary>
	public void PointerClick()

	{

		GameMgr.Instance._AdvisorUI.GetAdvisor((Advisor)m_AdIndex);

		GameMgr.Instance._AdChoice.AdChoiceExit();

	}



	public void PointerExit()

	{ /*  마우스 나갈때 : 정보창 끄기 */

		Obj_InfoBox.SetActive(false);

	}

}
