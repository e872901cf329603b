/*
 * On Awake, registers itself in Func.Instance and holds hero, title-word and card-type text
 * references.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TransMgr : MonoBehaviour
{
    public Hero_DB m_HeroDB; //용사
    public TitleWord_DB m_TitleW_DB;
    public Text[] m_CardType;

    private void Awake()
    {
        Func.Instance._TransMgr = this;
    }
}
