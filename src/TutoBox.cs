/*
 * Shows tutorial text with a typing effect. SetTyping takes the text already on the label from
 * DescriptSet, clears the label and types it back, while ArrowActiveC waits for the typing
 * coroutine to end before showing the arrow if one was asked for. TypingStop kills both and shows
 * the full text and the arrow at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutoBox : MonoBehaviour
{
    public Text Txt_Descript;
    public GameObject Obj_Arrow;
    public Transform[] Tf_Effect;

    string str_Descript;

    Coroutine _corTyping;

    MEC.CoroutineHandle _corArrow;
    bool ArrowCheck;

    MEC.CoroutineHandle _corhandle;

    public void DescriptSet(string descript)
    {
        Txt_Descript.text = descript;
    }

    public void SetTyping(float arrow_time, bool Arrow)
    {
        ArrowCheck = Arrow;
        // Must follow DescriptSet, because the text to type is read from the label here.
        str_Descript = Txt_Descript.text;
        Txt_Descript.text = string.Empty;

        float speed = 0.015f;

        _corhandle = Func.Instance.cocos2d.TypingEffect_RT2(str_Descript, speed, ref Txt_Descript);

        _corArrow = MEC.Timing.RunCoroutine(ArrowActiveC(arrow_time));
    }

    public void TypingStop()
    {
        MEC.Timing.KillCoroutines(_corArrow);
        MEC.Timing.KillCoroutines(_corhandle);
        Txt_Descript.text = str_Descript;

        Obj_Arrow.SetActive(ArrowCheck);
    }

    IEnumerator<float> ArrowActiveC(float time)
    {
        while (MEC.Timing.IsRunning(_corhandle)) yield return 0f;
        Obj_Arrow.SetActive(ArrowCheck);
    }
}
