// GameScene set-up: the battle scene's managers, UI pieces, data tables and pool templates, in the order the scripts need.
using System;
using System.Linq;
using UnityEngine;

public static partial class GameScene
{
    // the starting deck the scene's CurDeck holds (card indexes of the base table); the tutorial draws the first
    // five unshuffled and needs a Product third, then an Army and a Build card among them
    static readonly int[] StartDeck = { 1, 1, 4, 12, 3, 12, 2, 18, 5, 40 };

    public static Camera MainCam, WaterCam;

    public static void Setup()
    {
        SceneComps.Clear();
        Made.Clear();
        Skip.Clear();
        GoneCache.Clear();
        Protos.Clear();
        Prefabs = SceneKit.Obj("Prefabs", null, false).transform;
        Physics2D.IgnoreLayerCollision(FighterLayer, WreckLayer); // project settings: fighters pass wrecks

        // ---- cameras and canvases
        MainCam = SceneKit.Add<Camera>("Main Camera");
        MainCam.tag = "MainCamera";
        MainCam.orthographic = true;
        MainCam.transform.position = new Vector3(0f, 0f, -10f);
        WaterCam = SceneKit.Add<Camera>("WaterCamera", MainCam.transform);
        WaterCam.orthographic = true;
        WaterCam.orthographicSize = 5.4f;
        WaterCam.enabled = false;
        // screen-space canvases following the camera: 1 unit = 100 px at size 5.4, 1920x1080 px on screen at any size
        var uiCanvas = SceneKit.Obj("UI_Canvas", MainCam.transform, false);
        uiCanvas.transform.localPosition = new Vector3(0f, 0f, 10f);
        var cardCanvas = SceneKit.Obj("Card_Canvas", MainCam.transform);
        cardCanvas.transform.localPosition = new Vector3(0f, 0f, 9f);
        MainCam.canvases.Add(uiCanvas.transform);
        MainCam.canvases.Add(cardCanvas.transform);
        MainCam.orthographicSize = 5.4f;
        var hand = SceneKit.Obj("Hand", cardCanvas.transform).transform;
        var fly = SceneKit.Obj("Fly", cardCanvas.transform).transform;
        var world = SceneKit.Obj("WorldEvent").transform;

        // ---- Func's helpers (Func is a plain singleton; the scene file held these)
        Make<CocosFunc>("CocosFunc");
        var col = Make<Collector>("Collector");
        SetIf(col, "Obj_UICanvas", uiCanvas);
        SetIf(col, "Obj_CardCanvas", cardCanvas);
        SetIf(col, "Obj_WorldEvent", world.gameObject);
        SetIf(col, "m_AdvisorDB", Tab<Advisor_DB3>("Advisor_DB3"));
        SetIf(col, "m_ToolTipDB", Tab<ToolTip_DB1>("ToolTip_DB1"));
        int kinds = Enum.GetValues(typeof(UnitKind)).Cast<object>().Select(v => Math.Abs(Convert.ToInt32(v))).Max() + 1;
        foreach (var f in typeof(Collector).GetFields(Inst))
            if (f.FieldType == typeof(Material[]) && !f.IsStatic)
                f.SetValue(col, Enumerable.Range(0, kinds).Select(_ => NewAsset<Material>()).ToArray());

        // ---- sound and text
        var sfx = Make<SfxMgr>("SfxMgr");
        int sfxCount = new[] { 344, EnumSize("Sfx"), EnumSize("SfxIdx"), EnumSize("SfxIndex"), EnumSize("SfxEffect"), EnumSize("Clip_Sfx"),
                               EnumSize("SoundList"), EnumSize("EFFECT_SFX"), EnumSize("e_SfxSound_Index") }.Max();
        sfx.EffectSoundClip = Enumerable.Range(0, sfxCount).Select(_ => NewAsset<AudioClip>()).ToArray();
        var bgm = Make<BGMMgr>("BGMMgr");
        SceneKit.Set(bgm, "AudioClips", Enumerable.Range(0, Math.Max(8, EnumSize("BgmSound_Index"))).Select(_ => NewAsset<AudioClip>()).ToArray());
        Make<GameTransMgr>("GameTransMgr");
        Make<TransMgr>("TransMgr");

        // ---- events (EventMgr's parts become its children through Fill)
        var eventMgr = Make<EventMgr>("EventMgr");
        var startEvent = Make<StartEvent>("StartEvent", eventMgr.transform);
        SceneKit.Set(startEvent, "EventActive", true);
        SceneKit.Set(startEvent, "Obj_UICanvas", uiCanvas);
        var fixEvent = Make<EventFrame>("EventFrame", eventMgr.transform);
        SetTables(fixEvent);

        // ---- camera, input, effects, environment
        Make<ScreenScroll>("ScreenScroll");
        Make<ScreenZoom>("ScreenZoom");
        Make<CursorMgr>("CursorMgr");
        Make<KeyMap>("KeyMap");
        Make<DarkFowSys>("DarkFowSys");
        Make<BEffectMgr>("BEffectMgr");
        Make<EnvMgr>("EnvMgr");
        Make<AlarmMgr>("AlarmMgr");
        Make<UnitCanvasMgr>("UnitCanvasMgr");
        Make<UnitUIMgr>("UnitUIMgr");
        var buildUI = Make<BuildUIMgr>("BuildUIMgr");
        Make<MonsterInfoBox>("MonsterInfoBox");


        // ---- buildings, walls, tiles (GroundTileMgr starts before DeckMgr and WaveMgr)
        var buildingMgr = Make<BuildingMgr>("BuildingMgr");
        buildingMgr.Tf_Build = SceneKit.Obj("Buildings").transform;
        buildingMgr.m_Building = BuildingProtos();
        var wallMgr = Make<WallMgr>("WallMgr");
        SceneKit.Set(wallMgr, "pf_Wall", WallProto());
        SceneKit.Set(wallMgr, "pf_WallReady", WallReadyProto());
        Make<PoolMgr>("PoolMgr");
        var tiles = Make<GroundTileMgr>("GroundTileMgr");
        SceneKit.Set(tiles, "pf_GroundTile", TileProto());
        SceneKit.Set(tiles, "TileNum", 80);
        tiles.m_MapThema = MapThema.Random;
        var tutorial = Make<TutorialMgr>("TutorialMgr", cardCanvas.transform); // its fade, boxes and lifted cards are UI
        tutorial.m_TutoDB = Tab<Tutorial_DB3>("Tutorial_DB3");
        tutorial.m_TutorialOff = true;
        tutorial.m_STutoOff = true;
        SceneKit.Set(startEvent, "m_TutorialMgr", tutorial);

        // ---- deck
        var deckMgr = Make<DeckMgr>("DeckMgr");
        deckMgr.m_Card_DB = Tab<Card_DB8>("Card_DB8");
        Make<CardCraftEffect>("CardCraftEffect", cardCanvas.transform);
        var curDeck = Make<CurDeck>("CurDeck", cardCanvas.transform);
        curDeck.Tf_Hand = hand;
        curDeck.Tf_Fly = fly;
        curDeck.CardNums = StartDeck;
        curDeck.m_DrawCardNum = 5;
        curDeck.m_Shuffle = true;
        curDeck.Mat_Font = Enumerable.Range(0, 4).Select(_ => NewAsset<Material>()).ToArray();
        Make<DropDeck>("DropDeck", cardCanvas.transform);
        Make<DeckViewMgr>("DeckViewMgr", cardCanvas.transform); // a screen panel
        Make<CardToolTip>("CardToolTip");

        // ---- advisors, random events, leader (AdvisorUI reads DeckMgr's unlock list in Awake)
        var advisor = Make<AdvisorUI>("AdvisorUI");
        advisor.m_AdvisorDB = Tab<Advisor_DB3>("Advisor_DB3");
        SceneKit.Set(advisor, "Obj_Pf_AdIcon", Finish(AddTo<AdvisorIcon>(Proto("AdvisorIcon"))));
        Make<AdvisorChoice>("AdvisorChoice");
        var rand = Make<RandEvent>("RandEvent");
        rand.m_Rand_DB = Tab<RandEvent_DB2>("RandEvent_DB2");
        Make<HeroAbility>("HeroAbility");

        // ---- economy, rewards, slots, card effects
        Make<GoldUI>("GoldUI");
        Make<PopulationUI>("PopulationUI");
        Make<ExitButtonUI>("ExitButtonUI");
        Make<OptionUI>("OptionUI");
        Make<GameOverUI>("GameOverUI");
        var reward = Make<RewardUI>("RewardUI");
        var merchantList = Make<MerchantListUI>("MerchantListUI");
        var marketList = Make<MerchantListUI>("MarketListUI");
        foreach (var l in new[] { merchantList, marketList }) l.m_BuyLimit = 8;
        reward.m_Merchant = Make<Merchant>("Merchant");
        reward.m_MerchantBoat = Make<Merchant>("MerchantBoat");
        foreach (var m in new[] { reward.m_Merchant, reward.m_MerchantBoat })
        {
            m.Cycle = 3;
            m.m_MerchantUI = merchantList;
            m.m_MarketUI = marketList;
        }
        merchantList.m_Merchant = reward.m_Merchant;
        marketList.m_Merchant = reward.m_Merchant;
        reward.m_TreasureAlarm_Left = Make<TreasureAlarm>("TreasureAlarm_Left", uiCanvas.transform);
        reward.m_TreasureAlarm_Right = Make<TreasureAlarm>("TreasureAlarm_Right", uiCanvas.transform);
        var keyMap = FindComp<KeyMap>();
        SceneKit.Set(keyMap, "m_MerchantListBox", merchantList);
        SceneKit.Set(keyMap, "m_MarketListBox", marketList);
        Make<SlotMgr>("SlotMgr");
        Make<ProductMgr>("ProductMgr");
        Make<AdminMgr>("AdminMgr");
        Make<DisturbMgr>("DisturbMgr");

        // ---- waves
        var wave = Make<WaveMgr>("WaveMgr");
        wave.m_WaveDB = Tab<Wave_DB4>("Wave_DB4");
        wave.m_EnemyDB = Tab<Enemy_DB3>("Enemy_DB3");
        SceneKit.Set(wave, "WaveActive", true);
        // the side warnings stay hidden until a wave is announced on their side (WaveAlarm.AlarmUpdate shows them)
        wave.m_WaveAlarm_left = Make<WaveAlarm>("WaveAlarm_Left", uiCanvas.transform, false);
        wave.m_WaveAlarm_right = Make<WaveAlarm>("WaveAlarm_Right", uiCanvas.transform, false);
        SceneKit.Set(wave.m_WaveAlarm_right, "m_Right", true); // a click on it glides to the right wall
        // the side markers sit at the screen's left and right edges (in px of the UI canvas), above the walls, each with its collider
        foreach (var (marker, x, y) in new (Component, float, float)[] { (wave.m_WaveAlarm_left, -890f, 420f), (wave.m_WaveAlarm_right, 890f, 420f),
                                                                       (reward.m_TreasureAlarm_Left, -890f, 280f), (reward.m_TreasureAlarm_Right, 890f, 280f) })
        {
            marker.transform.localPosition = new Vector3(x, y, 0f);
            marker.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(120f, 120f);
        }

        // ---- the city hall (a Building with index 999 registers itself in Start)
        var hall = Finish(BuildingObj("CityHall", null, 999));
        hall.transform.position = new Vector3(0f, -1.45f, 0f);
        SceneComps.Add(hall.GetComponent<Building>());

        // ---- prefabs the UI managers instantiate
        SetIf(buildUI, "pf_BuildUI", Finish(AddTo<BuildUI>(Proto("BuildUI"))).GetComponent<BuildUI>());
        if (SceneKit.Get(buildUI, "pf_BuildUI") is BuildUI bui && bui.m_GoldObj != null) bui.m_GoldObj.SetActive(false); // the collect icon shows when production is full (IconOn)
        SetIf(buildUI, "pf_CatapultUI", Finish(AddTo<StoneUI>(Proto("StoneUI"))).GetComponent<StoneUI>());
        SetIf(buildUI, "pf_RepairUI", Finish(AddTo<RepairUI>(Proto("RepairUI"))).GetComponent<RepairUI>());
        SetIf(buildUI, "pf_BuildInfo", Finish(AddTo<BuildInfoUI>(Proto("BuildInfoUI"))).GetComponent<BuildInfoUI>());
        var wallUI = Finish(AddTo<WallUI>(Proto("WallUI"))).GetComponent<WallUI>();
        foreach (var dir in new[] { wallUI.Obj_LeftDir, wallUI.Obj_RightDir }) // arrow buttons (the tutorial greys the left one)
        {
            if (dir.GetComponent<UnityEngine.UI.Image>() == null) dir.AddComponent<UnityEngine.UI.Image>();
            if (dir.GetComponent<UnityEngine.UI.Button>() == null) dir.AddComponent<UnityEngine.UI.Button>();
        }
        SetIf(buildUI, "pf_WallUI", wallUI);
        SetPrefab(FindComp<UnitCanvasMgr>(), "Pf_Enemy6HP", typeof(EnemyHP));
        SetPrefab(FindComp<UnitUIMgr>(), "pf_NPCIcon", typeof(NPCIcon));

        // ---- references the scene file held, then pools for every manager that has them
        foreach (var c in SceneComps.ToList())
            if (c != null) Fill(c, false);
        foreach (var c in SceneComps.ToList())
            if (c != null) { SetCameras(c); SetTables(c); }
        foreach (var c in SceneComps.ToList())
            if (c != null) Pools(c);

        // ---- panels the scene holds hidden until the game shows them
        foreach (var box in tutorial.TutoBoxArr.Concat(tutorial.TutoBoxArr2)) { box.Obj_Arrow.SetActive(false); box.gameObject.SetActive(false); }
        tutorial.Img_Fade.gameObject.SetActive(false);
        var option = FindComp<OptionUI>();
        foreach (var panel in new[] { option.Obj_ReCheckUI, option.m_SetUpUI.gameObject, option.gameObject }) panel.SetActive(false);
        FindComp<GameOverUI>().gameObject.SetActive(false);
        var infoBox = FindComp<MonsterInfoBox>();
        foreach (var f in new[] { "m_Animator", "Obj_Fade" }) (SceneKit.Get(infoBox, f) is Component c ? c.gameObject : (GameObject)SceneKit.Get(infoBox, f)).SetActive(false);
        var envMgr = FindComp<EnvMgr>();
        foreach (var fog in envMgr.m_FogSystem.m_FogControl) fog.gameObject.SetActive(false);
        ((GameObject)SceneKit.Get(envMgr.m_Rain, "Obj_Rain")).SetActive(false);
        var cheat = eventMgr.m_CheatBox;
        foreach (var panel in new[] { cheat.Obj_WaveBox, cheat.Obj_CheatBox, cheat.Obj_SpBox, cheat.Obj_TimeBox, cheat.gameObject }) panel.SetActive(false);
        // the end of a run's panels (shown by WinEvent.SetWinEvent, GO_Event, WinRecord.WinMovieStart, CreditUI.SetCreditUI,
        // SurveyUI.SurveyFadeIn) and the pause text (KeyMap.SetPause)
        var goEvent = eventMgr.m_GOevent;
        foreach (var panel in new[] { eventMgr.m_WinEvent.gameObject, eventMgr.m_WinRecord.gameObject, goEvent.m_CreditUI.gameObject,
                                      goEvent.m_SurveyUI.gameObject, (GameObject)SceneKit.Get(goEvent, "Obj_WinEffect"), (GameObject)SceneKit.Get(keyMap, "Obj_PauseTxt") })
            panel.SetActive(false);
        // event, advisor, reward and merchant dialogs; the visitors and their side alarms
        var adChoice = FindComp<AdvisorChoice>();
        foreach (var panel in new[] { fixEvent.gameObject, ((Component)SceneKit.Get(fixEvent, "Img_Fade")).gameObject, rand.Obj_Main, rand.Img_Fade.gameObject,
                                      rand.m_roulette.gameObject, adChoice.Obj_Main, (GameObject)SceneKit.Get(adChoice, "Obj_Fade"),
                                      reward.m_RewardList.gameObject, reward.m_RewardCardUI.gameObject, reward.m_TreasureAlarm_Left.gameObject,
                                      reward.m_TreasureAlarm_Right.gameObject, merchantList.Obj_MerchantBox, merchantList.Img_Fade.gameObject,
                                      marketList.Obj_MerchantBox, marketList.Img_Fade.gameObject })
            panel.SetActive(false);
        foreach (var m in new[] { reward.m_Merchant, reward.m_MerchantBoat })
        {
            m.m_MerchantIcon.AddComponent<BoxCollider2D>();
            m.m_MerchantIcon.AddComponent<MerchantIcon>();
            m.m_MerchantIcon.SetActive(false);
            m.gameObject.SetActive(false);
        }
        // the deck viewer's list, hidden until SetCurDeckView opens it; its content, where the cards are laid out, hangs in it
        // with its origin at the screen's top-left; the reinforce preview card shows only with a reinforce
        var deckView = FindComp<DeckViewMgr>();
        var deckList = (GameObject)SceneKit.Get(deckView, "Obj_ScrollRect");
        deckList.transform.localPosition = new Vector3(-960f, 540f, 0f);
        ((Transform)SceneKit.Get(deckView, "Tf_Content")).SetParent(deckList.transform, false);
        foreach (var panel in new[] { deckList, ((Card)SceneKit.Get(deckView, "m_DummyCard")).gameObject }) panel.SetActive(false);
        // the middle alarm's lines (localized text in the scene file): each named after its Mid_Alarm
        var midAlarm = (UnityEngine.UI.Text[])SceneKit.Get(FindComp<AlarmMgr>(), "Ref_MidAlarm");
        for (int i = 0; i < midAlarm.Length; i++) midAlarm[i].text = ((Mid_Alarm)i).ToString();
        // the reward list's gold choice (localized text in the scene file): RewardUI.GoldInfoInit puts the amount for the [G]
        reward.m_RewardList.Txt_GoldTrans.text = "Gain [G] gold";
        // the draw button sits in a group of its own, which the deck viewer hides (not CurDeck itself)
        curDeck.Obj_DrawBtn.transform.SetParent(SceneKit.Obj("DrawButtonGroup", cardCanvas.transform).transform, false);
    }

