/*
 * Picks which reward option buttons the reward list shows for a box level and lays them out in a
 * row. The Appraiser advisor widens the box and raises the option count from 3 to 4. RewardListSet
 * draws random button indices and keeps only unused ones that fit the level: level 1 takes indices
 * 0 to 3, or index 8 under an extra leader-level and chance check, and other levels take indices 4
 * and up except 8. Index 5 also needs an advisor index and is replaced by the first free index
 * among 0 to 2 when none is available. InfoOff hides every button's info panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardListUI : MonoBehaviour
{
    [SerializeField]
    public ButtonInfoUI[] m_ButtonInfo;

    [SerializeField]
    public Text Txt_GoldTrans;
    [SerializeField]
    public Image Img_Fade;
    /// <summary>
    /// Chosen button indices in draw order; the order sets each button's slot position.
    /// </summary>
    List<int> List_Idx = new List<int>();
    [SerializeField]
    RectTransform Tf_Box;
    public void InfoOff()
    {
        for(int a =0;a<m_ButtonInfo.Length;a++)
        {
            m_ButtonInfo[a].Obj_ButtonInfo.SetActive(false);
        }
    }
    public void RewardListSet(int level)
    {
        // Cleared on each call so that earlier picks do not carry over.
        List_Idx.Clear();

        if (GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Appraiser))
        {
            Tf_Box.sizeDelta = new Vector2(1100, Tf_Box.sizeDelta.y);
        }
        else
        {
            Tf_Box.sizeDelta = new Vector2(923, Tf_Box.sizeDelta.y);
        }

        for (int a = 0; a< m_ButtonInfo.Length; a++)
        {
            m_ButtonInfo[a].gameObject.SetActive(false);
        }
        int count = 0;
        int numCount = GameMgr.Instance._AdvisorUI.AdvisorCheck(Advisor.Appraiser) ? 4 : 3;
        int random =0;
        // Draws repeat until numCount distinct indices are accepted; rejected draws just go around
        // again.
        while(count != numCount)
        {
            random = UnityEngine.Random.Range(0, m_ButtonInfo.Length);

            if (!List_Idx.Contains(random))
            {
                
                if (level == 1)
                {
                    if (random == 8)
                    {
                        // Index 8 is offered on level 1 only when the leader level is below 5, and
                        // then with a 1 in 3 chance (Range(0,3) returns 0, 1 or 2).
                        if (GameMgr.Instance._HeroAbility.m_LeaderLevel < 5 && UnityEngine.Random.Range(0,3) == 0)
                        {
                            List_Idx.Add(random);
                            count++;
                        }
                    }
                    else if(random < 4)
                    {
                        List_Idx.Add(random);
                        count++;
                    }

                }
                else if (random >= 4 && random != 8)
                {
                    if(random == 5)
                    {
                        // An index of -1 means no advisor is available, so the first unused index
                        // among 0, 1 and 2 is taken instead of 5.
                        m_ButtonInfo[random].m_index = GameMgr.Instance._AdvisorUI.GetAllRandomAdvisorIndex();

                        if(m_ButtonInfo[random].m_index == -1)
                        {
                            if(!List_Idx.Contains(0))
                            {
                                List_Idx.Add(0);
                                count++;
                            }
                            else if(!List_Idx.Contains(1))
                            {
                                List_Idx.Add(1);
                                count++;
                            }
                            else if(!List_Idx.Contains(2))
                            {
                                List_Idx.Add(2);
                                count++;
                            }
                        }
                        else
                        {
                            List_Idx.Add(random);
                            count++;
                            // InfoSet runs after m_index has been assigned on the line above.
                            m_ButtonInfo[random].InfoSet();   
                        }
                    }
                    else
                    {
                        List_Idx.Add(random);
                        count++;
                    }
                }
            }
        }
        if (numCount == 3)
        {
            for (int a = 0; a < numCount; a++)
            {
                // With 3 buttons, x is -250, 0 and 250.
                m_ButtonInfo[List_Idx[a]].transform.localPosition = new Vector3((a - 2) * 250 + 250, 20, 0);
                m_ButtonInfo[List_Idx[a]].gameObject.SetActive(true);
            }
        }
        else if (numCount == 4)
        {
            for (int a = 0; a < numCount; a++)
            {
                // With 4 buttons, (a - 2) * 250 + 120 gives x of -380, -130, 120 and 370.
                m_ButtonInfo[List_Idx[a]].transform.localPosition = new Vector3((a - 2) * 250 + 120, 20, 0);
                m_ButtonInfo[List_Idx[a]].gameObject.SetActive(true);
            }
        }
    
    }
        
}
