/*
 * Shows a panel of up to three random advisors that are not yet owned, and closes it once one is
 * taken. AdChoiceInit locks screen scrolling with key 101 and AdChoiceExit releases the same key,
 * so the two calls must pair up.
 */
using UnityEngine;

using System.Collections.Generic;



public class AdvisorChoice : MonoBehaviour

{

	[SerializeField] private GameObject    Obj_Fade;

	[SerializeField] private AdvisorBtn[]  m_AdvisorBtn;



	public GameObject Obj_Main;



	private List<int> list_int = new List<int>();





	private void Awake()
	{
		GameMgr.Instance._AdChoice = this;
	}



	System.Collections.Generic.IEnumerator<float> TestC()
	{

		yield return MEC.Timing.WaitForSeconds(7.0f);

		AdChoiceInit();

	}



	public void AdChoiceInit()

	{

		GameMgr.Instance._ScreenScroll.ScreenScrollLock(101);



		Obj_Main.SetActive(true);

		Obj_Fade.SetActive(true);



		// Picks up to 3 distinct indices in 0..22; GetRandIntArray returns fewer if fewer
		// than 3 are left unowned.
		list_int = GetRandIntArray(3, 23);



		// Buttons past list_int.Count are not refreshed. m_AdvisorBtn needs at least as many
		// entries as the list.
		for (int i = 0; i < list_int.Count; i++)

		{ m_AdvisorBtn[i].InfoSet(list_int[i]); }

	}



	public void AdChoiceExit()

	{

		GameMgr.Instance._ScreenScroll.ScreenUnlock(101);



		Func.Instance.SetTimeScale(Func.Instance.cocos2d.SaveTimeScale);

		Obj_Main.SetActive(false);

		Obj_Fade.SetActive(false);

	}



	// 중복없이 비어있는곳에서 선출된값만 반환

	public List<int> GetRandIntArray(int num, int max)

	{

		List<int> randArray = new List<int>();



		int val = 0;

		bool overLab = false;

		int freeCount = 0;
		// Counting free slots and clamping num keeps the rejection loop below from spinning
		// forever when fewer than num advisors are free.
		for (int k = 0; k < max; k++) { if (!GameMgr.Instance._AdvisorUI.Arr_Advisor[k]) freeCount++; }
		if (num > freeCount) num = freeCount;



		while (randArray.Count < num)

		{

			val = UnityEngine.Random.Range(0, max);

			// A draw is rejected when that advisor is already owned or already picked.
			overLab = GameMgr.Instance._AdvisorUI.Arr_Advisor[val];

			for (int j = 0; j < randArray.Count; j++)

			{

				if (randArray[j] == val)

				{

					overLab = true;

					break;



				}

			}

			if (!overLab) { randArray.Add(val); }

		}

		return randArray;

	}

}
