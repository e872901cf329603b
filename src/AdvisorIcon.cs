/*
 * Drives one advisor icon: fills its name, description and sprite, plays its entry animation, and
 * shows a hover info box. IconSet and PointerEnter use GameMgr's data, while the Statis variants
 * use Mgr's collector, and ValueCheck picks whichever is available. Tf and Tf_InfoBox are cached
 * by the first IconSet or StatisIconSet, so the animation, PosCheck and the pointer handlers need
 * one of those calls first. OnDestroy stops the animation coroutines.
 */
using MEC;



using System.Collections.Generic;

using System.Text;



using UnityEngine;

using UnityEngine.UI;



public class AdvisorIcon : MonoBehaviour

{

	[SerializeField] public Image Img_Icon;

	[SerializeField] private GameObject Obj_InfoBox;

	[SerializeField] private Text Txt_Name;

	[SerializeField] private Text Txt_Descript;

	[SerializeField] private GameObject Obj_Effect;

	[HideInInspector] public Transform Tf;

	[HideInInspector] public Transform Tf_InfoBox;



	private CoroutineHandle _corhandle;

	private CoroutineHandle _corMove;

	private CoroutineHandle _corScale;



	string m_descript;



	[HideInInspector] public int m_index;

	[HideInInspector] public bool m_GrayScale;





	/// <summary>
	/// Leaves the icon hidden and unclickable. IconMoveC may show it, and enables raycasts when its
	/// animation ends.
	/// </summary>
	public void IconSet(Advisor _index)

	{

		Img_Icon.raycastTarget = false;

		gameObject.SetActive(false);

		if (Tf == null)

		{

			Tf = transform;

			Tf_InfoBox = Obj_InfoBox.transform;

		}

		m_index = (int)_index;

		int lanIndex = SaveData.Instance.m_SaveData.LanguageIndex;

		Txt_Name.text = GameMgr.Instance._AdvisorUI.m_AdvisorDB.sheets[lanIndex].list[m_index].Name;

		m_descript = GameMgr.Instance._AdvisorUI.m_AdvisorDB.sheets[lanIndex].list[m_index].Description;

		Txt_Descript.text = ColorSetting(m_descript, Defines.TextColor_Blue);

		Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/Advisor/Adviser_" + m_index);

	}



	public void StatisIconSet(Advisor _index)

	{

		Img_Icon.raycastTarget = true;

		gameObject.SetActive(true);

		if (Tf == null)

		{

			Tf = transform;

			Tf_InfoBox = Obj_InfoBox.transform;

		}

		m_index = (int)_index;

		int lanIndex = SaveData.Instance.m_SaveData.LanguageIndex;

		Txt_Name.text = Mgr.Instance._collector.m_AdvisorDB.sheets[lanIndex].list[m_index].Name;

		m_descript = Mgr.Instance._collector.m_AdvisorDB.sheets[lanIndex].list[m_index].Description;

		Txt_Descript.text = ColorSetting(m_descript, Defines.TextColor_Blue);

		Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/Advisor/Adviser_" + m_index);

	}



	public void IconMove()

	{

		_corhandle = Timing.RunCoroutine(IconMoveC());

	}



	private IEnumerator<float> IconMoveC()

