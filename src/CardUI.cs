/*
 * Drives the look of one card: ten images and seven texts that the methods below handle as a set.
 * Fades change color alpha through Func.Instance.cocos2d. The description text is the exception:
 * Mat_FontFadeOutC steps its alpha on a font material, and the R variants and CardBurning_RT count
 * that step in unscaled time. Burning puts the collector's burn material on every image and drives
 * its _Progress from 1 to 0 while the texts fade out. CardAlphaReset undoes fades and burns, and
 * CardDefaultSet and CardGrayScale swap the image material when the illustration's differs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 카드에 관한 메소드

public class CardUI : MonoBehaviour
{
    public Image Img_illuste;
    public Image Img_CardBack;
    public Image Img_CardName;
    public Image Img_CardAtk;
    public Image Img_CardShield;
    public Image Img_CardCost;
    public Image Img_CardType;
    public Image Img_CardPop;
    public Image Img_CardRarity;
    public Image Img_GoldFrame;
    public Text Txt_CardDescript;
    public Text Txt_CardName;
    public Text Txt_CardAtk;
    public Text Txt_CardShield;
    public Text Txt_CardCost;
    public Text Txt_CardType;
    public Text Txt_CardPop;
    public Text Txt_CardKeyNum;
    public CardTypeEffect m_TypeEffect;
    public Material Mat_DesText;
    public Image Img_Chain;


    /// <summary>
    /// Handle of the latest burn coroutine, kept so CardAlphaReset can stop it before clearing
    /// materials.
    /// </summary>
    MEC.CoroutineHandle _corBurn;
    /// <summary>
    /// Changes only alpha on all seventeen graphics and keeps each one's RGB. For example, value
    /// 0.5 turns a white image into (1,1,1,0.5).
    /// </summary>
    public void CardSetTransparent(float value)
    {
        Image[] _array = new Image[10] 
        { Img_illuste, Img_CardBack, Img_CardName, 
            Img_CardAtk, Img_CardShield, Img_CardCost,
            Img_CardType, Img_CardPop, Img_CardRarity, Img_GoldFrame};
        Text[] _txtarray = new Text[7] { Txt_CardDescript, Txt_CardName, Txt_CardAtk,
            Txt_CardShield, Txt_CardCost, Txt_CardType, Txt_CardPop};
        for (int i = 0; i < _array.Length; i++)
        {
            _array[i].color = new Color(_array[i].color.r, _array[i].color.g,
                _array[i].color.b, value);
        }
        for (int i = 0; i < _txtarray.Length; i++)
        {
            _txtarray[i].color = new Color(_txtarray[i].color.r, _txtarray[i].color.g,
                _txtarray[i].color.b, value);
        }
    }
    public void CardFadeOut(float time)
    {
        // Drops any material that CardBurning, CardDefaultSet or CardGrayScale set on the
        // illustration, while the other nine images keep theirs.
        if (Img_illuste.material != null)
        {
            Img_illuste.material = null;
        }
        Func.Instance.cocos2d.FadeOut(time, 0, ref Img_illuste);
        Func.Instance.cocos2d.FadeOut(time, 0, ref Img_CardBack);
        Func.Instance.cocos2d.FadeOut(time, 0, ref Img_CardName);
        Func.Instance.cocos2d.FadeOut(time, 0, ref Img_CardAtk);
        Func.Instance.cocos2d.FadeOut(time, 0, ref Img_CardShield);
        Func.Instance.cocos2d.FadeOut(time, 0, ref Img_CardCost);
        Func.Instance.cocos2d.FadeOut(time, 0, ref Img_CardType);
        Func.Instance.cocos2d.FadeOut(time, 0, ref Img_CardPop);
        Func.Instance.cocos2d.FadeOut(time, 0, ref Img_CardRarity);
        Func.Instance.cocos2d.FadeOut(time, 0, ref Img_GoldFrame);


        // The description is not faded by color here. Its alpha is stepped on its material by the
        // coroutine, counted in scaled time.
        MEC.Timing.RunCoroutine(Mat_FontFadeOutC(time, false));

        Func.Instance.cocos2d.FadeOut(time, 0, ref Txt_CardName);
        Func.Instance.cocos2d.FadeOut(time, 0, ref Txt_CardAtk);
        Func.Instance.cocos2d.FadeOut(time, 0, ref Txt_CardShield);
        Func.Instance.cocos2d.FadeOut(time, 0, ref Txt_CardCost);
        Func.Instance.cocos2d.FadeOut(time, 0, ref Txt_CardType);
        Func.Instance.cocos2d.FadeOut(time, 0, ref Txt_CardPop);

    }
    /// <summary>
    /// First assigns the collector's font material to the description. Each frame it then sets that
    /// material's _Color alpha to 1 - elapsed/time, so with time 0.5 and a 0.1 s frame the alpha
    /// becomes 0.8. real picks unscaled time, so the fade still advances while Time.timeScale is 0.
    /// With time 0 the loop never runs and the color is left as it was.
    /// </summary>
    IEnumerator<float> Mat_FontFadeOutC(float time, bool real)
    {
        Txt_CardDescript.material = Func.Instance._collector.GetCardFontMatIndex();
        float var_time = 0;
        float sum_time = time;
        while (sum_time > var_time)
        {
            if (!real)
                var_time += Time.deltaTime;
            else
                var_time += Time.unscaledDeltaTime;
            Txt_CardDescript.material.SetColor("_Color",new Color(1, 1, 1, 1 - (var_time / sum_time)));
            yield return 0f;
        }

        yield break;
    }
    public void CardFadeIn(float time)
    {
        // Saves the illustration's material and clears it while the fades are started, then puts
        // it back right after. The material set before the call is therefore kept once the call
        // returns.
        Material tmp_mat = null;
        if (Img_illuste.material != null)
        {
            tmp_mat = Img_illuste.material;
            Img_illuste.material = null;
        }

        Func.Instance.cocos2d.FadeIn(time, 1, ref Img_illuste);
        Func.Instance.cocos2d.FadeIn(time, 1, ref Img_CardBack);
        Func.Instance.cocos2d.FadeIn(time, 1, ref Img_CardName);
        Func.Instance.cocos2d.FadeIn(time, 1, ref Img_CardAtk);
        Func.Instance.cocos2d.FadeIn(time, 1, ref Img_CardShield);
        Func.Instance.cocos2d.FadeIn(time, 1, ref Img_CardCost);
        Func.Instance.cocos2d.FadeIn(time, 1, ref Img_CardType);
        Func.Instance.cocos2d.FadeIn(time, 1, ref Img_CardPop);
        Func.Instance.cocos2d.FadeIn(time, 1, ref Img_CardRarity);
        Func.Instance.cocos2d.FadeIn(time, 1, ref Img_GoldFrame);


        // Sets the description material back to opaque white first, because Mat_FontFadeOutC
        // leaves its alpha near 0. The text color is then faded in like the others.
        Txt_CardDescript.material.SetColor("_Color", new Color(1, 1, 1, 1));
        Func.Instance.cocos2d.FadeIn(time, 1, ref Txt_CardDescript);
        Func.Instance.cocos2d.FadeIn(time, 1, ref Txt_CardName);
        Func.Instance.cocos2d.FadeIn(time, 1, ref Txt_CardAtk);
        Func.Instance.cocos2d.FadeIn(time, 1, ref Txt_CardShield);
        Func.Instance.cocos2d.FadeIn(time, 1, ref Txt_CardCost);
        Func.Instance.cocos2d.FadeIn(time, 1, ref Txt_CardType);
        Func.Instance.cocos2d.FadeIn(time, 1, ref Txt_CardPop);
        if (tmp_mat != null)
        {
            Img_illuste.material = tmp_mat;
        }


    }
    public void CardFadeOutR(float time)
    {
        if (Img_illuste.material != null)
        {
            Img_illuste.material = null;
        }
        Func.Instance.cocos2d.FadeOutR(time, 0, ref Img_illuste);
        Func.Instance.cocos2d.FadeOutR(time, 0, ref Img_CardBack);
        Func.Instance.cocos2d.FadeOutR(time, 0, ref Img_CardName);
        Func.Instance.cocos2d.FadeOutR(time, 0, ref Img_CardAtk);
        Func.Instance.cocos2d.FadeOutR(time, 0, ref Img_CardShield);
        Func.Instance.cocos2d.FadeOutR(time, 0, ref Img_CardCost);
        Func.Instance.cocos2d.FadeOutR(time, 0, ref Img_CardType);
        Func.Instance.cocos2d.FadeOutR(time, 0, ref Img_CardPop);
        Func.Instance.cocos2d.FadeOutR(time, 0, ref Img_CardRarity);
        Func.Instance.cocos2d.FadeOutR(time, 0, ref Img_GoldFrame);


        // Matches CardFadeOut but uses the FadeOutR calls, and real=true makes the description
        // fade count unscaled time.
        MEC.Timing.RunCoroutine(Mat_FontFadeOutC(time, true));

        Func.Instance.cocos2d.FadeOutR(time, 0, ref Txt_CardName);
        Func.Instance.cocos2d.FadeOutR(time, 0, ref Txt_CardAtk);
        Func.Instance.cocos2d.FadeOutR(time, 0, ref Txt_CardShield);
        Func.Instance.cocos2d.FadeOutR(time, 0, ref Txt_CardCost);
        Func.Instance.cocos2d.FadeOutR(time, 0, ref Txt_CardType);
        Func.Instance.cocos2d.FadeOutR(time, 0, ref Txt_CardPop);

    }
    public void CardAlphaReset()
    {
        // Does nothing at all when Func's collector is null.
        if (Func.Instance._collector == null)
            return;
        // Stops a burn that is still running, so it no longer writes _Progress once the materials
        // are cleared.
        if (MEC.Timing.IsRunning(_corBurn))
        {
            MEC.Timing.KillCoroutines(_corBurn);
        }
        
        // A null material returns each image to the default UI material, which undoes burn,
        // default or grayscale materials.
        Img_illuste.material = null;
        Img_CardBack.material = null;
        Img_CardName.material =null;
        Img_CardAtk.material =null;
        Img_CardShield.material =null;
        Img_CardCost.material =null;
        Img_CardType.material =null;
        Img_CardPop.material =null;
        Img_CardRarity.material =null;
        Img_GoldFrame.material = null;

        // Color_Basic replaces the tint and alpha left by fades or by CardSetTransparent.
        Img_illuste.color = Collector.Color_Basic;
        Img_CardBack.color = Collector.Color_Basic;
        Img_CardName.color = Collector.Color_Basic;
        Img_CardAtk.color = Collector.Color_Basic;
        Img_CardShield.color = Collector.Color_Basic;
        Img_CardCost.color = Collector.Color_Basic;
        Img_CardType.color = Collector.Color_Basic;
        Img_CardPop.color = Collector.Color_Basic;
        Img_CardRarity.color = Collector.Color_Basic;
        Img_GoldFrame.color = Collector.Color_Basic;

        // The description's material alpha and every text's color alpha go back to 1, and each
        // text keeps its RGB.
        Txt_CardDescript.material.SetColor("_Color", new Color(1, 1, 1, 1));
        Txt_CardDescript.color = new Color(Txt_CardDescript.color.r, Txt_CardDescript.color.g, Txt_CardDescript.color.b, 1);
        Txt_CardName.color = new Color(Txt_CardName.color.r, Txt_CardName.color.g, Txt_CardName.color.b, 1);
        Txt_CardAtk.color = new Color(Txt_CardAtk.color.r, Txt_CardAtk.color.g, Txt_CardAtk.color.b, 1);
        Txt_CardShield.color = new Color(Txt_CardShield.color.r, Txt_CardShield.color.g, Txt_CardShield.color.b, 1);
        Txt_CardCost.color = new Color(Txt_CardCost.color.r, Txt_CardCost.color.g, Txt_CardCost.color.b, 1);
        Txt_CardType.color = new Color(Txt_CardType.color.r, Txt_CardType.color.g, Txt_CardType.color.b, 1);
        Txt_CardPop.color = new Color(Txt_CardPop.color.r, Txt_CardPop.color.g, Txt_CardPop.color.b, 1);
    }

    public void CardBurning(float time)
    {
        // All ten images get the one material read back from the illustration. The single
        // _Progress value set in CardBurningC therefore drives the burn on every image.
        Img_illuste.material = Func.Instance._collector.GetBurnMat();
        Img_CardBack.material = Img_illuste.material;
        Img_CardName.material = Img_illuste.material;
        Img_CardAtk.material = Img_illuste.material;
        Img_CardShield.material = Img_illuste.material;
        Img_CardCost.material = Img_illuste.material;
        Img_CardType.material = Img_illuste.material;
        Img_CardPop.material = Img_illuste.material;
        Img_CardRarity.material = Img_illuste.material;
        Img_GoldFrame.material = Img_illuste.material;

        // Texts fade over 95% of the burn time: with time 2 they reach 0 at 1.9 s while the burn
        // ends at 2 s. The description fade uses the full time.
        float _time = time * 0.95f;

        MEC.Timing.RunCoroutine(Mat_FontFadeOutC(time,false));

        Func.Instance.cocos2d.FadeOut(_time, 0, ref Txt_CardName);
        Func.Instance.cocos2d.FadeOut(_time, 0, ref Txt_CardAtk);
        Func.Instance.cocos2d.FadeOut(_time, 0, ref Txt_CardShield);
        Func.Instance.cocos2d.FadeOut(_time, 0, ref Txt_CardCost);
        Func.Instance.cocos2d.FadeOut(_time, 0, ref Txt_CardType);
        Func.Instance.cocos2d.FadeOut(_time, 0, ref Txt_CardPop);

        // The handle is stored so CardAlphaReset can stop this burn.
        _corBurn = MEC.Timing.RunCoroutine(CardBurningC(time));

    }
        /// <summary>
        /// Matches CardBurning but uses FadeOutR for the texts and unscaled time for the
        /// description and the burn progress.
        /// </summary>
        public void CardBurning_RT(float time, bool mat)
    {
        Img_illuste.material = Func.Instance._collector.GetBurnMat();
        Img_CardBack.material = Img_illuste.material;
        Img_CardName.material = Img_illuste.material;
        Img_CardAtk.material = Img_illuste.material;
        Img_CardShield.material = Img_illuste.material;
        Img_CardCost.material = Img_illuste.material;
        Img_CardType.material = Img_illuste.material;
        Img_CardPop.material = Img_illuste.material;
        Img_CardRarity.material = Img_illuste.material;
        Img_GoldFrame.material = Img_illuste.material;

        float _time = time * 0.95f;

        MEC.Timing.RunCoroutine(Mat_FontFadeOutC(time, true));

        Func.Instance.cocos2d.FadeOutR(_time, 0, ref Txt_CardName);
        Func.Instance.cocos2d.FadeOutR(_time, 0, ref Txt_CardAtk);
        Func.Instance.cocos2d.FadeOutR(_time, 0, ref Txt_CardShield);
        Func.Instance.cocos2d.FadeOutR(_time, 0, ref Txt_CardCost);
        Func.Instance.cocos2d.FadeOutR(_time, 0, ref Txt_CardType);
        Func.Instance.cocos2d.FadeOutR(_time, 0, ref Txt_CardPop);

        _corBurn = MEC.Timing.RunCoroutine(CardBurningC_RT(time));

    }
    public void CardDefaultSet()
    {
        Material _tempmat;

        // Falls back to Mgr's collector when Func's collector is null.
        if (Func.Instance._collector != null)
            _tempmat = Func.Instance._collector.Mat_SprDefault;
        else
            _tempmat = Mgr.Instance._collector.Mat_SprDefault;

        // Only the illustration's material is compared. If it already matches, the other nine
        // images are not touched, even if their materials differ.
        if (Img_illuste.material != _tempmat)
        {        
            Img_illuste.material = _tempmat;
            Img_CardBack.material = _tempmat;
            Img_CardName.material = _tempmat;
            Img_CardAtk.material = _tempmat;
            Img_CardShield.material = _tempmat;
            Img_CardCost.material = _tempmat;
            Img_CardType.material = _tempmat;
            Img_CardPop.material = _tempmat;
            Img_CardRarity.material = _tempmat;
            Img_GoldFrame.material = _tempmat;
        }
    }
    public void CardGrayScale()
    {
        Material _tempmat;

        // Same fallback as CardDefaultSet: Mgr's collector is used when Func's is null.
        if (Func.Instance._collector != null)
            _tempmat = Func.Instance._collector.Mat_GrayScale;
        else
            _tempmat = Mgr.Instance._collector.Mat_GrayScale;

        // As in CardDefaultSet, only the illustration's material decides whether all ten images
        // are switched.
        if (Img_illuste.material != _tempmat)
        {
           
                Img_illuste.material = _tempmat;
            Img_CardBack.material = _tempmat;
            Img_CardName.material = _tempmat;
            Img_CardAtk.material = _tempmat;
            Img_CardShield.material = _tempmat;
            Img_CardCost.material = _tempmat;
            Img_CardType.material = _tempmat;
            Img_CardPop.material = _tempmat;
            Img_CardRarity.material = _tempmat;
            Img_GoldFrame.material = _tempmat;

        }
    }
    /// <summary>
    /// Sets _Progress to 1, then each frame to 1 - elapsed/time, clamped at 0. With time 2, it
    /// reads 0.75 after 0.5 s, and the last frame writes exactly 0.
    /// </summary>
    IEnumerator<float> CardBurningC(float time)
    {
        float var_time = 0f;
        float sum_time = time;

        Img_illuste.material.SetFloat("_Progress",1);
        while (sum_time > var_time)
        {
            var_time += Time.deltaTime;
            Img_illuste.material.SetFloat("_Progress", (1 - (var_time / sum_time)) > 0 ? (1 - (var_time / sum_time)) : 0);
            yield return 0f;
        }

        yield break;
    }
    /// <summary>
    /// Follows the same progress curve as CardBurningC but counts unscaled time, so it advances
    /// while Time.timeScale is 0.
    /// </summary>
    IEnumerator<float> CardBurningC_RT(float time)
    {
        float var_time = 0f;
        float sum_time = time;

        Img_illuste.material.SetFloat("_Progress", 1);
        while (sum_time > var_time)
        {
            var_time += Time.unscaledDeltaTime;
            Img_illuste.material.SetFloat("_Progress", (1 - (var_time / sum_time)) > 0 ? (1 - (var_time / sum_time)) : 0);
            yield return 0f;
        }

        yield break;
    }
}
