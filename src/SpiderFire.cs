/*
 * Runs a flame tied to a master unit that grows in over 0.2 s and then damages units in
 * List_OurUnit in ticks until it is switched off. FireActive(true) orients and scales the sprite
 * and starts UpdateC. FireActive(false) stops the ticks and fades the sprite out, while
 * KillFireNow hides it at once.
 */
using UnityEngine;
using System.Collections.Generic;
using MEC;

public class SpiderFire : MonoBehaviour {
	public Transform Tf;
	public SpriteRenderer Spr;
	public GameObject Obj;
	CoroutineHandle _corhandle;
	CoroutineHandle _corUpdate;
	CoroutineHandle _corFade;
	[HideInInspector]
	public GameUnit m_Master;
	int m_Dmg = 2;

	#region Public
	public void FireActive(bool value, bool right){
		if (value) {
			Tf.localRotation = Quaternion.Euler (new Vector3 (0f, 0f, right ? 10 : -10));
			Tf.localPosition = new Vector3 (right ? -1.18f : 1.18f, Tf.localPosition.y, Tf.localPosition.z);
			Spr.flipX = right;
			Tf.localScale = new Vector3 (0f, 0f, 1f);
			Spr.color = new Color32 (255, 146, 146, 255);
			Spr.enabled = true;
			Func.Instance.cocos2d.ScaleTo (0.2f, new Vector2(0.6f, 0.7f), ref Obj);
			Obj.SetActive (true);
			// Restarting kills any running tick loop or fade, so a new activation doesn't overlap
			// the previous fade-out.
			Timing.KillCoroutines (_corUpdate);
			Timing.KillCoroutines (_corhandle);
			Timing.KillCoroutines (_corFade);
			_corUpdate = Timing.RunCoroutine (UpdateC());
		}else{
			Timing.KillCoroutines (_corUpdate);
			_corhandle = Timing.RunCoroutine (FireOffC());
		}
	}
	public void KillFireNow(){
		Timing.KillCoroutines (_corUpdate);
		if (Timing.IsRunning (_corhandle)) {
			Timing.KillCoroutines (_corhandle);
		}
		Spr.enabled = false;
	}
	#endregion
	#region IEnumerator
	IEnumerator<float> FireOffC(){
		_corFade = Func.Instance.cocos2d.FadeOut (0.2f, 0f, ref Spr);
		yield return Timing.WaitForSeconds (0.2f);
		Spr.enabled = false;
	}
	IEnumerator<float> UpdateC(){
		yield return Timing.WaitForSeconds (0.2f);
		// There are 20 ticks 0.1 s apart after the 0.2 s grow-in, about 2.2 s in total. Each tick
		// hits every unit whose x distance from the master is above 1 and below 3, so at m_Dmg 2 a
		// unit that stays in that band loses up to 40 HP.
		for(int i=0; i<20; i++){
			for (int a = 0; a < GameMgr.Instance._PoolMgr.List_OurUnit.Count; a++) {
				GameUnit _unit = GameMgr.Instance._PoolMgr.List_OurUnit [a];
				float dist = Func.Instance.DistanceX (m_Master.m_Tf.position.x, _unit.m_Tf.position.x);
				if (dist < 3f) {
					float distmin = Func.Instance.DistanceX (m_Master.m_Tf.position.x, _unit.m_Tf.position.x);
					if (distmin > 1f) {
						_unit.SetHP (-m_Dmg);
                        if(_unit.m_State == UnitState.Death)
                        {
                            // If a death removes the unit from List_OurUnit, stepping back
                            // re-reads this index, so the next unit isn't skipped.
                            a--;
                        }
					}
				}
			}
			yield return Timing.WaitForSeconds (0.1f);
		}
	}
	#endregion
}