    // ---------- small helpers ----------
    // a data table, or null (logged) while its file is missing
    static T Tab<T>(string name) where T : ScriptableObject
    {
        if (System.IO.File.Exists(System.IO.Path.Combine(SceneKit.Root, "data", name + ".json"))) return SceneKit.Table<T>(name);
        Debug.LogError("GameScene: data/" + name + ".json missing");
        return null;
    }

    static T FindComp<T>() where T : Component => SceneComps.OfType<T>().FirstOrDefault();

    static GameObject AddTo<T>(GameObject go) where T : Component { go.AddComponent<T>(); return go; }

    static void SetIf(object target, string field, object value)
    {
        try { if (SceneKit.Get(target, field) is var v && (v == null || v is UnityEngine.Object o && o == null)) SceneKit.Set(target, field, value); }
        catch (MissingFieldException) { }
    }

    // a prefab field typed as a component or GameObject gets a template of the given script
    static void SetPrefab(Component owner, string field, Type script)
    {
        if (owner == null) return;
        var f = owner.GetType().GetField(field, Inst);
        if (f == null) return;
        var go = Proto(field);
        go.AddComponent(script);
        Finish(go);
        f.SetValue(owner, f.FieldType == typeof(GameObject) ? (object)go : go.GetComponent(f.FieldType));
    }

