/*
 * Throws a burst of card sprites: one card appears every 0.15 s at a random offset with a sound,
 * the last is held 0.5 s, then all are hidden and the effect returns to the pool. With num 3, for
 * example, cards appear at 0, 0.15 and 0.3 s and vanish at 0.95 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
public class ThrowCardEffect : MonoBehaviour
{
    [SerializeField] Transform[] Tf_Effect;

    Transform Tf;

    int num;
    CoroutineHandle _corhandle;

    public void EffectActive(Vector3 pos, int _num)
    {
        // If the first card is still showing from an earlier use, every card is hidden before
        // reuse.
        if (Tf_Effect[0].gameObject.activeSelf)
        {
            for(int ii = 0; ii < Tf_Effect.Length; ii++)
            {
                Tf_Effect[ii].gameObject.SetActive(false);
            }
        }

        if(Tf == null)
        {
            Tf = transform;
        }

        Tf.position = new Vector3(pos.x, pos.y, pos.z);

        // num must not exceed the number of cards in Tf_Effect, because each index up to num − 1
        // is shown.
        num = _num;
        _corhandle = Timing.RunCoroutine(EffectActiveC());
    }



    IEnumerator<float> EffectActiveC()
    {
        int _num = 0;
        
        while(_num < num)
        {
            GameMgr.Instance._SfxMgr.PlaySfx(EFFECT_SFX.SFX_THROW_CARD);
            Tf_Effect[_num].localPosition = new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(0.2f, 0.8f), 0f);
            Tf_Effect[_num++].gameObject.SetActive(true);
            yield return Timing.WaitForSeconds(0.15f);
        }

        // 마지막 카드 남은 시간
        yield return Timing.WaitForSeconds(0.5f);

        for (int ii = 0; ii < Tf_Effect.Length; ii++)
        {
            Tf_Effect[ii].gameObject.SetActive(false);
        }

        GameMgr.Instance._PoolMgr.Pool_ThrowCardEffect.AddObj(gameObject);
    }

    private void OnDestroy()
    {
        Timing.KillCoroutines(_corhandle);
    }
}