	{

		// Saves the laid-out position as the end point before jumping to the start pose.
		Vector3 Pos_End = Tf.localPosition;

		Tf.localPosition = new Vector3(-780.0f, -480.0f, Tf.position.z);

		Tf.localScale = new Vector3(2.5f, 2.5f, 1.0f);



		GameObject obj = gameObject;



		if (GameMgr.Instance._AdvisorUI.Img_Dir)
		{
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}

		// Shakes by -20, +40 and -20 degrees in 0.1 s steps, then holds for 0.6 s before the
		// rotation is zeroed.
		Func.Instance.cocos2d.RotationTo(0.1f, new Vector3(0f, 0f, -20f), ref obj);

		yield return Timing.WaitForSeconds(0.1f);



		Func.Instance.cocos2d.RotationTo(0.1f, new Vector3(0f, 0f, 40f), ref obj);

		yield return Timing.WaitForSeconds(0.1f);



		Func.Instance.cocos2d.RotationTo(0.1f, new Vector3(0f, 0f, -20f), ref obj);

		yield return Timing.WaitForSeconds(0.6f);



		Tf.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));



		// Moves toward Pos_End and scales back to 1 together over 0.7 s. The matching wait ensures
		// IconLineUp and clicks come only after both finish.
		_corMove = Func.Instance.cocos2d.MoveByLocal(Pos_End, 0.7f, ref obj);

		_corScale = Func.Instance.cocos2d.ScaleTo(0.7f, new Vector2(1.0f, 1.0f), ref obj);



		yield return Timing.WaitForSeconds(0.7f);

		GameMgr.Instance._AdvisorUI.IconLineUp();

		Img_Icon.raycastTarget = true;

		Obj_Effect.SetActive(true);



		yield return Timing.WaitForSeconds(1.5f);

		Obj_Effect.SetActive(false);

	}



	/// <summary>
	/// Offsets the info box according to the icon's x: 150 gives -65, 120 gives -40 and 90 gives
	/// -15, keeping y and z. Matching uses exact float equality, so any other x, even a close one,
	/// resets the box to (0, -90, 0).
	/// </summary>
	public void PosCheck()

	{

		if (Tf.localPosition.x == 150.0f)

		{

			Tf_InfoBox.localPosition = new Vector3(-65, Tf_InfoBox.localPosition.y, Tf_InfoBox.localPosition.z);

		}

		else if (Tf.localPosition.x == 120.0f)

		{

			Tf_InfoBox.localPosition = new Vector3(-40, Tf_InfoBox.localPosition.y, Tf_InfoBox.localPosition.z);

		}

		else if (Tf.localPosition.x == 90.0f)

		{

			Tf_InfoBox.localPosition = new Vector3(-15, Tf_InfoBox.localPosition.y, Tf_InfoBox.localPosition.z);

		}

		else

		{

			Tf_InfoBox.localPosition = new Vector3(0, -90, 0);

		}

	}



	/// <summary>
	/// Plain-text form of the description: each '[' plus the next two characters becomes the key's
	/// value, so "+[A]%" with EffectValueA 10 gives "+10%". Every '[' must be followed by at least
	/// two characters.
	/// </summary>
	public string DescriptSetting()

	{

		StringBuilder colorScript = new StringBuilder();

		for (int i = 0; i < m_descript.Length; i++)

		{

			if (m_descript[i].ToString().Equals("["))

			{

				colorScript.Append(ValueCheck(m_descript[i + 1].ToString()));

				i += 2;

			}

			else colorScript.Append(m_descript[i]);

		}

		return colorScript.ToString();

	}



	/// <summary>
	/// When the character three places after '[' is '%', four characters are consumed and the '%'
	/// goes inside the tags, so "[A]%" with value 10 gives the colour tag, "10%", then the end tag.
	/// Otherwise "[A]" becomes just the tagged value.
	/// </summary>
	public string ColorSetting(string script, string _color)

	{

		// 스트링으로 숫자를 전환할때 색을 먹여서 전환하는 코드

		StringBuilder colorScript = new StringBuilder();

		for (int i = 0; i < script.Length; i++)

		{

			if (script[i].ToString().Equals("["))

			{

				if (script.Length > i + 3 && script[i + 3].ToString().Equals("%"))

				{

					colorScript.Append(_color + ValueCheck(script[i + 1].ToString()) + "%" + Defines.TextColor_End);

					i += 3;

				}

				else

				{

					colorScript.Append(_color + ValueCheck(script[i + 1].ToString()) + Defines.TextColor_End);

					i += 2;

				}



			}

			else colorScript.Append(script[i]);

		}

		return colorScript.ToString();

	}



	public int ValueCheck(string a)

	{

		// Uses sheet 0 of GameMgr's advisor data when _AdvisorUI is set, and otherwise Mgr's
		// collector. Keys other than "A" and "B" give 0.
		if (GameMgr.Instance._AdvisorUI != null)

		{

			if (a.Equals("A"))

			{ return GameMgr.Instance._AdvisorUI.m_AdvisorDB.sheets[0].list[m_index].EffectValueA; }

			else if (a.Equals("B"))

			{ return GameMgr.Instance._AdvisorUI.m_AdvisorDB.sheets[0].list[m_index].EffectValueB; }

			return 0;

		}

		else

		{

			if (a.Equals("A"))

			{ return Mgr.Instance._collector.m_AdvisorDB.sheets[0].list[m_index].EffectValueA; }

			else if (a.Equals("B"))

			{ return Mgr.Instance._collector.m_AdvisorDB.sheets[0].list[m_index].EffectValueB; }

			return 0;

		}

	}





	public void PointerEnter()

	{

		if (!m_GrayScale)

		{

			Img_Icon.material = Func.Instance._collector.Mat_Highlight;

		}

		// As the last sibling, the enlarged icon and its info box draw over neighbouring icons.
		Tf.SetAsLastSibling();

		Tf.localScale = new Vector3(1.2f, 1.2f, 1.0f);

		Obj_InfoBox.SetActive(true);

	}



	public void StatisPointerEnter()

	{

		Mgr.Instance._SfxMgr.PlaySfx(5);



		if (!m_GrayScale)

		{ Img_Icon.material = Mgr.Instance._collector.Mat_Highlight; }

		Tf.SetAsLastSibling();

		Tf.localScale = new Vector3(1.2f, 1.2f, 1.0f);

		Obj_InfoBox.SetActive(true);

	}



	public void PointerExit()

	{

		// A grayscale icon's material is left unchanged on both enter and exit.
		if (!m_GrayScale)

		{ Img_Icon.material = null; }

		Tf.localScale = Vector3.one;

		Obj_InfoBox.SetActive(false);

	}



	/// <summary>
	/// Stops all three animation coroutines so none of them keeps touching this object after it is
	/// destroyed.
	/// </summary>
	private void OnDestroy()

	{

		Timing.KillCoroutines(_corScale);

		Timing.KillCoroutines(_corhandle);

		Timing.KillCoroutines(_corMove);

	}

}