    static T NewAsset<T>() where T : class => (T)NewAsset<object>(typeof(T));

    static T NewAsset<T>(Type t) where T : class
    {
        try { return (T)Activator.CreateInstance(t, true); } catch { return null; }
    }

    static void SetCameras(Component c)
    {
        foreach (var f in SerFields(c.GetType()).Concat(c.GetType().GetFields(Inst)))
            if (f.FieldType == typeof(Camera) && (Camera)f.GetValue(c) == null)
                f.SetValue(c, f.Name.Contains("Water") ? WaterCam : MainCam);
    }

    // data tables a component holds, loaded from data/<Type>.json when left unset
    static void SetTables(Component c)
    {
        for (var t = c.GetType(); t != null && t.Assembly == GameAsm; t = t.BaseType)
            foreach (var f in t.GetFields(Inst))
                if (typeof(ScriptableObject).IsAssignableFrom(f.FieldType) && (ScriptableObject)f.GetValue(c) == null
                    && System.IO.File.Exists(System.IO.Path.Combine(SceneKit.Root, "data", f.FieldType.Name + ".json")))
                    f.SetValue(c, typeof(SceneKit).GetMethod("Table").MakeGenericMethod(f.FieldType).Invoke(null, new object[] { f.FieldType.Name }));
    }

