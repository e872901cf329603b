/*
 * Draws a ring gauge with an icon chosen by level, and the caller drives it through AlarmUpdate
 * with an elapsed fraction, a level and an x position. As the fraction grows, the gauge empties
 * and its pivot turns, and the object hides itself when the fraction reaches 1. Game over switches
 * it off for the rest of its life through AlarmOff. A click moves the camera to the last x
 * position it received.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class TreasureAlarm : MonoBehaviour {

    [SerializeField] private Image Img_Icon;
    [SerializeField] private Image Img_Gauge;
    [SerializeField] private Transform Tf_Pivot;
    [SerializeField] private Animator Ani_GaugeLine;

    [HideInInspector] public float m_ParentTime = 0f;
    private CoroutineHandle _corhandle = new CoroutineHandle ();
    /// <summary>
    /// Keeps Start from subscribing to the game over event more than once.
    /// </summary>
    private bool m_OverCheck = false;
    private RewardBoxUI m_TreasureBox;
    [HideInInspector] public float m_PosX;
    /// <summary>
    /// Starts at -1 so that the first AlarmUpdate with a level from 1 to 4 loads an icon.
    /// </summary>
    [HideInInspector] public int m_level = -1;
    /// <summary>
    /// Once set, every AlarmUpdate only hides the object.
    /// </summary>
    private bool m_AlarmOff = false;

    private void Start () {
        if (!m_OverCheck) {
            m_OverCheck = true;
            GameMgr.Instance._EventMgr.m_GameOverEvent += () => {
                AlarmOff ();
            };
        }
    }

    /// <summary>
    /// per is the elapsed fraction, so at per 0.25 the pivot turns to -90 degrees and the gauge is
    /// 0.75 full. At per 1 or more, after game over, or once switched off, it hides and returns.
    /// The icon is reloaded only when the level changes, and levels outside 1 to 4 keep the current
    /// icon.
    /// </summary>
    public void AlarmUpdate (float per, int _level, float _x) {
        if (m_AlarmOff || GameMgr.Instance._EventMgr.m_GameOver || per >= 1f) {
            if (gameObject.activeSelf) {
                gameObject.SetActive (false);
            }
            return;
        }
        m_PosX = _x;
        if (m_level != _level) {
            m_level = _level;
            if (m_level == 1) {
                Img_Icon.sprite = Func.Instance.LoadSprite ("GameScene/Object/TreasureBox_Normal");
            } else if (m_level == 2) {
                Img_Icon.sprite = Func.Instance.LoadSprite ("GameScene/Object/TreasureBox_Rare");
            } else if (m_level == 3) {
                Img_Icon.sprite = Func.Instance.LoadSprite ("GameScene/UI/Icon_Merchant2");
            } else if (m_level == 4) {
                Img_Icon.sprite = Func.Instance.LoadSprite ("GameScene/UI/UI_Icon_Scroll");
            }

        }
        if (!gameObject.activeSelf) {
            gameObject.SetActive (true);
        }
        Tf_Pivot.localRotation = Quaternion.Euler (new Vector3 (0f, 0f, -per * 360f));
        Img_Gauge.fillAmount = 1f - per;
    }

    private IEnumerator<float> AlarmTimeCheckC () {
        float childTime = 0f;
        m_ParentTime += GameMgr.Instance._WaveMgr.m_AlarmTime;
        Ani_GaugeLine.speed = 1 / m_ParentTime;
        while (Img_Gauge.fillAmount < 1f) {
            childTime += Time.deltaTime;
            Tf_Pivot.localRotation = Quaternion.Euler (new Vector3 (0f, 0f, -(childTime / m_ParentTime) * 360f));
            Img_Gauge.fillAmount = 1 - (childTime / m_ParentTime);
            yield return 0f;
        }
        m_ParentTime = 0f;
        gameObject.SetActive (false);
        Img_Gauge.fillAmount = 0f;
    }

    /// <summary>
    /// Stops its coroutine, hides the object and leaves the gauge full.
    /// </summary>
    public void AlarmOff () {
        m_AlarmOff = true;
        Timing.KillCoroutines (_corhandle);
        gameObject.SetActive (false);
        Img_Gauge.fillAmount = 1f;
    }

    /// <summary>
    /// Unity calls this on a mouse press over this object's collider, and the same pause, game over
    /// and tutorial guards as the line alerts apply.
    /// </summary>
    private void OnMouseDown () {
        if (GameMgr.Instance._KeyMap.m_Pause ||
            GameMgr.Instance._EventMgr.m_GameOver ||
            GameMgr.Instance._TutorialMgr.m_STutoActCheck) {
            return;
        }
        GameMgr.Instance._ScreenScroll.CameraMoveByAlarm (new Vector2 (m_PosX, 0f), 0.3f);
    }
}
