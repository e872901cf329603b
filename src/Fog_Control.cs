/*
 * Fades a set of fog sprites in, drifts them sideways in a loop, wraps them around the screen and
 * fades them out. Init runs lazily on the first ActiveFog. It caches each sprite's object,
 * transform and start position and zeroes its alpha. Every ActiveFog snaps the sprites back to
 * those positions and marks only those within the scroll limits as active. FogUpdateC wraps the
 * active sprites, FogOffC fades them and stops their motion, and GameOverSet, hooked to the
 * game-over event in Init, kills the coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
public class Fog_Control : MonoBehaviour
{
    #region Var

    [SerializeField] SpriteRenderer[] Spr_Fog;
    GameObject[] Obj_Fog;
    Transform[] Tf_Fog;
   

    CoroutineHandle _corUpdate;
    CoroutineHandle[] _corMove;
    CoroutineHandle _corActive;

    Vector3[] Vec_SavePos;
    /// <summary>
    /// True for each sprite started by the latest ActiveFog. The fade-out and the wrap loop touch
    /// only these.
    /// </summary>
    bool[] ActiveCheck; 
    bool m_Init;

    #endregion

    void Init()
    {
        m_Init = true;
        Obj_Fog = new GameObject[Spr_Fog.Length];
        Tf_Fog = new Transform[Spr_Fog.Length];
        _corMove = new CoroutineHandle[Spr_Fog.Length];

        Vec_SavePos = new Vector3[Spr_Fog.Length];
        ActiveCheck = new bool[Spr_Fog.Length];

        for(int ii = 0; ii < Obj_Fog.Length; ii++)
        {
            ActiveCheck[ii] = false;
            Obj_Fog[ii] = Spr_Fog[ii].gameObject;
            Tf_Fog[ii] = Spr_Fog[ii].transform;
            Spr_Fog[ii].color = Func.Instance._collector.GetNoAlphaColor(Spr_Fog[ii].color);
            Vec_SavePos[ii] = Tf_Fog[ii].position;
            
        }
       // Subscribes only once per component, because m_Init keeps Init from running again.
       GameMgr.Instance._EventMgr.m_GameOverEvent += () => { GameOverSet(); };
    }



    /// <summary>
    /// alpha is the target of a 2 s fade-in, and value is the x distance per one-second move loop.
    /// </summary>
    public void ActiveFog(float alpha,float value)
    {
        if (!m_Init)
        {
            Init();
        }

        for (int ii = 0; ii < Spr_Fog.Length; ii++)
        {
            // Cleared first, so a sprite skipped this time is not left marked from an earlier
            // call.
            ActiveCheck[ii] = false;

            Tf_Fog[ii].position = Vec_SavePos[ii];

            if (Tf_Fog[ii].position.x < GameMgr.Instance._ScreenScroll.m_RightLimit + 20f)
            {
                if (Tf_Fog[ii].position.x > GameMgr.Instance._ScreenScroll.m_LeftLimit - 15f)
                {
                    ActiveCheck[ii] = true;
                    Func.Instance.cocos2d.FadeIn(2, alpha, ref Spr_Fog[ii]);
                    // Kills the previous move before replacing its handle, so two drift loops
                    // never stack on one sprite.
                    Timing.KillCoroutines(_corMove[ii]);
                    _corMove[ii] = Func.Instance.cocos2d.MoveTo_Loop_PosX(new Vector2(value, 0), 1, ref Obj_Fog[ii]);
                }
            }
        }

        bool activeCheck = false;

        for (int ii = 0; ii < Spr_Fog.Length; ii++)
        {
            if (ActiveCheck[ii])
            {
                activeCheck = true;
            }
        }

        // If no sprite was in range, the object is not activated and no wrap loop starts.
        if (activeCheck)
        {
            this.gameObject.SetActive(true);
            Timing.KillCoroutines(_corUpdate);
            _corUpdate = Timing.RunCoroutine(FogUpdateC());
        }
    }
    
    public void SandStormOff(float time)
    {
        _corActive = Timing.RunCoroutine(SandStormOffC(time));
    }

    IEnumerator<float> SandStormOffC(float time)
    {
        yield return Timing.WaitForSeconds(time);
        FogOff(0f);
    }


    public void FogOff(float time)
    {
        if (this.gameObject.activeSelf)
        {
            Timing.KillCoroutines(_corUpdate);
            // Reuses the _corUpdate handle, so starting a fade-out also stops the wrap loop.
            _corUpdate = Timing.RunCoroutine(FogOffC(time));
        }
    }

    IEnumerator<float> FogUpdateC()
    {
        while(true)
        {
            for (int ii = 0; ii < Tf_Fog.Length; ii++)
            {
                if (ActiveCheck[ii])
                {
                    if (Tf_Fog[ii].position.x > GameMgr.Instance._ScreenScroll.m_RightLimit + 20f)
                    {
                        // With limits −10 and 10, for example, a sprite past x 30 jumps to x −25.
                        // The check runs every 0.5 s, so a sprite can overshoot by up to half a
                        // second of drift.
                        Tf_Fog[ii].position = new Vector3(GameMgr.Instance._ScreenScroll.m_LeftLimit - 15f, Tf_Fog[ii].position.y, Tf_Fog[ii].position.z);
                    }
                }
            }

            yield return Timing.WaitForSeconds(0.5f);
        }
    }

    IEnumerator<float> FogOffC(float time)
    {
        yield return Timing.WaitForSeconds(time);

        for (int ii = 0; ii < Spr_Fog.Length; ii++)
        {
            if (ActiveCheck[ii])
            {
                Func.Instance.cocos2d.FadeOut(2, 0f, ref Spr_Fog[ii]);
            }
        }

        // Waits out the 2 s fade before stopping the motion and deactivating.
        yield return Timing.WaitForSeconds(2f);


        for (int ii = 0; ii < Spr_Fog.Length; ii++)
        {
            if (ActiveCheck[ii])
            {
                Timing.KillCoroutines(_corMove[ii]);
            }  
        }

        this.gameObject.SetActive(false);
    }


    public void GameOverSet()
    {
        Timing.KillCoroutines(_corUpdate);
        Timing.KillCoroutines(_corActive);

        for(int ii = 0; ii < _corMove.Length; ii++)
        {
            Timing.KillCoroutines(_corMove[ii]);
        }
           
    }
}
