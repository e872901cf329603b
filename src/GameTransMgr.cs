/*
 * Holds inspector-set hero and word databases plus leader text arrays, and registers itself on
 * GameMgr in Awake.
 */
using UnityEngine;
using UnityEngine.UI;


public class GameTransMgr : MonoBehaviour
{
    public Hero_DB m_HeroDB;

    public MainWord_DB m_MainDB;


    public Text[] Txt_LeaderFront;
    public Text[] Txt_LeaderBack;

    public Text[] Txt_LeaderActive;

    private void Awake()
    {
        GameMgr.Instance._TransMgr = this;
    }
}
