/*
 * Stores a nonempty typed game ID in the save data, hides the box and saves; empty input is
 * ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class MakeIdBox : MonoBehaviour
{
    [SerializeField]
    private InputField m_InputField;
    public void OK_Btn()
    {
        if (m_InputField.text != string.Empty)
        {
            SaveData.Instance.m_SaveData.GameID = m_InputField.text;
            this.gameObject.SetActive(false);
            SaveData.Instance.Save();
        }
    }
}
