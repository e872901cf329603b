/*
 * Shows floating bonus numbers for Pool_PopBonus in the same way as the gold version, but with a
 * shorter 1 s fade. EffectActvie sets the position, text and color. EffectActvieC then lifts the
 * object 0.6 over 0.4 s, fades the icon, the value and any shown title, and returns the object to
 * the pool after 1 s.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MEC;

public class PopBEffect : BEffect {
	[SerializeField]
	Image Img_GoldIcon;
	[SerializeField]
	Text Txt_GoldValue;
	[SerializeField]
	Text Txt_Title;
	Transform Tf;
	GameObject obj;
	CoroutineHandle _corhandle;
	//---------LifeCycle---------
	void Awake(){
		obj = gameObject;
		Tf = transform;
		if (Img_GoldIcon != null) {
			Img_GoldIcon.color = new Color(1f, 1f, 1f, 1f);
			Txt_GoldValue.color = new Color(1f, 1f, 1f, 1f);
			Txt_Title.color = new Color (1f, 1f, 1f, 1f);
			Tf.localScale = new Vector3 (1f, 1f, 1f);
		}
	}
	//---------Public---------
	public void ScaleCheck(){
		// Only the x scale is checked, and any change resets the whole scale to 1.
		if (Tf.localScale.x != 1f) {
			Tf.localScale = new Vector3 (1f, 1f, 1f);
		}
	}
	public void EffectActvie(Vector3 pos, int value){
		ScaleCheck ();
		Txt_Title.enabled = false;
		Img_GoldIcon.color = new Color(1f, 1f, 1f, 1f);
		Tf.position = new Vector3 (pos.x, pos.y, 0f);
		Tf.localPosition = new Vector3 (Tf.localPosition.x, Tf.localPosition.y, -1f);
		// Zero falls into the red branch. value.ToString already carries the minus sign, so -8
		// shows "-8" and 0 shows "0", both in red.
		if (value > 0) {
			Txt_GoldValue.color = new Color (1f, 1f, 1f, 1f);
			Txt_GoldValue.text = "+" + value.ToString ();
		} else {
			Txt_GoldValue.color = Collector.Color_Red;
			Txt_GoldValue.text = value.ToString ();
		}
		_corhandle = Timing.RunCoroutine (EffectActvieC());
	}
	/// <summary>
	/// This titled overload always uses white text with a "+" prefix.
	/// </summary>
	public void EffectActvie(Vector3 pos, int value, string title){
		ScaleCheck ();
		Txt_Title.text = title;
		Txt_Title.enabled = true;
		Txt_Title.color = new Color(1f, 1f, 1f, 1f);
		Img_GoldIcon.color = new Color(1f, 1f, 1f, 1f);
		Txt_GoldValue.color = new Color(1f, 1f, 1f, 1f);
		Tf.position = new Vector3 (pos.x, pos.y, 0f);
		Txt_GoldValue.text ="+"+ value.ToString();
		Tf.localPosition = new Vector3 (Tf.localPosition.x, Tf.localPosition.y, -1f);
		_corhandle = Timing.RunCoroutine (EffectActvieC());
	}
	//---------Private---------
	IEnumerator<float> EffectActvieC(){
		if (obj == null) {
			obj = gameObject;
		}
		if (Txt_Title.enabled) {
			Func.Instance.cocos2d.FadeOut (1f, 0f, ref Txt_Title);
		}
		Func.Instance.cocos2d.MoveTo (new Vector2 (0, 0.6f), 0.4f, ref obj);
		Func.Instance.cocos2d.FadeOut (1f, 0f, ref Img_GoldIcon);
		Func.Instance.cocos2d.FadeOut (1f, 0f, ref Txt_GoldValue);
		yield return Timing.WaitForSeconds (1f);
		// The object goes back to the pool as soon as the 1 s fade ends.
		GameMgr.Instance._BEffectMgr.Pool_PopBonus.AddObj (gameObject);
	}
	void OnDestroy(){
		Timing.KillCoroutines (_corhandle);
	}
}