    // ---------- building / wall / tile templates ----------
    // card index -> BuildingMgr.m_Building slot (BuildingMgr.BuildC)
    static readonly int[,] BuildSlots =
    {
        { 3, 0 }, { 14, 5 }, { 17, 2 }, { 19, 1 }, { 20, 3 }, { 22, 7 }, { 27, 4 }, { 36, 8 }, { 38, 11 }, { 39, 6 },
        { 44, 21 }, { 46, 9 }, { 47, 10 }, { 51, 12 }, { 52, 13 }, { 53, 16 }, { 60, 15 }, { 61, 14 }, { 66, 17 }, { 67, 18 },
        { 70, 19 }, { 75, 22 }, { 82, 20 }, { 83, 33 }, { 88, 26 }, { 100, 28 }, { 101, 29 }, { 107, 32 }, { 118, 23 }, { 119, 24 },
        { 122, 27 }, { 129, 25 }, { 135, 30 }, { 139, 31 }, { 148, 34 }, { 149, 35 }, { 150, 36 }, { 155, 38 }, { 158, 37 },
    };

    static GameObject BuildingObj(string name, Transform parent, int index)
    {
        var go = SceneKit.Obj(name, parent);
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(1.8f, 2f);
        box.offset = new Vector2(0f, 1f);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        var b = go.AddComponent<Building>();
        b.m_BuildIndex = index;
        b.Spr_Building = go.GetComponent<SpriteRenderer>();
        b.m_Animator = go.GetComponent<Animator>();
        if (index == 14 || index == 118)
        {
            // the quarry throws its stone from its sprite's object, the herb gatherer its arrow from the sprite's parent
            var holder = SceneKit.Obj("Stone", go.transform);
            var spr = index == 14 ? holder : SceneKit.Obj("Sprite", holder.transform);
            holder.AddComponent<Stone>().m_CircleCol = holder.AddComponent<CircleCollider2D>();
            b.Spr_Building = spr.AddComponent<SpriteRenderer>();
        }
        return go;
    }

