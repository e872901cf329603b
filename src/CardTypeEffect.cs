/*
 * Plays a colored overlay on a card for its skill type. Defense shows the blue image and leaves it
 * on until EffectOff is called. Reinforce and Upgrade show red or yellow and start a coroutine
 * that waits for a fade-in, then a fade-out, then turns its image off through EffectOff.
 * _corhandle holds that outer coroutine and _corEffect the fade in progress, so both EffectOff
 * overloads can stop them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardTypeEffect : MonoBehaviour
{
    [SerializeField]
    private Image Img_Blue;
    [SerializeField]
    private Image Img_Red;
    [SerializeField]
    private Image Img_Yellow;

    private CardSkillType m_Type;
    MEC.CoroutineHandle _corhandle;
    MEC.CoroutineHandle _corEffect;
    public void TypeEffectSet(CardSkillType type)
    {
        // m_Type keeps the last type set, and EffectOff and ActiveCheck test it rather than their
        // argument.
        m_Type = type;
        if (type == CardSkillType.Defense)
        {
            Img_Blue.gameObject.SetActive(true);
        }
        else if (type == CardSkillType.Reinforce)
        {
            Img_Red.gameObject.SetActive(true);
            _corhandle = MEC.Timing.RunCoroutine(RedEffectC());
        }
        else if (type == CardSkillType.Upgrade)
        {
            Img_Yellow.gameObject.SetActive(true);
            _corhandle = MEC.Timing.RunCoroutine(YellowEffectC());
        }
    }
    IEnumerator<float> RedEffectC()
    {
        // The handle is polled every frame, so the fade-out starts only after the fade-in has
        // ended.
        _corEffect = Func.Instance.cocos2d.FadeIn(0.7f, 0.6f, ref Img_Red);
        while ( MEC.Timing.IsRunning(_corEffect))
        {
            yield return 0f;
        }
        _corEffect = Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref Img_Red);

        while (MEC.Timing.IsRunning(_corEffect))
        {
            yield return 0f;
        }
        EffectOff(CardSkillType.Reinforce);
    }
    IEnumerator<float> YellowEffectC()
    {
        _corEffect = Func.Instance.cocos2d.FadeIn(0.7f, 0.6f, ref Img_Yellow);
        while (MEC.Timing.IsRunning(_corEffect))
        {
            yield return 0f;
        }
        _corEffect = Func.Instance.cocos2d.FadeOut(0.5f, 0f, ref Img_Yellow);

        while (MEC.Timing.IsRunning(_corEffect))
        {
            yield return 0f;
        }
        EffectOff(CardSkillType.Upgrade);
    }

    public void EffectOff(CardSkillType _type)  // 강화, 개조 
    {
        if(_type == CardSkillType.Reinforce)
        {
            Img_Red.gameObject.SetActive(false);
        } else if(_type == CardSkillType.Defense)
        {
            Img_Blue.gameObject.SetActive(false);
        } else if (_type == CardSkillType.Upgrade)
        {
            Img_Yellow.gameObject.SetActive(false);
        }

        // Which coroutines are killed depends on m_Type, not on _type. With m_Type Reinforce,
        // EffectOff(Defense) still stops the running red sequence.
        if (m_Type == CardSkillType.Reinforce || m_Type == CardSkillType.Upgrade)
        {
            MEC.Timing.KillCoroutines(_corEffect);

            MEC.Timing.KillCoroutines(_corhandle);
        }
            
    }
    public void EffectOff()
    {
        Img_Red.gameObject.SetActive(false);
        Img_Blue.gameObject.SetActive(false);
        Img_Yellow.gameObject.SetActive(false);

        MEC.Timing.KillCoroutines(_corEffect);
        MEC.Timing.KillCoroutines(_corhandle);
    }
    //  파랑만 체크
    public bool ActiveCheck() // 이팩트 호출조건 있을때 체크
    {
        // Returns true only when the last type set was Defense and the blue image is still active.
        if (m_Type == CardSkillType.Defense)
            if (Img_Blue.gameObject.activeSelf)
                return true;
            else
                return false;
        return false;
    }

}
