/*
 * Shows a paused info panel for one enemy and tracks which enemies the player has not seen yet.
 * AlarmMgr calls NewEnemyCheck to decide whether to raise a new-enemy alert, and LineAlarm opens
 * the panel through InfoBoxOpen_Btn. OK_Btn, or a tap on the backdrop, closes the panel and
 * restores time and scrolling.
 */
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class MonsterInfoBox : MonoBehaviour {

    #region MonsterInfoBox_Variable

    [SerializeField] private GameObject Obj_Fade;
    [SerializeField] private Animator m_Animator;

    [SerializeField] private Text Txt_Title;
    [SerializeField] private Text Txt_Attack;
    [SerializeField] private Text Txt_HP;
    [SerializeField] private Text Txt_Gold;
    [SerializeField] private Text Txt_Skill;
    [SerializeField] private Text Txt_Descrit;
    [SerializeField] private GameObject[] m_Enemy;
    #endregion MonsterInfoBox_Variable

    private void Awake () {
        GameMgr.Instance._MonsterInfoBox = this;
    }

    /// <summary>
    /// Returns true once per enemy, because the first call clears that index's save flag and later
    /// calls return false.
    /// </summary>
    public bool NewEnemyCheck (int index) {
        if (SaveData.Instance.m_SaveData.EnemyLock[index]) {
            SaveData.Instance.m_SaveData.EnemyLock[index] = false;
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Stops game time and locks screen scrolling with key 33; OK_Btn unlocks with the same key, so
    /// the two must match.
    /// </summary>
    public void InfoBoxOpen_Btn (int index) {
        Time.timeScale = 0f;
        GameMgr.Instance._ScreenScroll.ScreenScrollLock (33);
        MonsterInfoBoxSet (index);
        GameMgr.Instance._SfxMgr.PlaySfx (13);
        Obj_Fade.SetActive (true);
        m_Animator.gameObject.SetActive (true);
        m_Animator.enabled = true;
    }

    /// <summary>
    /// Only the view at index stays active. Each text reads the enemy table sheet for the current
    /// LanguageIndex, then the row at index.
    /// </summary>
    public void MonsterInfoBoxSet (int index) {
        for (int i = 0; i < m_Enemy.Length; i++) {
            m_Enemy[i].gameObject.SetActive (false);
        }
        m_Enemy[index].gameObject.SetActive (true);
        int language = SaveData.Instance.m_SaveData.LanguageIndex;
        Txt_Title.text = GameMgr.Instance._WaveMgr.m_EnemyDB.sheets[language].list[ index].Name;
        Txt_Attack.text = GameMgr.Instance._WaveMgr.m_EnemyDB.sheets[language].list[ index].AttackDamage.ToString();
        Txt_HP.text = GameMgr.Instance._WaveMgr.m_EnemyDB.sheets[language].list[ index].HitPoint.ToString();
        Txt_Gold.text = GameMgr.Instance._WaveMgr.m_EnemyDB.sheets[language].list[ index].Reward.ToString();
        Txt_Skill.text = GameMgr.Instance._WaveMgr.m_EnemyDB.sheets[language].list[ index].Skill;
        Txt_Descrit.text = GameMgr.Instance._WaveMgr.m_EnemyDB.sheets[language].list[ index].Description;
    }

    /// <summary>
    /// Undoes InfoBoxOpen_Btn: hides the backdrop and panel, unlocks scrolling and sets the time
    /// scale back to 1.
    /// </summary>
    public void OK_Btn () {
        Obj_Fade.SetActive (false);
        m_Animator.enabled = false;
        m_Animator.gameObject.SetActive (false);
        GameMgr.Instance._SfxMgr.PlaySfx (11);
        GameMgr.Instance._ScreenScroll.ScreenUnlock (33);
        Func.Instance.SetTimeScale (1f);
    }

    /// <summary>
    /// A tap on the backdrop closes the panel the same way as the OK button.
    /// </summary>
    public void FadeImg_Click () {
        OK_Btn ();
    }
}
