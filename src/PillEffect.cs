/*
 * Runs a thrown pill that arcs to the ground and then becomes a lingering smoke area, which
 * applies HealDbuff to units entering it before returning to Pool_Pill. ActivePillEffect places it
 * beside the thrower on the chosen side. ThrowPillC then runs a fixed timeline: a 2 s flight,
 * landing effects, about 20 s of smoke and a 1 s fade animation. GameOverSet stops that timeline.
 */
using System.Collections.Generic;
using UnityEngine;
using MEC;

public class PillEffect : MonoBehaviour {
	[SerializeField]
	Animator Ani_Smoke;
	[SerializeField]
	GameObject Obj_Pill;
	[SerializeField]
	GameObject Obj_Effect;
	[SerializeField]
	GameObject Obj_Smoke;
	[SerializeField]
	GameObject Obj_Trail;
	BoxCollider2D m_Box;
	Transform Tf;
	GameObject Obj;
	Transform Tf_Smoke;
	Transform Tf_Pill;
	//--- Var ---//
	bool _right;
	CoroutineHandle _corhandle;

	//-----Public-----//
	//생성되는 약, 던지는 위치
	public void ActivePillEffect(Vector3 s_pos, bool right){
		// Tf doubles as a first-use flag, so the components are cached and the game-over handler
		// is subscribed only once per instance.
		if (Tf == null) {
			m_Box = GetComponent<BoxCollider2D> ();
			Tf = transform;
			Obj = gameObject;
			Tf_Smoke = Obj_Smoke.transform;
			Tf_Pill = Obj_Pill.transform;
			GameMgr.Instance._EventMgr.m_GameOverEvent += ()=>{
				GameOverSet();
			};
		}
		_right = right;
		// The collider stays off during flight, so nothing is debuffed before landing.
		m_Box.enabled = false;
		Tf.position = new Vector3 (right ? s_pos.x + 0.278f : s_pos.x -0.278f, -1.28f, 0f);
		Tf_Pill.localRotation = Quaternion.Euler (new Vector3 (0f, 0f, right ? -10 : 10));
		Obj_Trail.SetActive (true);
		Obj_Pill.SetActive (true);
		_corhandle = Timing.RunCoroutine (ThrowPillC());
	}
	//게임오버임시조치
	public void GameOverSet(){
		Timing.KillCoroutines (_corhandle);
	}
	IEnumerator<float> ThrowPillC(){
		Obj_Trail.SetActive (true);
		Vector3 pos = Tf.position;
		if (_right) {
			Func.Instance.cocos2d.BezierMove (2f, pos,
				new Vector3 (pos.x + 3f, pos.y + 4.5f, 0f), new Vector3 (pos.x + 6.5f, -1.58f, 0f), ref Obj);
			Func.Instance.cocos2d.RotationTo (2f, new Vector3(0f, 0f, -450f), ref Obj_Pill);
		} else {
			Func.Instance.cocos2d.BezierMove (2f, pos,
				new Vector3 (pos.x - 3f, pos.y + 4.5f, 0f), new Vector3 (pos.x - 6.5f, -1.58f, 0f), ref Obj);
			Func.Instance.cocos2d.RotationTo (2f, new Vector3(0f, 0f, 450f), ref Obj_Pill);
		}

		yield return Timing.WaitForSeconds (2f);
		// The collider turns on at landing and stays on until the next activation turns it off.
		m_Box.enabled = true;
		Obj_Effect.SetActive (true);
		Obj_Pill.SetActive (false);
		Obj_Smoke.SetActive (true);
		yield return Timing.WaitForSeconds (0.5f);
		Obj_Trail.SetActive (false);

		yield return Timing.WaitForSeconds (0.5f);
		Obj_Effect.SetActive (false);
		yield return Timing.WaitForSeconds (19f);
		Ani_Smoke.Play ("PillSmokeFadeOut");
		yield return Timing.WaitForSeconds (1f);
		Obj_Smoke.SetActive (false);
		GameMgr.Instance._PoolMgr.Pool_Pill.AddObj (gameObject);
	}
	void OnTriggerEnter2D(Collider2D collision){
		GameUnit _unit = collision.GetComponent<GameUnit> ();
		if (_unit != null) {
            // Units that already carry HealDbuff are skipped, so re-entering the smoke doesn't set
            // it again.
            if (!_unit.m_Buff.BufCheck(BuffIdx.HealDbuff))
            {
                _unit.m_Buff.BuffSet(BuffIdx.HealDbuff, 1f, 20f);
            }
		}
	}
	void OnDestroy(){
		Timing.KillCoroutines (_corhandle);
	}
}
