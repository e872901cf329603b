/*
 * Spins a prize wheel for the random event and pays out by the angle where it stops. RouletteStart
 * hides the random-event frame, resets the wheel and starts a 30-second rotation, whose handle
 * StopCheckC checks every frame. StopBtn ends the spin, either from the player's button or when
 * the rotation finishes on its own, and m_BtnCheck lets only the first call through. StopBtnC
 * waits 2.5 real seconds, closes the random-event frame, grants the prize for the wheel's quarter
 * and hides the roulette.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MEC;
using UnityEngine.UI;
using TMPro;

public class RouletteUI : MonoBehaviour
{
    [SerializeField] private Transform Tf_Roulette;
    CoroutineHandle _corhandle;
    bool m_BtnCheck;

    public void RouletteStart()
    {
        m_BtnCheck = false;
        GameMgr.Instance._RandEvent.Obj_Main.SetActive(false);
        GameMgr.Instance._RandEvent.Img_Fade.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
        Tf_Roulette.localRotation = Quaternion.Euler(0f, 0f, 0f);
        GameObject lobj = Tf_Roulette.gameObject;
        // -21600 degrees is 60 full clockwise turns. The integer Random.Range adds 0 to 359 more
        // degrees, and that part sets the landing angle.
        _corhandle = Func.Instance.cocos2d.RotationBy_RT(30f, new Vector3(0f, 0f, -21600 - UnityEngine.Random.Range(0, 360)), ref lobj);
        Timing.RunCoroutine(StopCheckC());
    }

    IEnumerator<float> StopCheckC()
    {
        while(Timing.IsRunning(_corhandle))
        {
            yield return 0f;
        }
        StopBtn();
    }

    public void StopBtn()
    {
        if(m_BtnCheck == false)
        {
            m_BtnCheck = true;
            Timing.KillCoroutines(_corhandle);
            StartCoroutine(StopBtnC());

        }
    }

    IEnumerator StopBtnC()
    {
        // WaitForSecondsRealtime ignores the time scale, so this delay still passes while the game
        // is paused.
        yield return new WaitForSecondsRealtime(2.5f);
        GameMgr.Instance._RandEvent.RandFrameExit(false);
        
        // localEulerAngles.z lies in 0 to 360. The range (0, 90] only logs, (90, 180] adds a
        // random card, (180, 270] gives 500 gold and (270, 360] sends card 3. A z of exactly 0
        // matches none of them. For z = 135 a random card is added.
        if(Tf_Roulette.localEulerAngles.z > 0f)
        {
            if(Tf_Roulette.localEulerAngles.z <= 90f)
            {
                Log_Controller.Log("룰렛 결과 꽝");
            }
        }
        if(Tf_Roulette.localEulerAngles.z > 90f)
        {
            if(Tf_Roulette.localEulerAngles.z <= 180f)
            {
                Log_Controller.Log("룰렛 결과 : 랜덤 카드");

                GameMgr.Instance._CurDeck.SendAddCard(GameMgr.Instance._DeckMgr.GetRandomIndex());
            }
        }
        if(Tf_Roulette.localEulerAngles.z > 180f)
        {
            if(Tf_Roulette.localEulerAngles.z <= 270f)
            {
                Log_Controller.Log("룰렛 결과 : 골드");

                GameMgr.Instance._GoldUI.SetGoldValue(500, GameMgr.Instance._GoldUI.Pos_CityHall, GoldType.Event);
            }
        }
        if(Tf_Roulette.localEulerAngles.z > 270f)
        {
            if(Tf_Roulette.localEulerAngles.z <= 360f)
            {
                Log_Controller.Log("룰렛 결과 : 집");

                GameMgr.Instance._CurDeck.SendAddCard(3);
            }
        }

        this.gameObject.SetActive(false);
    }

}