    static Building[] BuildingProtos()
    {
        var arr = new Building[39];
        for (int i = 0; i < BuildSlots.GetLength(0); i++)
        {
            var go = Finish(BuildingObj("Building" + BuildSlots[i, 0], Prefabs, BuildSlots[i, 0]));
            foreach (var r in go.GetComponentsInChildren<BuildingRange>(true)) r.m_AttackRange = 8f;
            if (BuildSlots[i, 0] == 100) WharfBoat(go.transform);
            arr[BuildSlots[i, 1]] = go.GetComponent<Building>();
        }
        for (int i = 0; i < arr.Length; i++)
            if (arr[i] == null) arr[i] = Finish(BuildingObj("BuildingSlot" + i, Prefabs, 0)).GetComponent<Building>();
        return arr;
    }

    // the wharf's boat: its dock clip loops arrive (Start_Key, then Arrive_Key) and under sea (UnderSea_Key)
    static void WharfBoat(Transform wharf)
    {
        var go = SceneKit.Obj("WharfBoat", wharf);
        go.AddComponent<Spine.Unity.SkeletonAnimation>();
        var anim = go.AddComponent<Animator>();
        anim.defaultState = "Arrive_Ani";
        anim.AddEvent("Arrive_Ani", 0f, "Start_Key");
        anim.AddEvent("Arrive_Ani", 3f, "Arrive_Key");
        anim.AddEvent("UnderSeaAni", 3f, "UnderSea_Key");
        var boat = go.AddComponent<WharfBoat>();
        SceneKit.Set(boat, "m_Animator", anim);
        boat.m_SpineAni = go.GetComponent<Spine.Unity.SkeletonAnimation>();
    }

    static GameObject WallProto()
    {
        var go = Proto("Wall");
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(1f, 3f);
        box.offset = new Vector2(0f, 1.5f);
        go.AddComponent<SpriteRenderer>();
        var wall = go.AddComponent<Wall>();
        // the two tiles beside the wall belong to the prefab
        wall.LeftTile = TileObj("LeftTile", go.transform, -0.9f);
        wall.RightTile = TileObj("RightTile", go.transform, 0.9f);
        return Finish(go);
    }

    static GameObject WallReadyProto()
    {
        var go = Proto("WallReady");
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(1.5f, 3f);
        go.AddComponent<WallReady>();
        return Finish(go);
    }

    static GameObject TileProto() => Finish(TileObj("GroundTile", Prefabs, 0f).gameObject);

    static GroundTile TileObj(string name, Transform parent, float x)
    {
        var go = SceneKit.Obj(name, parent);
        go.transform.localPosition = new Vector3(x, 0f, 0f);
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(0.9f, 0.9f);
        var t = go.AddComponent<GroundTile>();
        t.m_BoxCollider = box;
        Fill(t, true);
        return t;
    }
}
