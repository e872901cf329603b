/*
 * Manages the leader selection boxes on the title screen, shown four at a time across two
 * arrow-switched pages. Awake sets lock icons from save data in the demo build and clears them
 * otherwise, but boxes from index 4 on always end up locked. SetLeader highlights one of the first
 * four boxes and grays out the others.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChoiceLeader : MonoBehaviour
{
    public Material Mat_Grayscale;
    public LeaderBox[] m_LeaderBox;

    [SerializeField]
    private GameObject Obj_RightDir, Obj_LeftDir;

    private void Awake()
    {
        if(SaveData.IsDemo)
        {
            // Starts at 1, so box 0's lock is never changed here.
            for(int i = 1; i < m_LeaderBox.Length; i++)
            {
                m_LeaderBox[i].Obj_Lock.SetActive(SaveData.Instance.m_SaveData.Lock_Leader[i]);
            }
        }
        else
        {
            for (int i = 1; i < m_LeaderBox.Length; i++)
            {
                m_LeaderBox[i].Obj_Lock.SetActive(false);
            }
        }
        
        
        // Runs after both branches, so it overrides them for every box from index 4.
        for(int i = 4; i < m_LeaderBox.Length; i++)
        {
            m_LeaderBox[i].Obj_Lock.SetActive(true);
        }
    }

    public void SetLeader(int index)
    {
        // Only indexes 0 to 3 are selectable; larger values leave the display unchanged.
        if(index <= 3)
        {
            m_LeaderBox[index].Img_Leader.material = null;
            m_LeaderBox[index].Obj_Glow.SetActive(true);
            for(int i = 0; i < m_LeaderBox.Length; i++)
            {
                if(i != index)
                {
                    m_LeaderBox[i].Img_Leader.material = Mat_Grayscale;
                    m_LeaderBox[i].Obj_Glow.SetActive(false);
                }
            }
        }
    }

    public void RightDirBtn()
    {
        Obj_LeftDir.SetActive(true);
        Obj_RightDir.SetActive(false);

        // Boxes 0 to 3 form the first page and the rest the second; each arrow button hides itself
        // and shows the other.
        for(int i = 0; i < m_LeaderBox.Length; i++)
        {
            if(i < 4)
            {
                m_LeaderBox[i].gameObject.SetActive(false);
            }
            else
            {
                m_LeaderBox[i].gameObject.SetActive(true);
            }
        }
    }

    public void LeftDirBtn()
    {
        Obj_LeftDir.SetActive(false);
        Obj_RightDir.SetActive(true);

        for (int i = 0; i < m_LeaderBox.Length; i++)
        {
            if (i < 4)
            {
                m_LeaderBox[i].gameObject.SetActive(true);
            }
            else
            {
                m_LeaderBox[i].gameObject.SetActive(false);
            }
        }
    }



}
