/*
 * Drives the button shown over one building and applies that building's card effect when it is
 * pressed. SetBtnBox binds a Building and picks icon sprites by card index, IconOn shows the gold
 * button and raises an alarm, and GoldRewardBtn dispatches on m_CardInfo.Index. Some effects run
 * at once, while others start MEC coroutines that poll every frame until the current deck and deck
 * view are idle and time runs at exactly 1. Most effect paths end with the reset BuildReload also
 * performs: TouchOff, then InitGauge, then clearing m_Building.m_CorCheck. SetBtnBox must run
 * before IconOn, GoldRewardBtn or BuildReload, because they dereference m_Building.
 */
using System.Collections.Generic;
using UnityEngine;
using SpriteAlphaMask;
using UnityEngine.UI;
using MEC;

public class BuildUI : MonoBehaviour {

    /// <summary>
    /// Gauge for the bound building; finished effects restart it by calling TouchOff and then
    /// InitGauge.
    /// </summary>
    [SerializeField]
    public GaugeUI m_GaugeUI;
    /// <summary>
    /// Clickable gold button. GoldRewardBtn only acts while this object is active, IconOn turns it
    /// on and a completed press turns it off.
    /// </summary>
    [SerializeField]
    public GameObject m_GoldObj;
    [SerializeField]
    public Image Img_Icon;
    [SerializeField]
    public Image Img_Glow;

    /// <summary>
    /// Building this UI belongs to, set by SetBtnBox; IconOn, GoldRewardBtn, BuildReload and the
    /// effect coroutines all read it, so they need SetBtnBox to have run first.
    /// </summary>
    Building m_Building;
    /// <summary>
    /// Transform cached in Awake; it is the gold spawn point for index 17 and the card spawn point,
    /// one unit higher, in FishCardC.
    /// </summary>
    Transform Tf = null;
    
    /// <summary>
    /// Handle of the most recently started effect coroutine; OnDestroy kills the coroutine it
    /// refers to.
    /// </summary>
    CoroutineHandle _corhandle;

