/*
 * Runs the win and loss presentations. GameWinSet starts a coroutine that first waits for the deck
 * to settle, then shuts down the gold, slot, wave, building, environment, alarm and reward
 * managers. It then centres and zooms the camera, slides UI away, closes the letterbox and opens
 * GameOverUI as a win. GameOverSet1 follows the same steps with a smaller zoom, then makes
 * citizens run and spawns event enemies through MakeEnemy before opening GameOverUI as a loss.
 * Each spawned unit gets its own EventUnitActionC coroutine that moves it outward for 2.5 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine.UI;
using Spine.Unity;

/// <summary>
/// 승패이벤트 연출
/// </summary>
public class GO_Event : MonoBehaviour
{
    [SerializeField] private GameObject Obj_WinEffect;
    [SerializeField] private GameObject Obj_Cards;
    [SerializeField] private GameObject Obj_Exit;
    [SerializeField] private GameObject Obj_Decks;
    [SerializeField] private GameObject Obj_HeroA;
    [SerializeField] public CreditUI m_CreditUI;
    public SurveyUI m_SurveyUI;
    [SerializeField] public Camera Cam_Water;
    [SerializeField] public GameOverUI m_GameOverUI;
    [SerializeField] public Image[] Img_LetterBox;
    public void GameWinSet()
    {
        Timing.RunCoroutine(GameWinSetC());
    }
    IEnumerator<float> GameWinSetC()
    {
        // Each pass yields one frame. The sequence continues only when time is running, CorCheck
        // is true, no swap draw is active and SelectOfShowCardID is 0.
        while (Time.timeScale == 0 || (GameMgr.Instance._CurDeck.CorCheck() == false || GameMgr.Instance._CurDeck.SwapDrawCheck() == true || GameMgr.Instance.SelectOfShowCardID != 0))
        {
            yield return 0f;
        }
        GameMgr.Instance._GoldUI.GameOverSet();
        GameMgr.Instance._SlotMgr.GameOverSet();
        GameMgr.Instance._WaveMgr.GameOverSet();
        GameMgr.Instance._BuildingMgr.GameOverSet();
        GameMgr.Instance._EnvMgr.GameOverSet();
        GameMgr.Instance._AlarmMgr.GameOverSet();
        GameMgr.Instance._RewardUI.GameOverSet();
        Obj_WinEffect.SetActive(true);
        GameMgr.Instance.UI_Interaction = false;
        // In the win path m_GameOver is set only after the wait, so EventMgr keeps counting play
        // time until then.
        GameMgr.Instance._EventMgr.m_GameOver = true;
        GameMgr.Instance._BgmMgr.StopAllSound();
        Obj_Cards.gameObject.SetActive(false);

        GameMgr.Instance._CursorMgr.SetCursorState(CursorState.Point);
        Func.Instance.SetTimeScale(1f);
        GameMgr.Instance._ScreenScroll.ScreenScrollLock(-1);
        // Camera travel time is the DistanceX result times 0.1, capped at 2 s. A distance of 12
        // gives 1.2 s, while 30 gives 3 s, cut to 2 s. The same capped value drives the wait, so
        // the next steps start as the camera arrives.
        float time = Func.Instance.DistanceX(new Vector2(0f, 0f), GameMgr.Instance._ScreenScroll.Tf_Camera.position) * 0.1f;
        GameMgr.Instance._ScreenScroll.CameraMoveBy(new Vector2(0f, 0f), time < 2f ? time : 2f);

        yield return Timing.WaitForSeconds(time < 2f ? time : 2f);
        GameMgr.Instance._BgmMgr.PlaySoundLoop((int)BgmSound_Index.VictoryLoop);
        Func.Instance.cocos2d.MoveByLocal(new Vector2(0f, 700f), 1f, ref Obj_Exit);
        Func.Instance.cocos2d.MoveByLocal(new Vector2(0f, -250f), 1f, ref Obj_Decks);
        Func.Instance.cocos2d.MoveByLocal(new Vector2(0f, -700f), 1f, ref Obj_HeroA);
        Func.Instance._collector.Obj_UICanvas.SetActive(false);
        Func.Instance._collector.Obj_CardCanvas.SetActive(false);
        Func.Instance._collector.Obj_WorldEvent.SetActive(false);
        // The win zooms to 4.5, while the loss path uses 3.
        GameMgr.Instance._ScreenScroll.CameraZoom(4.5f, 1.5f);
        GameObject lobj = Img_LetterBox[0].gameObject;
        // The two letterbox bars move 470 units in opposite directions over 1.5 s; LettereReset
        // later hides them.
        Func.Instance.cocos2d.MoveByLocal(new Vector2(0f, -470f), 1.5f, ref lobj);
        lobj = Img_LetterBox[1].gameObject;
        Func.Instance.cocos2d.MoveByLocal(new Vector2(0f, 470f), 1.5f, ref lobj);
        // The 2.5 s wait covers the 1.5 s zoom and letterbox moves, plus one more second, before
        // the record movie and result UI start.
        yield return Timing.WaitForSeconds(2.5f);
        GameMgr.Instance._EventMgr.m_WinRecord.WinMovieStart();
        // Both GameOverUI calls receive true here and false in the loss path.
        m_GameOverUI.Init(true);
        m_GameOverUI.GameOverSet(true);
    }

    /// <summary>
    /// 게임 오버시 액션
    /// </summary>
    public void GameOverSet1()
    {
        // Unlike the win path, m_GameOver is set at once, so play time stops before the camera
        // moves.
        GameMgr.Instance._EventMgr.m_GameOver = true;
        Timing.RunCoroutine(GameOverSet1C());
    }
    IEnumerator<float> GameOverSet1C()
    {
        // There is no wait on the deck state here, unlike GameWinSetC.
        GameMgr.Instance._BgmMgr.StopAllSound();
        GameMgr.Instance._GoldUI.GameOverSet();
        GameMgr.Instance._SlotMgr.GameOverSet();
        GameMgr.Instance._WaveMgr.GameOverSet();
        GameMgr.Instance._BuildingMgr.GameOverSet();
        GameMgr.Instance._EnvMgr.GameOverSet();
        GameMgr.Instance._AlarmMgr.GameOverSet();
        GameMgr.Instance._RewardUI.GameOverSet();
        Obj_Cards.gameObject.SetActive(false);

        GameMgr.Instance._CursorMgr.SetCursorState(CursorState.Point);
        Func.Instance.SetTimeScale(1f);
        GameMgr.Instance._ScreenScroll.ScreenScrollLock(-1);
        float time = Func.Instance.DistanceX(new Vector2(0f, 0f), GameMgr.Instance._ScreenScroll.Tf_Camera.position) * 0.1f;
        GameMgr.Instance._ScreenScroll.CameraMoveBy(new Vector2(0f, 0f), time < 2f ? time : 2f);

        yield return Timing.WaitForSeconds(time < 2f ? time : 2f);

        Func.Instance.cocos2d.MoveByLocal(new Vector2(0f, 700f), 1f, ref Obj_Exit);
        Func.Instance.cocos2d.MoveByLocal(new Vector2(0f, -250f), 1f, ref Obj_Decks);
        Func.Instance.cocos2d.MoveByLocal(new Vector2(0f, -700f), 1f, ref Obj_HeroA);
        Func.Instance._collector.Obj_UICanvas.SetActive(false);
        Func.Instance._collector.Obj_CardCanvas.SetActive(false);
        Func.Instance._collector.Obj_WorldEvent.SetActive(false);
        GameMgr.Instance._ScreenScroll.CameraZoom(3f, 1.5f);
        GameObject lobj = Img_LetterBox[0].gameObject;
        Func.Instance.cocos2d.MoveByLocal(new Vector2(0f, -470f), 1.5f, ref lobj);
        lobj = Img_LetterBox[1].gameObject;
        Func.Instance.cocos2d.MoveByLocal(new Vector2(0f, 470f), 1.5f, ref lobj);

        // After the 1.5 s letterbox and zoom, citizens are sent running and event enemies spawned;
        // the loss sound and result UI follow 1.5 s later.
        yield return Timing.WaitForSeconds(1.5f);
        GameMgr.Instance._PoolMgr.AllRunCitizen();
        MakeEnemy();
        yield return Timing.WaitForSeconds(1.5f);
        GameMgr.Instance._SfxMgr.PlaySfx((int)e_SfxSound_Index.GameOver);
        m_GameOverUI.Init(false);
        m_GameOverUI.GameOverSet(false);
    }

    /// <summary>
    /// 게임 오버 시 레터박스 이미지 비활성화
    /// </summary>
    public void LettereReset()
    {
        Img_LetterBox[0].gameObject.SetActive(false);
        Img_LetterBox[1].gameObject.SetActive(false);
    }

    /// <summary>
    /// 게임 오버 시 유닛 스폰 
    /// </summary>
    void MakeEnemy()
    {
        // Only the Basic and Desert themes spawn units, and any other theme spawns none. The wave
        // index picks the set: 21 and up, 10 to 20, or below 10.
        if (GameMgr.Instance._GroundTileMgr.m_MapThema == MapThema.Basic)
        {
            // From wave 21, ids 17 and 18 are each spawned once with true and once with false,
            // four units in all.
            if (GameMgr.Instance._WaveMgr.m_WaveIndex >= 21)
            {
                ///Spawn event enemies on both sides from wave 21 on the grassland map.
                GameUnit tunit = GameMgr.Instance._WaveMgr.MakeEvntEnemy(17, true);
                Timing.RunCoroutine(EventUnitActionC(tunit));
                tunit = GameMgr.Instance._WaveMgr.MakeEvntEnemy(18, false);
                Timing.RunCoroutine(EventUnitActionC(tunit));

                tunit = GameMgr.Instance._WaveMgr.MakeEvntEnemy(17, false);
                Timing.RunCoroutine(EventUnitActionC(tunit));
                tunit = GameMgr.Instance._WaveMgr.MakeEvntEnemy(18, true);
                Timing.RunCoroutine(EventUnitActionC(tunit));
            }
            else if (GameMgr.Instance._WaveMgr.m_WaveIndex >= 10)
            {
                // Waves 10 to 20 use ids 4 and 5 with both flags, four units; wave 15 lands here.
                for (int i = 4; i <= 5; ++i)
                {
                    GameUnit tunit = GameMgr.Instance._WaveMgr.MakeEvntEnemy(i, true);
                    Timing.RunCoroutine(EventUnitActionC(tunit));
                    tunit = GameMgr.Instance._WaveMgr.MakeEvntEnemy(i, false);
                    Timing.RunCoroutine(EventUnitActionC(tunit));
                }
            }
            else
            {
                // Below wave 10, ids 1 to 3 with both flags give six units.
                for (int i = 1; i <= 3; ++i)
                {
                    GameUnit tunit = GameMgr.Instance._WaveMgr.MakeEvntEnemy(i, true);
                    Timing.RunCoroutine(EventUnitActionC(tunit));
                    tunit = GameMgr.Instance._WaveMgr.MakeEvntEnemy(i, false);
                    Timing.RunCoroutine(EventUnitActionC(tunit));
                }
            }

        }
        else if (GameMgr.Instance._GroundTileMgr.m_MapThema == MapThema.Desert)
        {
            if (GameMgr.Instance._WaveMgr.m_WaveIndex >= 21)
            {
                GameUnit tunit = GameMgr.Instance._WaveMgr.MakeEvntEnemy(30, true);
                Timing.RunCoroutine(EventUnitActionC(tunit));
                tunit = GameMgr.Instance._WaveMgr.MakeEvntEnemy(32, false);
                Timing.RunCoroutine(EventUnitActionC(tunit));

                tunit = GameMgr.Instance._WaveMgr.MakeEvntEnemy(30, false);
                Timing.RunCoroutine(EventUnitActionC(tunit));
                tunit = GameMgr.Instance._WaveMgr.MakeEvntEnemy(32, true);
                Timing.RunCoroutine(EventUnitActionC(tunit));
            }
            else if (GameMgr.Instance._WaveMgr.m_WaveIndex >= 10)
            {
                // Desert waves 10 to 20 use ids 23 and 24. Below wave 10 it uses ids 1 to 3, like
                // the Basic map.
                for (int i = 23; i <= 24; ++i)
                {
                    GameUnit tunit = GameMgr.Instance._WaveMgr.MakeEvntEnemy(i, true);
                    Timing.RunCoroutine(EventUnitActionC(tunit));
                    tunit = GameMgr.Instance._WaveMgr.MakeEvntEnemy(i, false);
                    Timing.RunCoroutine(EventUnitActionC(tunit));
                }
            }
            else
            {
                for (int i = 1; i <= 3; ++i)
                {
                    GameUnit tunit = GameMgr.Instance._WaveMgr.MakeEvntEnemy(i, true);
                    Timing.RunCoroutine(EventUnitActionC(tunit));
                    tunit = GameMgr.Instance._WaveMgr.MakeEvntEnemy(i, false);
                    Timing.RunCoroutine(EventUnitActionC(tunit));
                }
            }
        }
    }
    IEnumerator<float> EventUnitActionC(GameUnit _unit)
    {
        // A null unit from MakeEvntEnemy is logged and skipped, while the other spawned units
        // still run their own coroutines.
        if (_unit == null)
        {
            Log_Controller.ErLog("Error : EventUnitActionC - _unit is null !!!");
            yield break;
        }
        // Before moving, the unit is made visible, its Spine animation is set to normal speed and
        // its skeleton is tinted opaque white.
        _unit.m_MeshRender.enabled = true;
        _unit.m_SpineAni.timeScale = 1f;
        _unit.m_SpineAni.skeleton.SetColor(new Color(1f, 1f, 1f, 1f));
        float ySpeed = 2.5f;
        // Units right of x 0 move right by 2.5 plus a random -0.5 to 1, so 2.0 to 3.5; the rest
        // move left by the same range. The move duration and the wait both use ySpeed, so idle
        // starts as the move ends.
        if (_unit.m_Tf.position.x > 0)
        {
            Func.Instance.cocos2d.MoveBy(new Vector2(2.5f + UnityEngine.Random.Range(-0.5f, 1f), _unit.m_Tf.position.y), ySpeed, ref _unit.obj);
        }
        else
        {
            Func.Instance.cocos2d.MoveBy(new Vector2(-2.5f - UnityEngine.Random.Range(-0.5f, 1f), _unit.m_Tf.position.y), ySpeed, ref _unit.obj);
        }
        _unit.m_SpineAni.AnimationState.SetAnimation(0, "run", true);
        yield return Timing.WaitForSeconds(ySpeed);
        _unit.m_SpineAni.AnimationState.SetAnimation(0, "idle", true);
    }
}
