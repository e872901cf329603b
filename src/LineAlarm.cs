/*
 * One pooled line alert in the stack that AlarmMgr keeps. A Set*Alarm call resets the object
 * through AlarmInit and records its kind in m_State. It also stores a camera target or enemy index
 * in m_Value and takes its icon and text from AlarmMgr.Ref_ATT. The alert stays up for 30 seconds,
 * then fades for 0.3 seconds and closes; a click instead acts on the stored kind and closes at
 * once. Closing hides the object, removes it from AlarmMgr.List_LineAlarm and has AlarmMgr restack
 * the rest.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class LineAlarm : MonoBehaviour {

    #region Alarm_Variable

    public Image Img_Icon;
    public Image Img_Frame;
    public Text Txt_descript;
    public Animator Ani_Txt;
    [HideInInspector] public Transform Tf;
    [HideInInspector] public GameObject m_Obj;
    /// <summary>
    /// Selects both the Ref_ATT text and the click action.
    /// </summary>
    [HideInInspector] public AlarmATT m_State;
    /// <summary>
    /// Set only by SetBuildingAlarm and cleared by AlarmInit, so AlarmDelete(Building) matches
    /// building alerts only.
    /// </summary>
    [HideInInspector] public Building m_Building;

    private CoroutineHandle m_corhandle;
    private CoroutineHandle m_corFadeOut;
    /// <summary>
    /// Camera x target for most kinds, or the enemy index for Monster alerts.
    /// </summary>
    private float m_Value;
    /// <summary>
    /// Used both as the length of the fade tweens and as the wait before closing.
    /// </summary>
    private float m_FadeTime = 0.3f;

    private void Awake () {
        m_Obj = gameObject;
        Tf = transform;
    }

    /// <summary>
    /// Does the same caching as Awake; AlarmInit calls it when Tf is still null, which covers a Set
    /// call reaching a pooled object whose Awake has not run yet.
    /// </summary>
    private void Init () {
        m_Obj = gameObject;
        Tf = transform;
    }
    #endregion Alarm_Variable

    /// <summary>
    /// Resets a reused alert. It stops the timeout and fade, and restores the colors and
    /// clickability that AlarmFadeOut changed. It then clears m_Building, shows the alert at the
    /// top slot (-900, 380) and starts a fresh 30 second timeout. Callers set the kind-specific
    /// fields after this.
    /// </summary>
    private void AlarmInit () {
        Timing.KillCoroutines (m_corhandle);
        Timing.KillCoroutines (m_corFadeOut);
        GameMgr.Instance._SfxMgr.PlaySfx (13);
        Img_Frame.raycastTarget = true;
        Img_Frame.color = Collector.Color_Basic;
        Img_Icon.color = Collector.Color_Basic;
        Txt_descript.color = Collector.Color_Basic;
        if (Tf == null) {
            Init ();
        }
        Ani_Txt.enabled = true;
        m_Building = null;
        m_Obj.SetActive (true);
        m_corhandle = Timing.RunCoroutine (AlarmTimeOutC ());
        Tf.localPosition = new Vector3 (-900f, 380f, 0f);
        Tf.localScale = new Vector3 (1f, 1f, 1f);
    }

    #region Alarm_Code

    /// <summary>
    /// The wave number goes before the text, so wave 3 reads as 3 followed by the Wave entry of
    /// Ref_ATT. Both language branches assign the same text, and any other LanguageIndex leaves the
    /// previous text in place.
    /// </summary>
    public void SetWaveAlarm (int _WaveNum) {
        AlarmInit ();
        m_State = AlarmATT.Wave;
        Img_Icon.sprite = Func.Instance.LoadSprite ("GameScene/UI/Icon_Enemy");

        if (SaveData.Instance.m_SaveData.LanguageIndex == 0) {
            Txt_descript.text = _WaveNum + GameMgr.Instance._AlarmMgr.Ref_ATT[(int) m_State].text;
        } else if (SaveData.Instance.m_SaveData.LanguageIndex == 1) {
            Txt_descript.text = _WaveNum + GameMgr.Instance._AlarmMgr.Ref_ATT[(int) m_State].text;
        }
    }

    /// <summary>
    /// m_Value keeps the enemy index that AlarmClick passes to the info box.
    /// </summary>
    public void SetEnemyAlarm (int _EnemyNum) {
        GameMgr.Instance._AlarmMgr.m_TimeZeroCheck = false;
        AlarmInit ();
        m_Value = _EnemyNum;
        m_State = AlarmATT.Monster;
        Img_Icon.sprite = Func.Instance.LoadSprite ("GameScene/UI/Tip_Icon");
        if (SaveData.Instance.m_SaveData.LanguageIndex == 0) {
            Txt_descript.text = GameMgr.Instance._AlarmMgr.Ref_ATT[(int) m_State].text;
        } else if (SaveData.Instance.m_SaveData.LanguageIndex == 1) {
            Txt_descript.text = GameMgr.Instance._AlarmMgr.Ref_ATT[(int) m_State].text;
        }
    }

    /// <summary>
    /// Red text; m_Value is the x position the camera moves to on click.
    /// </summary>
    public void SetAttackAlarm (float xpos) {
        AlarmInit ();
        m_Value = xpos;
        m_State = AlarmATT.Attack;
        Img_Icon.sprite = Func.Instance.LoadSprite ("GameScene/UI/Icon_Aim");
        Txt_descript.color = Collector.m_Col_Red;
        if (SaveData.Instance.m_SaveData.LanguageIndex == 0) {
            Txt_descript.text = GameMgr.Instance._AlarmMgr.Ref_ATT[(int) m_State].text;
        } else if (SaveData.Instance.m_SaveData.LanguageIndex == 1) {
            Txt_descript.text = GameMgr.Instance._AlarmMgr.Ref_ATT[(int) m_State].text;
        }
    }

    /// <summary>
    /// Only levels 1 and 2 change the icon; any other level keeps the sprite the object had before.
    /// </summary>
    public void SetTreasureAlarm (float xpos, int level) {
        AlarmInit ();
        m_Value = xpos;
        m_State = AlarmATT.Treasure;
        if (level == 1) {
            Img_Icon.sprite = Func.Instance.LoadSprite ("GameScene/Object/TreasureBox_Normal");
        } else if (level == 2) {
            Img_Icon.sprite = Func.Instance.LoadSprite ("GameScene/Object/TreasureBox_Rare");
        }
        Txt_descript.color = Collector.m_Col_Yel;
        if (SaveData.Instance.m_SaveData.LanguageIndex == 0) {
            Txt_descript.text = GameMgr.Instance._AlarmMgr.Ref_ATT[(int) m_State].text;
        } else if (SaveData.Instance.m_SaveData.LanguageIndex == 1) {
            Txt_descript.text = GameMgr.Instance._AlarmMgr.Ref_ATT[(int) m_State].text;
        }
    }

    public void SetMerchantAlarm (float xpos) {
        AlarmInit ();
        m_Value = xpos;
        m_State = AlarmATT.Merchant;
        Img_Icon.sprite = Func.Instance.LoadSprite ("GameScene/UI/BuildUI/UI_Icon_Shop");
        if (SaveData.Instance.m_SaveData.LanguageIndex == 0) {
            Txt_descript.text = GameMgr.Instance._AlarmMgr.Ref_ATT[(int) m_State].text;
        } else if (SaveData.Instance.m_SaveData.LanguageIndex == 1) {
            Txt_descript.text = GameMgr.Instance._AlarmMgr.Ref_ATT[(int) m_State].text;
        }
    }

    /// <summary>
    /// m_Value comes from the building's world x. Card indices 14 and 118 get fixed icons, and all
    /// others copy the icon from the building's build UI. The text is the card name, a space, then
    /// the Building entry of Ref_ATT.
    /// </summary>
    public void SetBuildingAlarm (Building _building) {
        AlarmInit ();
        m_Building = _building;
        m_Value = _building.m_Tf.position.x;
        m_State = AlarmATT.Building;
        if (_building.m_CardInfo.Index != 14 && _building.m_CardInfo.Index != 118) {
            Img_Icon.sprite = _building.m_BuildUI.Img_Icon.sprite;
        } else if (_building.m_CardInfo.Index == 14) {
            Img_Icon.sprite = Func.Instance.LoadSprite ("GameScene/UI/BuildUI/UI_Icon_Stone");
        } else if (_building.m_CardInfo.Index == 118) {
            Img_Icon.sprite = Func.Instance.LoadSprite ("GameScene/UI/BuildUI/UI_Icon_Balista");
        }
        if (SaveData.Instance.m_SaveData.LanguageIndex == 0) {
            Txt_descript.text = _building.m_CardInfo.Name + " " + GameMgr.Instance._AlarmMgr.Ref_ATT[(int) m_State].text;
        } else if (SaveData.Instance.m_SaveData.LanguageIndex == 1) {
            Txt_descript.text = _building.m_CardInfo.Name + " " + GameMgr.Instance._AlarmMgr.Ref_ATT[(int) m_State].text;
        }
    }

    /// <summary>
    /// m_Value is set before AlarmInit, which leaves it unchanged, so a click moves the camera to x
    /// 0.
    /// </summary>
    public void SetNPC_Alarm () {
        m_Value = 0f;
        AlarmInit ();
        m_State = AlarmATT.NPC;
        Img_Icon.sprite = Func.Instance.LoadSprite ("GameScene/UI/UI_Icon_Scroll");
        if (SaveData.Instance.m_SaveData.LanguageIndex == 0) {
            Txt_descript.text = GameMgr.Instance._AlarmMgr.Ref_ATT[(int) m_State].text;
        } else if (SaveData.Instance.m_SaveData.LanguageIndex == 1) {
            Txt_descript.text = GameMgr.Instance._AlarmMgr.Ref_ATT[(int) m_State].text;
        }
    }

    #endregion Alarm_Code

    /// <summary>
    /// Ignored while paused, after game over or while m_STutoActCheck is set. Wave alerts move the
    /// camera to the wall limit opposite the wave's direction, so Right gives m_LeftLimit. Monster
    /// alerts open the enemy info box, but if time is already stopped they return and nothing
    /// closes. Other kinds move the camera to m_Value.
    /// </summary>
    public void AlarmClick () {
        if (GameMgr.Instance._KeyMap.m_Pause ||
            GameMgr.Instance._EventMgr.m_GameOver ||
            GameMgr.Instance._TutorialMgr.m_STutoActCheck) {
            return;
        }
        if (m_State == AlarmATT.Wave) {
            Vector2 _vec = new Vector2 (0f, 0f);
            if (GameMgr.Instance._WaveMgr.m_CurWaveDir == WaveDir.Right) {
                _vec.x = GameMgr.Instance._WallMgr.m_LeftLimit;
            } else {
                _vec.x = GameMgr.Instance._WallMgr.m_RightLimit;
            }
            GameMgr.Instance._ScreenScroll.CameraMoveByAlarm (_vec, 0.3f);
        } else if (m_State == AlarmATT.Monster) {
            if (Time.timeScale == 0f) {
                return;
            }
            GameMgr.Instance._AlarmMgr.m_MonInfoBox.InfoBoxOpen_Btn ((int) m_Value);
        } else if (m_State == AlarmATT.Attack) {
            GameMgr.Instance._ScreenScroll.CameraMoveByAlarm (new Vector2 (m_Value, 0f), 0.3f);
        } else if (m_State == AlarmATT.Treasure) {
            GameMgr.Instance._ScreenScroll.CameraMoveByAlarm (new Vector2 (m_Value, 0f), 0.3f);
        } else if (m_State == AlarmATT.Merchant) {
            GameMgr.Instance._ScreenScroll.CameraMoveByAlarm (new Vector2 (m_Value, 0f), 0.3f);
        } else if (m_State == AlarmATT.Building) {
            GameMgr.Instance._ScreenScroll.CameraMoveByAlarm (new Vector2 (m_Value, 0f), 0.3f);
        } else if (m_State == AlarmATT.NPC) {
            GameMgr.Instance._ScreenScroll.CameraMoveByAlarm (new Vector2 (m_Value, 0f), 0.3f);
        }
        AlarmClose ();
        // AlarmClose already restacks when the object was active; this call issues the moves again
        // in either case.
        GameMgr.Instance._AlarmMgr.AlarmPosUpdate ();
    }

    #region Alarm_Fade

    /// <summary>
    /// Turning off the animator and the raycast target keeps the alert from being clicked while the
    /// 0.3 second fades run; AlarmFadeOutC closes it when they end.
    /// </summary>
    public void AlarmFadeOut () {
        Ani_Txt.enabled = false;
        Img_Frame.raycastTarget = false;
        Func.Instance.cocos2d.FadeOut (m_FadeTime, 0f, ref Img_Frame);
        Func.Instance.cocos2d.FadeOut (m_FadeTime, 0f, ref Img_Icon);
        Func.Instance.cocos2d.FadeOut (m_FadeTime, 0f, ref Txt_descript);
        m_corFadeOut = Timing.RunCoroutine (AlarmFadeOutC ());
    }

    private IEnumerator<float> AlarmFadeOutC () {
        yield return Timing.WaitForSeconds (m_FadeTime);
        AlarmClose ();
    }

    /// <summary>
    /// 경고 알람을 닫고 모든 참조 삭제
    /// </summary>
    public void AlarmClose () {
        // The active check turns repeated closes into no-ops, so a click and a finished fade
        // cannot both restack.
        if (m_Obj.activeSelf) {
            m_Obj.SetActive (false);
            AlarmKill ();
            GameMgr.Instance._AlarmMgr.AlarmPosUpdate ();
        }
    }
    /// <summary>
    /// Removes the alert from the manager's list and stops its timeout and fade, but only while it
    /// is still listed; it does not hide the object.
    /// </summary>
    public void AlarmKill () {
        if (GameMgr.Instance._AlarmMgr.List_LineAlarm.Contains (this)) {
            GameMgr.Instance._AlarmMgr.List_LineAlarm.Remove (this);
            Timing.KillCoroutines (m_corhandle);
            Timing.KillCoroutines (m_corFadeOut);
        }
    }
    /// <summary>
    /// Hides the object and stops its coroutines without touching the manager's list.
    /// </summary>
    public void GameOverSet () {
        m_Obj.SetActive (false);
        Timing.KillCoroutines (m_corFadeOut);
        Timing.KillCoroutines (m_corhandle);
    }
    private IEnumerator<float> AlarmTimeOutC () {
        yield return Timing.WaitForSeconds (30f);
        AlarmFadeOut ();
    }

    #endregion Alarm_Fade

    /// <summary>
    /// Stops the coroutines so that none of them touches this object after it is destroyed.
    /// </summary>
    private void OnDestroy () {
        Timing.KillCoroutines (m_corFadeOut);
        Timing.KillCoroutines (m_corhandle);
    }
}
