/*
 * Fades in a panel whose three buttons open external web pages. SurveyFadeIn makes every image
 * transparent, zeroes the text alpha and activates the object. The coroutine then starts all eight
 * fades together and makes Btn_Link interactable one second later.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class SurveyUI : MonoBehaviour
{
    [SerializeField] Image   Img_Back;
    [SerializeField] Image   Img_illuste;
    [SerializeField] Image   Img_illusteFrame;
    [SerializeField] Text    Txt_Title;
    [SerializeField] Text    Txt_Descript;
    [SerializeField] Image   Img_Button;
    [SerializeField] Image   Img_Icon;
    [SerializeField] Text    Txt_ButtonText;
    [SerializeField] Button  Btn_Link;

    public void SurveyFadeIn()
    {
        Img_Back.color = Collector.Color_Transparent;
        Img_illuste.color = Collector.Color_Transparent;
        Img_illusteFrame.color = Collector.Color_Transparent;
        // Text keeps its color and loses only alpha, while the images take
        // Collector.Color_Transparent.
        Txt_Title.color = new Color(Txt_Title.color.r, Txt_Title.color.g, Txt_Title.color.b, 0f);
        Txt_Descript.color = new Color(Txt_Descript.color.r, Txt_Descript.color.g, Txt_Descript.color.b, 0f);
        Img_Button.color = Collector.Color_Transparent;
        Img_Icon.color = Collector.Color_Transparent;
        Txt_ButtonText.color = Collector.Color_Transparent;
        gameObject.SetActive(true);
        // The handle is not kept, so a second call runs a second fade alongside the first.
        Timing.RunCoroutine(SurveyFadeInC());
    }

    IEnumerator<float> SurveyFadeInC()
    {
        Func.Instance.cocos2d.FadeIn(1, 1, ref Img_Back);
        Func.Instance.cocos2d.FadeIn(1, 1, ref Img_illuste);
        Func.Instance.cocos2d.FadeIn(1, 1, ref Img_illusteFrame);
        Func.Instance.cocos2d.FadeIn(1, 1, ref Txt_Title);
        Func.Instance.cocos2d.FadeIn(1, 1, ref Txt_Descript);
        Func.Instance.cocos2d.FadeIn(1, 1, ref Img_Button);
        Func.Instance.cocos2d.FadeIn(1, 1, ref Img_Icon);
        Func.Instance.cocos2d.FadeIn(1, 1, ref Txt_ButtonText);
        // Btn_Link keeps whatever interactable state it had until the one-second wait ends.
        yield return Timing.WaitForSeconds(1f);
        Btn_Link.interactable = true;
    }


    /// <summary>
    /// Each handler passes a fixed address to Application.OpenURL, which hands it to the platform's
    /// browser.
    /// </summary>
    public void TumblebugBtn()
    {
        Application.OpenURL("https://tumblbug.com/sample-project");
    }

    public void MainPageBtn()
    {
        Application.OpenURL("https://mainpage.example/");
    }

    public void SurveyBtn()
    {
        Application.OpenURL("https://forms.gle/SURVEY_FORM_ID");
    }
}