    private void Awake()
    {
        Tf = transform;
        
    }
    /// <summary>
    /// Shows the gold button and registers an alarm for the building. For card index 101 it first
    /// puts back a part sprite, part 0 normally or part 1 when upgraded, replacing the Build101
    /// sprite that BuildEffect101C sets.
    /// </summary>
    public void IconOn()
    {
        if (m_Building.m_CardInfo.Index == 101)
        {
            if (!m_Building.m_CardInfo.Upgrade)
            {
                m_Building.Spr_Building.sprite = m_Building.m_BuildParts.Spr_Parts[0].sprite;
            }
            else
            {
                m_Building.Spr_Building.sprite = m_Building.m_BuildParts.Spr_Parts[1].sprite;
            }
        }
        m_GoldObj.SetActive(true);
        GameMgr.Instance._AlarmMgr.MakeBuildingAlarm(m_Building);
    }
    /// <summary>
    /// Binds the building and sets up the button's look; only the building's card index decides the
    /// icon.
    /// </summary>
    public void SetBtnBox(Building _building)
    {
        m_Building = _building;
        // The gold button keeps its local x and y, but its local z is forced to 0 and its z scale
        // to 1.
        var localPos = m_GoldObj.transform;
        localPos.localPosition = new Vector3(localPos.localPosition.x, localPos.localPosition.y, 0f);
        localPos.localScale = new Vector3(localPos.localScale.x, localPos.localScale.y, 1f);

        // Chooses the icon and glow sprites by card index. An index with no branch, such as 17
        // which GoldRewardBtn does handle, leaves whatever sprites the two images already hold.
        if (_building.m_CardInfo.Index == 14)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Stone");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Stone_Glow");
        }
        else if (_building.m_CardInfo.Index == 20)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Barrack");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Barrack_Glow");
        }
        else if (_building.m_CardInfo.Index == 22)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Fish");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Fish_Glow");
        }
        else if (_building.m_CardInfo.Index == 27)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Heart");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Heart_Glow");
        }
        else if (_building.m_CardInfo.Index == 44)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Bee");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Bee_Glow");
        }
        else if (_building.m_CardInfo.Index == 47)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Mine");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Mine_Glow");
        }
        else if (_building.m_CardInfo.Index == 53)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Bell");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Bell_Glow");
        }
        else if (_building.m_CardInfo.Index == 67)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Beer");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Beer_Glow");
        }
        else if (_building.m_CardInfo.Index == 75)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Anvil");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Anvil_Glow");
        }
        else if (_building.m_CardInfo.Index == 82)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Shop");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Shop_Glow");
        }
        else if (_building.m_CardInfo.Index == 83)
        {
            // From index 83 on, most glow sprites load a _Highlight path instead of _Glow; index
            // 122 still uses _Glow.
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Builder");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Builder_Highlight");
        }
        else if (_building.m_CardInfo.Index == 101)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Shipyard");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Shipyard_Highlight");
        }
        else if (_building.m_CardInfo.Index == 107)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Flask");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Flask_Highlight");
        }
        else if (_building.m_CardInfo.Index == 118)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Balista");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Balista_Highlight");
        }
        else if (_building.m_CardInfo.Index == 119)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_HogThrower");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_HogThrower_Highlight");
        }
        else if (_building.m_CardInfo.Index == 122)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Coffin");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Coffin_Glow");
        }
        else if (_building.m_CardInfo.Index == 135)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Sacrifice");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Sacrifice_Highlight");
        }
        else if (_building.m_CardInfo.Index == 139)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Milk");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Milk_Highlight");
        }
        else if (_building.m_CardInfo.Index == 155)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Hire");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Hire_Highlight");
        }
        else if (_building.m_CardInfo.Index == 158)
        {
            Img_Icon.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Wheel");
            Img_Glow.sprite = Func.Instance.LoadSprite("GameScene/UI/BuildUI/UI_Icon_Wheel_Highlight");
        }
    }

    /// <summary>
    /// Handles a press on the gold button by applying the bound card's effect once, then hiding the
    /// button and counting the use on the building.
    /// </summary>
    public void GoldRewardBtn()
    {
        // Presses are ignored while the button is hidden, so each showing of the button applies at
        // most one effect.
        if(m_GoldObj.activeSelf)
        {
            // Presses are also dropped while UI interaction is off, after game over, or while time
            // is paused at 0; the button stays visible so it can be pressed later.
            if (!GameMgr.Instance.UI_Interaction || GameMgr.Instance._EventMgr.m_GameOver || Time.timeScale == 0f)
            {
                return;
            }
            // The alarm is cleared before the branch runs, so it is gone even if the index-135
            // branch later returns without applying its effect.
            GameMgr.Instance._AlarmMgr.AlarmDelete(m_Building);

            // Index 17 pays out at once. ValueA gold is sent from this UI's position, the same
            // amount is added to the building's ATT_Gold total, and the gauge restarts.
            if (m_Building.m_CardInfo.Index == 17)
            {
                GameMgr.Instance._SfxMgr.PlaySfx(52);
                GameMgr.Instance._GoldUI.SetGoldValue(m_Building.m_CardInfo.Effect_ValueA,
                    new Vector3(Tf.position.x, Tf.position.y, 0), GoldType.Farm);
                m_Building.ATT_Gold += m_Building.m_CardInfo.Effect_ValueA;
                m_GaugeUI.TouchOff();
                m_GaugeUI.InitGauge();
                m_Building.m_CorCheck = false;
            }
            else if (m_Building.m_CardInfo.Index == 14)
            {
                // Indices 14, 118 and 119 hand off to the building's own objects or to pooled
                // objects. They do not reset the gauge or m_CorCheck here.
                m_Building.m_Stone.StoneActive();
            }
            else if (m_Building.m_CardInfo.Index == 20)
            {
                // In the coroutine branches the button still hides and ActiveNum still rises below
                // right away; only the effect itself waits inside the coroutine.
                _corhandle = Timing.RunCoroutine(BuildEffect20C());
            }
            else if(m_Building.m_CardInfo.Index == 22)
            {
                _corhandle = Timing.RunCoroutine(FishCardC());
            }
            else if (m_Building.m_CardInfo.Index == 27)
            {
                GameMgr.Instance._SfxMgr.PlaySfx(59);
                // Every unit in List_OurUnit gets SetHP with ValueA and plays its heal effect.
                for (int i = 0; i < GameMgr.Instance._PoolMgr.List_OurUnit.Count; i++)
                {
                    GameMgr.Instance._PoolMgr.List_OurUnit[i].SetHP(m_Building.m_CardInfo.Effect_ValueA);
                    GameMgr.Instance._PoolMgr.List_OurUnit[i].m_HealEffect.EffectActive();
                }
                m_GaugeUI.TouchOff();
                m_GaugeUI.InitGauge();
                m_Building.m_CorCheck = false;
            }
            else if(m_Building.m_CardInfo.Index == 44)
            {
                GameMgr.Instance._SfxMgr.PlaySfx(58);
                GameMgr.Instance._BuildingMgr.BeeActive(m_Building.m_Tf.position, m_Building.m_CardInfo.Effect_ValueA);
                m_GaugeUI.TouchOff();
                m_GaugeUI.InitGauge();
                m_Building.m_CorCheck = false;
            }
            else if (m_Building.m_CardInfo.Index == 47)
            {
                _corhandle = Timing.RunCoroutine(BuildEffect47C());
            }
            else if (m_Building.m_CardInfo.Index == 53)
            {
                _corhandle = Timing.RunCoroutine(BuildEffect53C());
            }
            else if (m_Building.m_CardInfo.Index == 67)
            {
                _corhandle = Timing.RunCoroutine(BuildEffect67C());
            }
            else if (m_Building.m_CardInfo.Index == 75)
            {
                _corhandle = Timing.RunCoroutine(BuildEffect75C());
            }
            else if (m_Building.m_CardInfo.Index == 82)
            {
                _corhandle = Timing.RunCoroutine(BuildEffect82C());
            }
            else if (m_Building.m_CardInfo.Index == 83)
            {
                _corhandle = Timing.RunCoroutine(BuildEffect83C());
            }
            else if (m_Building.m_CardInfo.Index == 101)
            {
                _corhandle = Timing.RunCoroutine(BuildEffect101C());
            }
            else if (m_Building.m_CardInfo.Index == 107)
            {
                _corhandle = Timing.RunCoroutine(BuildEffect107C());
            }
            else if (m_Building.m_CardInfo.Index == 118)
            {
                m_Building.m_Stone.ArrowActive();
            }
            else if (m_Building.m_CardInfo.Index == 119)
            {
                // Index 119 takes one pooled Docchi, and a second one when upgraded. Each is
                // started against this building, with 0 for the first and 1 for the second.
                var onedocchi = GameMgr.Instance._PoolMgr.Pool_Docchi.GetNextObj().GetComponent<Docchi>();

                if (m_Building.m_CardInfo.Upgrade)
                {
                    onedocchi.DocchiStart(m_Building, 0);
                    var twodocchi = GameMgr.Instance._PoolMgr.Pool_Docchi.GetNextObj().GetComponent<Docchi>();
                    twodocchi.DocchiStart(m_Building, 1);
                }
                else
                {
                    onedocchi.DocchiStart(m_Building, 0);
                }
            }
            else if (m_Building.m_CardInfo.Index == 122)
            {
                _corhandle = Timing.RunCoroutine(BuildEffect122C());
            }
            else if (m_Building.m_CardInfo.Index == 135)
            {
                // Index 135 costs ValueB population. If PopNumCheck(ValueB) fails, a Pop text
                // alarm shows and the method returns early, so the button stays visible and
                // ActiveNum is not incremented.
                if (GameMgr.Instance._PopUI.PopNumCheck(m_Building.m_CardInfo.Effect_ValueB))
                {
                    GameMgr.Instance._SfxMgr.PlaySfx(226);
                    if (!m_Building.m_CardInfo.Upgrade)
                    {
                        // The bonus popup shows -ValueB above the building, 1.5 units up normally
                        // or 1.8 when upgraded.
                        GameMgr.Instance._BEffectMgr.ActivePopBonus(
                            new Vector3(m_Building.m_Tf.position.x + 0.2f, m_Building.m_Tf.position.y + 1.5f, 0f),
                            -m_Building.m_CardInfo.Effect_ValueB);
                    }
                    else
                    {
                        GameMgr.Instance._BEffectMgr.ActivePopBonus(
                            new Vector3(m_Building.m_Tf.position.x + 0.2f, m_Building.m_Tf.position.y + 1.8f, 0f),
                            -m_Building.m_CardInfo.Effect_ValueB);
                    }
                    
                    // Spends the first citizen in the list if there is one. Max population drops
                    // by ValueB in either case.
                    if (GameMgr.Instance._PoolMgr.List_Citizen.Count != 0)
                    {
                        GameMgr.Instance._PoolMgr.List_Citizen[0].CitizenUse();
                    }
                    GameMgr.Instance._PopUI.MaxPopUpdate(-m_Building.m_CardInfo.Effect_ValueB);
                    // The same ValueA is added to the altar time and to both wave alarms' parent
                    // times, so the gaps between the three values stay the same.
                    GameMgr.Instance._WaveMgr.m_AltarTime += m_Building.m_CardInfo.Effect_ValueA;
                    GameMgr.Instance._WaveMgr.m_WaveAlarm_left.m_ParentTime += m_Building.m_CardInfo.Effect_ValueA;
                    GameMgr.Instance._WaveMgr.m_WaveAlarm_right.m_ParentTime += m_Building.m_CardInfo.Effect_ValueA;
                    m_GaugeUI.TouchOff();
                    m_GaugeUI.InitGauge();
                    m_Building.m_CorCheck = false;
                }
                else
                {
                    GameMgr.Instance._AlarmMgr.TxtAlarmSet(Mid_Alarm.Pop);
                    return;
                }
                
            }
            else if (m_Building.m_CardInfo.Index == 139)
            {
                // Index 139 raises max population by ValueA and shows +ValueA over the building,
                // 2.1 units up normally or 2.8 when upgraded.
                GameMgr.Instance._SfxMgr.PlaySfx(217);
                if (!m_Building.m_CardInfo.Upgrade)
                {
                    GameMgr.Instance._BEffectMgr.ActivePopBonus(
                        new Vector3(m_Building.m_Tf.position.x + 0.15f, m_Building.m_Tf.position.y + 2.1f, 0f),
                        m_Building.m_CardInfo.Effect_ValueA);
                }
                else
                {
                    GameMgr.Instance._BEffectMgr.ActivePopBonus(
                        new Vector3(m_Building.m_Tf.position.x + 0.15f, m_Building.m_Tf.position.y + 2.8f, 0f),
                        m_Building.m_CardInfo.Effect_ValueA);
                }
                
                GameMgr.Instance._PopUI.MaxPopUpdate(m_Building.m_CardInfo.Effect_ValueA);
                m_GaugeUI.TouchOff();
                m_GaugeUI.InitGauge();
                m_Building.m_CorCheck = false;
            }
            else if (m_Building.m_CardInfo.Index == 155)
            {
                _corhandle = Timing.RunCoroutine(BuildEffect155C());
            }
            else if (m_Building.m_CardInfo.Index == 158)
            {
                _corhandle = Timing.RunCoroutine(BuildEffect158C());
            }

            // Reached by every path except the failed index-135 check, including indices with no
            // branch. The button hides and the building's ActiveNum counts one more use.
            m_GoldObj.SetActive(false);
            m_Building.ActiveNum++;
        }
        
    }

    /// <summary>
    /// Restarts the gauge and clears m_CorCheck without applying any effect, the same reset most
    /// effect paths end with.
    /// </summary>
    public void BuildReload()
    {
        m_GaugeUI.TouchOff();
        m_GaugeUI.InitGauge();
        m_Building.m_CorCheck = false;
    }

    /// <summary>
    /// Polls once per frame until all of these hold: CorCheck passes, no swap draw is running,
    /// ReadyCardList is empty, time scale is exactly 1, no shown card is selected and the deck view
    /// is not in use. It then sets the deck view to the Army type with training on, passes ValueA
    /// as attack and ValueB as HP, and calls SetDeleteView(false).
    /// </summary>
    IEnumerator<float> BuildEffect20C()
    {
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck()
            || GameMgr.Instance._CurDeck.ReadyCardList.Count != 0 || Time.timeScale != 1f
            || GameMgr.Instance.SelectOfShowCardID != 0 || GameMgr.Instance._DeckViewMgr.m_UseCheck)
        {
            yield return 0f;
        }
        GameMgr.Instance._DeckViewMgr.m_TypeNum = CardType.Army;
        GameMgr.Instance._DeckViewMgr.m_TypeCheck = true;
        GameMgr.Instance._DeckViewMgr.m_TrainingCheck = true;
        GameMgr.Instance._DeckViewMgr.m_TrainAtk = m_Building.m_CardInfo.Effect_ValueA;
        GameMgr.Instance._DeckViewMgr.m_TrainHp = m_Building.m_CardInfo.Effect_ValueB;
        GameMgr.Instance._DeckViewMgr.SetDeleteView(false);
        GameMgr.Instance._SfxMgr.PlaySfx(53);
        m_GaugeUI.TouchOff();
        m_GaugeUI.InitGauge();
        m_Building.m_CorCheck = false;
    }
    /// <summary>
    /// Same wait as BuildEffect20C except ReadyCardList is not checked. It then sets m_MiningCheck
    /// before calling SetDeleteView(false).
    /// </summary>
    IEnumerator<float> BuildEffect47C()
    {
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck()
            || Time.timeScale != 1f || GameMgr.Instance.SelectOfShowCardID != 0
            || GameMgr.Instance._DeckViewMgr.m_UseCheck)
        {
            yield return 0f;
        }
        GameMgr.Instance._SfxMgr.PlaySfx(55);
        GameMgr.Instance._DeckViewMgr.m_MiningCheck = true;
        GameMgr.Instance._DeckViewMgr.SetDeleteView(false);
        m_GaugeUI.TouchOff();
        m_GaugeUI.InitGauge();
        m_Building.m_CorCheck = false;
    }
    /// <summary>
    /// Same wait as BuildEffect47C. It calls SetDeleteView(false) without setting any extra
    /// deck-view flag here.
    /// </summary>
    IEnumerator<float> BuildEffect53C()
    {
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck()
            || Time.timeScale != 1f || GameMgr.Instance.SelectOfShowCardID != 0
            || GameMgr.Instance._DeckViewMgr.m_UseCheck)
        {
            yield return 0f;
        }
        GameMgr.Instance._SfxMgr.PlaySfx(56);
        GameMgr.Instance._DeckViewMgr.SetDeleteView(false);
        m_GaugeUI.TouchOff();
        m_GaugeUI.InitGauge();
        m_Building.m_CorCheck = false;
    }
    /// <summary>
    /// Same wait as BuildEffect47C. It sets m_CopyCheck before calling SetDeleteView(false) and
    /// plays no sound.
    /// </summary>
    IEnumerator<float> BuildEffect67C()
    {
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck()
            || Time.timeScale != 1f || GameMgr.Instance.SelectOfShowCardID != 0
            || GameMgr.Instance._DeckViewMgr.m_UseCheck)
        {
            yield return 0f;
        }
        GameMgr.Instance._DeckViewMgr.m_CopyCheck = true;
        GameMgr.Instance._DeckViewMgr.SetDeleteView(false);
        m_GaugeUI.TouchOff();
        m_GaugeUI.InitGauge();
        m_Building.m_CorCheck = false;
    }
    /// <summary>
    /// Same wait as BuildEffect47C. It sets m_ReinforceCheck before calling SetDeleteView(false)
    /// and plays no sound.
    /// </summary>
    IEnumerator<float> BuildEffect75C()
    {
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck()
            || Time.timeScale != 1f || GameMgr.Instance.SelectOfShowCardID != 0
            || GameMgr.Instance._DeckViewMgr.m_UseCheck)
        {
            yield return 0f;
        }
        GameMgr.Instance._DeckViewMgr.m_ReinforceCheck = true;
        GameMgr.Instance._DeckViewMgr.SetDeleteView(false);
        m_GaugeUI.TouchOff();
        m_GaugeUI.InitGauge();
        m_Building.m_CorCheck = false;
    }
    /// <summary>
    /// This wait does not check the deck view's m_UseCheck. Once it ends, 505 is added to
    /// List_CorCheck, the gauge is reset, and ListPopUp is called last with ValueA.
    /// </summary>
    IEnumerator<float> BuildEffect82C()
    {
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck()
            || Time.timeScale != 1f || GameMgr.Instance.SelectOfShowCardID != 0)
        {
            yield return 0f;
        }
        GameMgr.Instance._CurDeck.List_CorCheck.Add(505);
        GameMgr.Instance._SfxMgr.PlaySfx(64);
        m_GaugeUI.TouchOff();
        m_GaugeUI.InitGauge();
        m_Building.m_CorCheck = false;
        GameMgr.Instance._RewardUI.m_Merchant.m_MarketUI.ListPopUp(m_Building.m_CardInfo.Effect_ValueA);
    }
    IEnumerator<float> BuildEffect83C()
    {
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck()
            || Time.timeScale != 1f || GameMgr.Instance.SelectOfShowCardID != 0)
        {
            yield return 0f;
        }
        // When ShowCardList already holds 10 or more, no card is made. The gauge is reset either
        // way, so the press still counts as used.
        if (GameMgr.Instance._CurDeck.ShowCardList.Count < 10)
        {
            List<Card> list = new List<Card>();
            // One single-use card 140 is created at the building's x and y, then passed to
            // SendFishCard with 2 and true.
            Card tmpCard = GameMgr.Instance._CurDeck.MakeOneUseCard(140, new Vector3(m_Building.m_Tf.position.x, m_Building.m_Tf.position.y, 0f));
            list.Add(tmpCard);
            GameMgr.Instance._CurDeck.SendFishCard(list, 2, true);
            GameMgr.Instance._SfxMgr.PlaySfx(227);
        }
        
        m_GaugeUI.TouchOff();
        m_GaugeUI.InitGauge();
        m_Building.m_CorCheck = false;

    }
    IEnumerator<float> BuildEffect101C()
    {
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck()
            || Time.timeScale != 1f || GameMgr.Instance.SelectOfShowCardID != 0)
        {
            yield return 0f;
        }
        // The sound plays even when ShowCardList already holds 10 or more and no card is made.
        GameMgr.Instance._SfxMgr.PlaySfx(218);

        if (GameMgr.Instance._CurDeck.ShowCardList.Count < 10)
        {
            List<Card> list = new List<Card>();
            // Card 104 and sprite Build101_1 are used normally, or card 1104 and sprite Build101_2
            // when upgraded. Each card comes from MakeCard and is moved to the building's x and y
            // while keeping its own z.
            if (!m_Building.m_CardInfo.Upgrade)
            {
                Card tmpCard = GameMgr.Instance._CurDeck.MakeCard(104, false);
                tmpCard.m_Tf.position = new Vector3(m_Building.m_Tf.position.x, m_Building.m_Tf.position.y, tmpCard.m_Tf.position.z);
                list.Add(tmpCard);
                GameMgr.Instance._CurDeck.SendFishCard(list, 3, false);
                m_Building.Spr_Building.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build101_1");
            }
            else
            {
                Card tmpCard = GameMgr.Instance._CurDeck.MakeCard(1104, false);
                tmpCard.m_Tf.position = new Vector3(m_Building.m_Tf.position.x, m_Building.m_Tf.position.y, tmpCard.m_Tf.position.z);
                list.Add(tmpCard);
                GameMgr.Instance._CurDeck.SendFishCard(list, 3, false);
                m_Building.Spr_Building.sprite = Func.Instance.LoadSprite("GameScene/Map/Building/Build101_2");
            }
            
        }
        
        m_GaugeUI.TouchOff();
        m_GaugeUI.InitGauge();
        m_Building.m_CorCheck = false;
    }
    IEnumerator<float> BuildEffect107C()
    {
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck()
            || Time.timeScale != 1f || GameMgr.Instance.SelectOfShowCardID != 0)
        {
            yield return 0f;
        }

        GameMgr.Instance._SfxMgr.PlaySfx(216);

        // The reward rarity comes from the current wave index through GetRarityIndex, and ValueA
        // is passed as the last argument.
        GameMgr.Instance._RewardUI.GetCardReward(CardType.Admin,false, GameMgr.Instance._DeckMgr.GetRarityIndex(GameMgr.Instance._WaveMgr.m_WaveIndex), m_Building.m_CardInfo.Effect_ValueA);

        m_GaugeUI.TouchOff();
        m_GaugeUI.InitGauge();
        m_Building.m_CorCheck = false;

    }

    /// <summary>
    /// Same wait as BuildEffect47C. It sets m_GraveCheck and stores this building in m_Grave before
    /// SetDeleteView(false), so the deck view has the building when it runs.
    /// </summary>
    IEnumerator<float> BuildEffect122C()
    {
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck()
            || Time.timeScale != 1f || GameMgr.Instance.SelectOfShowCardID != 0
            || GameMgr.Instance._DeckViewMgr.m_UseCheck)
        {
            yield return 0f;
        }
        GameMgr.Instance._SfxMgr.PlaySfx(219);
        GameMgr.Instance._DeckViewMgr.m_GraveCheck = true;
        GameMgr.Instance._DeckViewMgr.m_Grave = m_Building;
        GameMgr.Instance._DeckViewMgr.SetDeleteView(false);
        m_GaugeUI.TouchOff();
        m_GaugeUI.InitGauge();
        m_Building.m_CorCheck = false;
    }
    /// <summary>
    /// Draws random single-use cards up to the limit of 10 in ShowCardList, sends them together,
    /// and plays the fishing animation.
    /// </summary>
    IEnumerator<float> FishCardC()
    {
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck()  
            || Time.timeScale != 1f || GameMgr.Instance.SelectOfShowCardID != 0)
        {
            yield return 0f;
        }
        int num = 0;
        // Caps the draw so ShowCardList does not go past 10. For example, ValueA 3 with 8 cards
        // shown gives 11, which is not below 10, so draw_num is 10 - 8 = 2. With 5 cards shown, 3
        // + 5 = 8, so all 3 are drawn.
        int draw_num= (m_Building.m_CardInfo.Effect_ValueA + GameMgr.Instance._CurDeck.ShowCardList.Count < 10 ? m_Building.m_CardInfo.Effect_ValueA : 10 - GameMgr.Instance._CurDeck.ShowCardList.Count);
        List<Card> _list = new List<Card>();
        // When ShowCardList already holds 10 or more, draw_num is zero or negative and the loop
        // adds nothing. The sound plays once for each card drawn.
        while (num < draw_num)
        {
            GameMgr.Instance._SfxMgr.PlaySfx(54);
            Card ocard = GameMgr.Instance._CurDeck.MakeOneUseCard(GameMgr.Instance._DeckMgr.GetRandomIndex(), new Vector3(Tf.position.x, Tf.position.y+1f, 0));
            _list.Add(ocard);
            num++;
        }
        if(_list.Count != 0)
        {
            GameMgr.Instance._CurDeck.SendFishCard(_list, 1, true);
        }
        
        // The gauge resets right after the fishing animation starts, so the 6.7-second wait only
        // delays the switch back to the looping idle animation.
        m_Building.m_SpineParts.AnimationState.SetAnimation(0, "fishing", false);
        m_GaugeUI.TouchOff();
        m_GaugeUI.InitGauge();
        m_Building.m_CorCheck = false;
        yield return Timing.WaitForSeconds(6.7f);
        m_Building.m_SpineParts.AnimationState.SetAnimation(0, "idle", true);
    }
    IEnumerator<float> BuildEffect155C()
    {
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck()
            || Time.timeScale != 1f || GameMgr.Instance.SelectOfShowCardID != 0)
        {
            yield return 0f;
        }
        // Same cap as FishCardC. The draw_num > 0 check skips SendFishCard when nothing fits, but
        // the sound below still plays.
        int draw_num = (m_Building.m_CardInfo.Effect_ValueA + GameMgr.Instance._CurDeck.ShowCardList.Count < 10 ? m_Building.m_CardInfo.Effect_ValueA : 10 - GameMgr.Instance._CurDeck.ShowCardList.Count);
        List<Card> _list = new List<Card>();
        if(draw_num >0)
        {
            for (int i = 0; i < draw_num; i++)
            {
                // Each card gets its own index from GetKindIndex(CardType.Army) and is created at
                // the world origin rather than at the building.
                Card tmpCard = GameMgr.Instance._CurDeck.MakeOneUseCard(GameMgr.Instance._DeckMgr.GetKindIndex(CardType.Army), new Vector3(0,0,0));
                _list.Add(tmpCard);
            }
            GameMgr.Instance._CurDeck.SendFishCard(_list, 1, true);
        }
        GameMgr.Instance._SfxMgr.PlaySfx(229);
        
        m_GaugeUI.TouchOff();
        m_GaugeUI.InitGauge();
        m_Building.m_CorCheck = false;
    }
    IEnumerator<float> BuildEffect158C()
    {
        while (!GameMgr.Instance._CurDeck.CorCheck() || GameMgr.Instance._CurDeck.SwapDrawCheck()
            || Time.timeScale != 1f || GameMgr.Instance.SelectOfShowCardID != 0)
        {
            yield return 0f;
        }

        // No card is made when ShowCardList already holds 10 or more; the sound and the gauge
        // reset still happen.
        if (GameMgr.Instance._CurDeck.ShowCardList.Count < 10)
        {
            List<Card> list = new List<Card>();
            // Uses card 23 normally or 1023 when upgraded, created at the building's x and y.
            Card tmpCard = GameMgr.Instance._CurDeck.MakeOneUseCard((!m_Building.m_CardInfo.Upgrade ? 23 : 1023), new Vector3(m_Building.m_Tf.position.x, m_Building.m_Tf.position.y, 0f));
            list.Add(tmpCard);
            GameMgr.Instance._CurDeck.SendFishCard(list, 1, true);
        }
        GameMgr.Instance._SfxMgr.PlaySfx(228);

        m_GaugeUI.TouchOff();
        m_GaugeUI.InitGauge();
        m_Building.m_CorCheck = false;

    }

    /// <summary>
    /// Stops the gauge, hides the gold button and deactivates this whole UI object.
    /// </summary>
    public void GameOverSet()
    {
        m_GaugeUI.GameOverSet();
        m_GoldObj.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Does the same as GameOverSet but leaves this UI object active.
    /// </summary>
    public void BuildingStop()
    {
        m_GaugeUI.GameOverSet();
        m_GoldObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the coroutine whose handle was stored last in _corhandle is killed.
    /// </summary>
    private void OnDestroy()
    {
        Timing.KillCoroutines(_corhandle);
    }
}
