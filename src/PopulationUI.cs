/*
 * Tracks the population: the current count in use and a maximum. It shows the free slots over the
 * maximum and answers whether a change fits. Awake registers this instance on GameMgr, sets the
 * base sum from InsMaxPopNum (5 when that is zero) with a multiplier of 1, and refreshes.
 * MaxPopUpdate moves the base sum and recomputes the capped maximum, and SetPopNum adds to the
 * current count. Both recheck the green card line and redraw the text, and MaxPopUpdate also
 * refreshes every tax office. Redrawing unlocks achievement 9 once the maximum reaches 100,
 * through Steam when it is enabled or else through a saved lock flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopulationUI : MonoBehaviour
{
    [SerializeField]
    Image Img_Icon;
    [SerializeField]
    GameObject Obj_InfoBox;
    [SerializeField]
    public Text Txt_PopNum;       //인구수//refresh
    [SerializeField]
    public int InsMaxPopNum;        //프리팹에 수치 입력 받고 인구수 계산으로 사용.
    [HideInInspector]
    public int m_CurPopNum;
    [HideInInspector]
    public int m_MaxPopNum;

    [HideInInspector]
    public int m_SumPopValue;       
    [HideInInspector]
    public float m_PopMulValue;        

    [HideInInspector]
    public Transform Tf;            //인구 수치 참조

    void Awake()
    {
        GameMgr.Instance._PopUI = this;
        Tf = transform;

        m_CurPopNum = 0;
        m_PopMulValue = 1f;
        if (InsMaxPopNum == 0)
        {
            // A prefab value of 0 falls back to a base of 5.
            m_SumPopValue = 5;
        }
        else
        {
            m_SumPopValue = InsMaxPopNum;      //입력된 최대 인구수 값
        }
            
        // With a multiplier of 1 the maximum equals the base sum, for example 7 gives 7; the cast
        // drops fractions for other multipliers.
        m_MaxPopNum = (int)(m_SumPopValue * m_PopMulValue); //최대 인구수 계산

        //인구수 정보 refresh
        SetPopNum(0);
    }

    //인구수 정보 refresh
    void SetPopText()
    {
        if (SteamManager.m_SteamEnable)
        {
            if (!SteamAchievements.Instance.IsAchComplete(9))//인구
            {
                if (m_MaxPopNum >= 100)
                {
                    SteamAchievements.Instance.UnLockAch(9);//인구
                }
            }
        }
        else
        {
            if (SaveData.Instance.m_SaveData.AchievmentLock[9])//인구
            {
                if (m_MaxPopNum >= 100)
                {
                    SaveData.Instance.m_SaveData.AchievmentLock[9] = false;
                }
            }
        }

        // Free slots are the maximum minus the current count; when that is negative, the else
        // branch shows a red 0.
        if(m_MaxPopNum - m_CurPopNum >= 0)  // 인구가 마이너스가 되면 안됨.
        {
            //인구수 정보 텍스트 삽입
            //7/5
            if (m_MaxPopNum - m_CurPopNum > Defines.MaximumUnitNum)
            {
                Txt_PopNum.text = Defines.MaximumUnitNum + "/" + Defines.MaximumUnitNum;
            }
            else
                if (m_MaxPopNum > Defines.MaximumUnitNum)
                    Txt_PopNum.text = (m_MaxPopNum - m_CurPopNum) + "/" + Defines.MaximumUnitNum;

            // This if/else sets the text in every case within this branch; for example, a maximum
            // of 10 and a current count of 3 show "7/10".
            if (m_MaxPopNum < 0)
            {
                Txt_PopNum.text = (m_MaxPopNum - m_CurPopNum) + "/" + "0";
            }
            else
            {
                Txt_PopNum.text = (m_MaxPopNum - m_CurPopNum) + "/" + (m_MaxPopNum);
            }
        }
        else
        {
            if (m_MaxPopNum > Defines.MaximumUnitNum)
            {
                // The rich-text tag colours the 0 red; for example, a maximum of 4 and a current
                // count of 6 show a red 0 over 4 through the middle case.
                Txt_PopNum.text = "<color=#FF0000FF>0</color>/" + Defines.MaximumUnitNum;
            }
            else if (m_MaxPopNum > 0)
            {
                Txt_PopNum.text = "<color=#FF0000FF>0</color>/" + (m_MaxPopNum);
            }
            else
            {
                Txt_PopNum.text = "<color=#FF0000FF>0</color>/" + "0";
            }
        }
    }

    // 인구수가 1증가하거나 감소할때 최대인구수 refresh
    public void MaxPopUpdate(int num)
    {
        m_SumPopValue += num;

        // The floor keeps removals from pushing the base below zero: a base of 3 plus -5 gives 0,
        // so the maximum is 0.
        if (m_SumPopValue < 0)  //인구수 값이 0보다 작아지지 않도록 예외처리
        {
            m_SumPopValue = 0;
        }
        m_MaxPopNum = (int)(m_SumPopValue * m_PopMulValue);

        // The maximum is capped at Defines.MaximumUnitNum after the multiplier is applied.
        if (m_MaxPopNum > Defines.MaximumUnitNum)
            m_MaxPopNum = Defines.MaximumUnitNum;

        SetPopText();

        GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);

        //세금 사무소 수치 refresh
        if (!(GameMgr.Instance._BuildingMgr.List_TaxOffice.Count == 0))
        {
            for (int i = 0; i < GameMgr.Instance._BuildingMgr.List_TaxOffice.Count; i++)
            {
                GameMgr.Instance._BuildingMgr.List_TaxOffice[i].BuildEffect36();
            }
        }
    }

    //인구수 value값을 받아 인구수 수치 초과여부
    public bool PopNumCheck(int value)
    {
        // A value of 0 always fits. A positive value fits when the current count plus the value
        // stays within the maximum: with 8 of 10, 2 fits and 3 doesn't. A negative value is tested
        // against the maximum rather than the current count.
        if (value >= 0)
        {
            if (value == 0)
            {
                return true;
            }
            else
            {
                if (m_CurPopNum + value <= m_MaxPopNum)
                    return true;
                else
                    return false;
            }
        }
        else
        {
            if (m_MaxPopNum + value >= 0)
                return true;
            else
                return false;
        }
    }

    //현재 인구수를 value만큼 refresh
    public void SetPopNum(int value)
    {
        // The count isn't clamped, so it can exceed the maximum; SetPopText then shows the red 0.
        m_CurPopNum += value;
        GameMgr.Instance._CurDeck.ShowLineCheck(CardLine.Green);

        SetPopText();
    }

    public void PointerEnter()
    {
        Obj_InfoBox.SetActive(true);
    }

    public void PointerExit()
    {
        Obj_InfoBox.SetActive(false);

        // Leaving resets both the text and the icon to their default materials.
        Txt_PopNum.material = null;
        Img_Icon.material = null;
    }
}
