/*
 * Shows floating gold numbers that rise, fade and then return themselves to an effect pool.
 * EffectActvie sets the text and color for a signed amount, with or without a title. EffectActvieC
 * then lifts the object 0.6 over 0.4 s while fading for 1.5 s, and puts it in Pool_GoldBonus.
 * UseEffectActive is a separate path that only places the object and returns it to Pool_GoldEffect
 * after 2.2 s.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;

public class GoldBEffect : BEffect {
	[SerializeField]
	Image Img_GoldIcon;
	[SerializeField]
	Text Txt_GoldValue;
	[SerializeField]
	Text Txt_Title;
	Transform Tf;
	GameObject Gobj;
	CoroutineHandle _corhandle;
	//---------LifeCycle---------
	void Awake(){
		Gobj = gameObject;
		Tf = transform;
		// Restores alpha and scale for reuse; this is skipped when the icon isn't assigned.
		if (Img_GoldIcon != null) {
			Img_GoldIcon.color = new Color(1f, 1f, 1f, 1f);
			Txt_GoldValue.color = new Color(1f, 1f, 1f, 1f);
			Txt_Title.color = new Color(1f, 1f, 1f, 1f);
			Tf.localScale = new Vector3(1f, 1f, 1f);
		}
	}
	//---------Public---------
	public void ScaleCheck(){
		// Only the x scale is checked, and any change resets the whole scale to 1.
		if (Tf.localScale.x != 1f) {
			Tf.localScale = new Vector3(1f, 1f, 1f);
		}
	}
	public void EffectActvie(Vector3 pos, int value){
		ScaleCheck ();
		Txt_Title.enabled = false;
		Img_GoldIcon.color = new Color(1f, 1f, 1f, 1f);
		if (value < 0) {
			Txt_GoldValue.color = Collector.m_Col_LRed;
			// X and y are set in world space, then z is set to -1 locally, so the final world z
			// depends on the parent.
			Tf.position = new Vector3 (pos.x, pos.y, 0f);
			Tf.localPosition = new Vector3 (Tf.localPosition.x, Tf.localPosition.y, -1f);
			// A negative amount shows a minus sign plus the magnitude, so -15 becomes "-15" in the
			// lighter red.
			Txt_GoldValue.text = "-" + (-value).ToString();
		} else {
			Txt_GoldValue.color = new Color(1f, 1f, 1f, 1f);
			Tf.position = new Vector3 (pos.x, pos.y, 0f);
			Tf.localPosition = new Vector3 (Tf.localPosition.x, Tf.localPosition.y, -1f);
			Txt_GoldValue.text = "+" + value.ToString();
		}
		_corhandle = Timing.RunCoroutine (EffectActvieC ());
	}
	public void EffectActvie(Vector3 pos, int value, string title){
		ScaleCheck ();
		Txt_Title.text = title;
		Txt_Title.enabled = true;
		Txt_Title.color = new Color(1f, 1f, 1f, 1f);
		Img_GoldIcon.color = new Color(1f, 1f, 1f, 1f);
		// With a title, zero counts as a gain and negatives use m_Col_Red instead of m_Col_LRed.
		if (value >= 0) {
			Txt_GoldValue.color = new Color(1f, 1f, 1f, 1f);
			Txt_GoldValue.text = "+" + value.ToString();
		} else {
			Txt_GoldValue.color = Collector.m_Col_Red;
			Txt_GoldValue.text = "-" + (-value).ToString();
		}
		Tf.position = new Vector3 (pos.x, pos.y, 0f);
		Tf.localPosition = new Vector3 (Tf.localPosition.x, Tf.localPosition.y, -1f);
		_corhandle = Timing.RunCoroutine (EffectActvieC());
	}
	public void UseEffectActive(Vector3 pos){
		ScaleCheck ();
		Tf.position = new Vector3 (pos.x, pos.y, -3f);
		_corhandle = Timing.RunCoroutine (UseEffectActiveC());
	}
	//---------Private---------
	IEnumerator<float> UseEffectActiveC(){
		yield return Timing.WaitForSeconds (2.2f);
		GameMgr.Instance._BEffectMgr.Pool_GoldEffect.AddObj (gameObject);
	}
	IEnumerator<float> EffectActvieC(){
		if (Gobj == null) {
			Gobj = gameObject;
		}
		// Only a title that is shown gets faded.
		if (Txt_Title.enabled) {
			Func.Instance.cocos2d.FadeOut (1.5f, 0f, ref Txt_Title);
		}
		Func.Instance.cocos2d.MoveTo (new Vector2 (0, 0.6f), 0.4f, ref Gobj);
		Func.Instance.cocos2d.FadeOut (1.5f, 0f, ref Img_GoldIcon);
		Func.Instance.cocos2d.FadeOut (1.5f, 0f, ref Txt_GoldValue);
		yield return Timing.WaitForSeconds (1.5f);
		GameMgr.Instance._BEffectMgr.Pool_GoldBonus.AddObj (gameObject);
	}
	void OnDestroy(){
		Timing.KillCoroutines (_corhandle);
	}
}
