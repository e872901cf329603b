// The title scene's set-up: the objects the title scripts need, wired as the scene file would wire them.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the title scene in code. Setup makes one root object and hangs every manager and panel
/// under it. It then fills the fields the title scripts read, setting the ones named by string
/// through SceneKit.Set.
/// </summary>
public static class TitleScene
{
    // Art lengths the scene's clips would give (the art is missing): the opening film and the title intro.
    public const float OpeningLength = 20f;
    /// <summary>
    /// Setup keys its clip events at these times: OpeningEnd fires OpeningLength seconds into the
    /// Opening state, and TitleDescriptFadeIn fires TitleIntroLength seconds into the Title state.
    /// </summary>
    public const float TitleIntroLength = 1f;

    /// <summary>
    /// Builds the whole scene in one pass: managers, title panels, leader choice and hero
    /// description, then TitleMgr's references, then the dictionary, records and settings panels.
    /// TitleMgr.m_TitleDic can only be set after Dictionaries has made the TitleDic.
    /// </summary>
    public static void Setup()
    {
        var all = SceneKit.Obj("All");
        var tf = all.transform;

        // Managers. TitleMgr comes first so that its Awake (language, registry) runs before the dictionaries'.
        var title = SceneKit.Add<TitleMgr>("TitleMgr", tf);
        var sfx = SceneKit.Add<SfxMgr>("SfxMgr", tf);
        // One clip past the largest Sfx_Infor constant, with a floor of 12. A largest constant of
        // 40 gives 41 clips; no such type, or no int constants, makes MaxConst return 0, so
        // Math.Max(0, 12) + 1 = 13 clips.
        sfx.EffectSoundClip = Clips(Math.Max(MaxConst("Sfx_Infor"), 12) + 1);
        var bgm = SceneKit.Add<BGMMgr>("BGMMgr", tf);
        // Here the floor applies after the + 1. BGM_Infor's only constant is title = 0, so
        // MaxConst gives 0 and Math.Max(1, 5) makes 5 clips, indexes 0 to 4.
        SceneKit.Set(bgm, "AudioClips", Clips(Math.Max(MaxConst("BGM_Infor") + 1, 5)));
        var trans = SceneKit.Add<TransMgr>("TransMgr", tf);
        // Largest CardType value, which is 6 (Random), since the values run 0 to 6.
        int types = Enum.GetValues(typeof(CardType)).Cast<object>().Max(v => Convert.ToInt32(v));
        // One label per card type from 1 up to types, so m_CardType[i] reads the name of CardType
        // i + 1 (index 0 is Product) and None gets no label.
        trans.m_CardType = Enumerable.Range(1, types).Select(i => Label("CardType" + i, tf, ((CardType)i).ToString())).ToArray();
        var cocos = SceneKit.Add<CocosFunc>("CocosFunc", tf);
        var collector = SceneKit.Add<Collector>("Collector", tf);
        SceneKit.Set(collector, "m_AdvisorDB", SceneKit.Table<Advisor_DB3>("Advisor_DB3"));
        SceneKit.Set(collector, "m_ToolTipDB", SceneKit.Table<ToolTip_DB1>("ToolTip_DB1"));
        SceneKit.Add<SteamAchievements>("SteamAchievements", tf);

        // Title, notice, opening, menu.
        var objTitle = SceneKit.Obj("Obj_Title", tf);
        var notice = SceneKit.Obj("Obj_Notice", tf);
        var opening = SceneKit.Add<OpeningShow>("Obj_Opening", tf, false);
        // The opening film ends with OpeningEnd; the title intro calls TitleDescriptFadeIn (clip events).
        var openingAnim = opening.gameObject.AddComponent<Animator>();
        openingAnim.defaultState = "Opening";
        // Changing OpeningLength moves the point in the Opening state where OpeningEnd is sent; it
        // is 20 seconds as set.
        openingAnim.AddEvent("Opening", OpeningLength, "OpeningEnd");
        // An animation event reaches only its own object's scripts, so the title intro animates TitleMgr's object;
        // StartTitleAnimation turns it off and on, which restarts the intro.
        var titleAnim = title.gameObject.AddComponent<Animator>();
        titleAnim.defaultState = "Title";
        titleAnim.AddEvent("Title", TitleIntroLength, "TitleDescriptFadeIn");
        // The array keeps this order, so TitleMgr.Obj_Btn[0] is Btn_GameStart and Obj_Btn[5] is
        // Btn_Quit.
        var btns = new[] { "Btn_GameStart", "Btn_Dictionary", "Btn_Statistics", "Btn_Rank", "Btn_SetUp", "Btn_Quit" }
            .Select(n => SceneKit.Obj(n, tf)).ToArray();
        var back = SceneKit.Obj("Obj_Back", tf);
        var start = SceneKit.Add<Button>("Obj_Start", tf).gameObject;
        var fade = SceneKit.Obj("Obj_Fade", tf, false);
        var loadFade = SceneKit.Add<Image>("Img_LoadFade", tf);
        loadFade.enabled = false;
        var tuto = SceneKit.Add<TutorialBox>("TutorialBox", tf, false);
        var makeId = SceneKit.Add<MakeIdBox>("MakeIdBox", tf, false);

        // Leader choice and hero description.
        var choice = SceneKit.Add<ChoiceLeader>("Obj_ChoiceLeader", tf);
        var right = SceneKit.Obj("Obj_RightDir", choice.transform);
        var left = SceneKit.Obj("Obj_LeftDir", choice.transform, false);
        SceneKit.Set(choice, "Obj_RightDir", right);
        SceneKit.Set(choice, "Obj_LeftDir", left);
        const int leaders = 6;
        // Six boxes, LeaderBox0 to LeaderBox5. The test i < 4 passes active true only to the first
        // four, and hint true gives every box a hover hint.
        choice.m_LeaderBox = Enumerable.Range(0, leaders).Select(i => Leader("LeaderBox" + i, choice.transform, i < 4, true)).ToArray();

        var hero = SceneKit.Add<HeroDescript>("Obj_DescriptPan", tf);
        hero.m_ChoiceLeader = choice;
        // Three unlock-card images; below them come six passive and six active icons, one of each
        // per leader index.
        hero.Img_UnlockCards = Enumerable.Range(0, 3).Select(i => SceneKit.Add<Image>("Img_UnlockCard" + i, hero.transform)).ToArray();
        hero.Obj_PassiveIcons = Enumerable.Range(0, leaders).Select(i => SceneKit.Obj("PassiveIcon" + i, hero.transform, false)).ToArray();
        hero.Obj_ActiveIcons = Enumerable.Range(0, leaders).Select(i => SceneKit.Obj("ActiveIcon" + i, hero.transform, false)).ToArray();
        // The hidden per-leader labels (localized art text; the names stand in as the leader kinds).
        hero.Txt_LeaderName = Enumerable.Range(0, leaders)
            .Select(i => Label("Txt_LeaderName" + i, hero.transform, Enum.IsDefined(typeof(LeaderKind), i) ? ((LeaderKind)i).ToString() : "")).ToArray();
        foreach (var f in new[] { "Txt_LeaderActiveCoolTime", "Txt_LeaderPassive", "Txt_LeaderPassiveDescript",
                                  "Txt_LeaderPassiveCoolTime", "Txt_LeaderActiveName", "Txt_LeaderActiveDescript", "Txt_LeaderInfoDescript" })
            SceneKit.Set(hero, f, Enumerable.Range(0, leaders).Select(i => Label(f + i, hero.transform, "")).ToArray());

        title.cocos2d = cocos;
        title.Obj_All = all;
        title.Obj_Title = objTitle;
        title.Obj_Notice = notice;
        title.Obj_Opening = opening.gameObject;
        title.Obj_Btn = btns;
        title.Obj_Back = back;
        title.Obj_Start = start;
        title.Obj_Fade = fade;
        title.Obj_ChoiceLeader = choice.gameObject;
        title.Obj_DescriptPan = hero.gameObject;
        title.Img_LoadFade = loadFade;
        title.m_TutoBox = tuto;
        title.m_BgmMgr = bgm;
        title.m_SfxMgr = sfx;
        title.TitleAnimation = title.gameObject;
        title.m_HeroDescript = hero;
        title.m_MakeIDBox = makeId;

        // Dictionaries hands back its TitleDic through the out parameter so it can be wired into
        // TitleMgr.
        Dictionaries(tf, out var titleDic);
        title.m_TitleDic = titleDic;
        Records(tf);
        Settings(tf);
        SceneKit.Add<CreditUI>("CreditUI", tf, false);
    }

    /// <summary>
    /// Builds the gallery under one Dictionary object. The card, monster and advisor parts all sit
    /// in a shared Obj_Dic page, each in its own sub-object, and each gets its table here.
    /// </summary>
    static void Dictionaries(Transform tf, out TitleDic dic)
    {
        var root = SceneKit.Obj("Dictionary", tf);
        var objDic = SceneKit.Obj("Obj_Dic", root.transform, false);

        // Cards: nine per page, a detail card, five category tabs, page tabs for the largest category.
        dic = SceneKit.Add<TitleDic>("TitleDic", root.transform);
        dic.m_Card_DB = SceneKit.Table<Card_DB8>("Card_DB8");
        dic.m_ToolTipDB = SceneKit.Table<ToolTip_DB1>("ToolTip_DB1");
        var cardTab = SceneKit.Obj("Obj_DicCard", objDic.transform, false);
        SceneKit.Set(dic, "Obj_Dic", objDic);
        SceneKit.Set(dic, "Obj_DicCard", cardTab);
        // Nine grid cards, DicCard0 to DicCard8, plus one SelectCard, all made by MakeCard under
        // the card tab.
        dic.m_Card = Enumerable.Range(0, 9).Select(i => MakeCard("DicCard" + i, cardTab.transform)).ToArray();
        dic.m_SelectCard = MakeCard("SelectCard", cardTab.transform);
        dic.m_CategoryBtn = Enumerable.Range(0, 5).Select(i => Page("Category" + i, cardTab.transform)).ToArray();
        // Fifteen page buttons. Their names count from 1 (Page1 to Page15) while the array counts
        // from 0, so m_PageBtn[0] is Page1.
        dic.m_PageBtn = Enumerable.Range(0, 15).Select(i => Page("Page" + (i + 1), cardTab.transform)).ToArray();
        SceneKit.Set(dic, "Obj_Reinforce", SceneKit.Obj("Obj_Reinforce", cardTab.transform, false));
        var check = SceneKit.Add<Image>("Img_ReinforceCheck", cardTab.transform);
        check.enabled = false;
        SceneKit.Set(dic, "Img_ReinforceCheck", check);

        // Monsters: the first 29 enemy rows, twelve boxes per page.
        var mon = SceneKit.Add<MonsterDic>("MonsterDic", root.transform);
        mon.m_EnemyDB = SceneKit.Table<Enemy_DB3>("Enemy_DB3");
        mon.Obj_MonsterDic = SceneKit.Obj("Obj_MonsterDic", objDic.transform, false);
        mon.Obj_RightPage = SceneKit.Obj("Obj_RightPage", mon.Obj_MonsterDic.transform, false);
        // Range(1, 29) yields kinds 1 to 29, so m_MonsterBox[k - 1] has m_UnitKind k.
        mon.m_MonsterBox = Enumerable.Range(1, 29).Select(kind =>
        {
            var box = SceneKit.Add<MonsterBoxUI>("MonsterBox" + kind, mon.Obj_MonsterDic.transform);
            box.m_UnitKind = kind;
            box.Obj_Outline = SceneKit.Obj("Obj_Outline", box.transform, false);
            box.Obj_Lock = SceneKit.Obj("Obj_Lock", box.transform);
            // Each box's right-page image lives under Obj_RightPage, not under the box, and is
            // named by kind (RightImg1 to RightImg29).
            box.Obj_RightImg = SceneKit.Obj("RightImg" + kind, mon.Obj_RightPage.transform, false);
            return box;
        }).ToArray();
        // Taken from the boxes, so Obj_RightBox[i] is the image of m_MonsterBox[i], both for kind
        // i + 1.
        mon.Obj_RightBox = mon.m_MonsterBox.Select(b => b.Obj_RightImg).ToArray();

        // Advisors: 56 rows, twelve icons per page, five categories (all + four types).
        var adv = SceneKit.Add<AdviserDic>("AdviserDic", root.transform);
        adv.m_AdvisorDB = SceneKit.Table<Advisor_DB3>("Advisor_DB3");
        adv.Obj_AdviserDic = SceneKit.Obj("Obj_AdviserDic", objDic.transform, false);
        SceneKit.Set(adv, "Obj_RightPage", SceneKit.Obj("Obj_RightPage", adv.Obj_AdviserDic.transform, false));
        adv.m_AdIcons = Enumerable.Range(0, 12).Select(i => SceneKit.Add<AdviserDicIcon>("AdIcon" + i, adv.Obj_AdviserDic.transform, false)).ToArray();
        adv.m_PageBtn = Enumerable.Range(0, 5).Select(i => Page("AdPage" + i, adv.Obj_AdviserDic.transform)).ToArray();
    }

    /// <summary>
    /// Builds the leaderboard and the records panel. The record cards, advisor icons and
    /// achievement icons all go under the Statistics object's Obj_Statistics page.
    /// </summary>
    static void Records(Transform tf)
    {
        // Leaderboard: one box per selectable leader.
        var rank = SceneKit.Add<RankBoard>("RankBoard", tf);
        // Four boxes here against the choice strip's six; all are passed active true and none gets
        // a hover hint.
        rank.m_LeaderBox = Enumerable.Range(0, 4).Select(i => Leader("RankLeader" + i, rank.transform, true, false)).ToArray();
        SceneKit.Add<LapinerTools.Steam.UI.SteamLeaderboardsUI>("SteamLeaderboardsUI", rank.transform);

        // Records panel: a run's cards and advisors, and the achievement grid (one icon per table row).
        var stats = SceneKit.Add<Statistics>("Statistics", tf);
        stats.Obj_Statistics = SceneKit.Obj("Obj_Statistics", stats.transform, false);
        var page = stats.Obj_Statistics.transform;
        // Forty record cards and twelve advisor icons, a fixed count whatever a run holds.
        stats.m_Card = Enumerable.Range(0, 40).Select(i => MakeCard("RecordCard" + i, page)).ToArray();
        stats.m_AdvisorIcon = Enumerable.Range(0, 12).Select(i => SceneKit.Add<AdvisorIcon>("RecordAdvisor" + i, page, false)).ToArray();
        var ach = SceneKit.Add<Statis_Ach>("Statis_Ach", tf);
        ach.m_AchDB = SceneKit.Table<Ach_DB>("Ach_DB");
        // One icon per row of the first sheet, capped at 50: 30 rows give 30 icons, 70 rows give
        // 50. The table needs at least one sheet, or sheets[0] throws.
        int rows = Math.Min(ach.m_AchDB.sheets[0].list.Count, 50);
        ach.m_AchIcon = Enumerable.Range(0, rows).Select(i => SceneKit.Add<Ach_Icon>("AchIcon" + i, page, false)).ToArray();
    }

    /// <summary>
    /// Builds the settings panel. VolumeUI, GraphicUI and OthersUI are children of SetUpUI, SetUpUI
    /// and OthersUI hold references to each other, and VolumeUI gets no fields here.
    /// </summary>
    static void Settings(Transform tf)
    {
        var setUp = SceneKit.Add<SetUpUI>("SetUpUI", tf, false);
        var volume = SceneKit.Add<VolumeUI>("VolumeUI", setUp.transform);
        var graphic = SceneKit.Add<GraphicUI>("GraphicUI", setUp.transform);
        var others = SceneKit.Add<OthersUI>("OthersUI", setUp.transform);
        SceneKit.Set(setUp, "m_Graphic", graphic);
        setUp.m_OthersUI = others;
        SceneKit.Set(others, "m_SetUpUI", setUp);
        others.Obj_KeyMap = SceneKit.Obj("Obj_KeyMap", others.transform, false);
        SceneKit.Set(others, "Obj_Scroll", SceneKit.Obj("Obj_Scroll", others.transform, false));
        SceneKit.Set(graphic, "Obj_Scroll", SceneKit.Obj("Obj_Scroll", graphic.transform, false));
    }

    // A leader portrait box: portrait, glow, lock overlay and (on the choice strip) its hover hint.
    static LeaderBox Leader(string name, Transform parent, bool active, bool hint)
    {
        var box = SceneKit.Add<LeaderBox>(name, parent, active);
        box.Img_Leader = SceneKit.Add<Image>("Img_Leader", box.transform);
        box.Obj_Glow = SceneKit.Obj("Obj_Glow", box.transform, false);
        box.Obj_Lock = SceneKit.Obj("Obj_Lock", box.transform, false);
        if (hint)
        {
            box.BtnInfoUI = SceneKit.Add<ButtonInfoUI>("BtnInfoUI", box.transform);
            box.BtnInfoUI.gameObject.AddComponent<BoxCollider2D>();
            box.BtnInfoUI.Obj_ButtonInfo = SceneKit.Obj("Obj_ButtonInfo", box.BtnInfoUI.transform, false);
        }
        return box;
    }

    // A card as the gallery shows it: the Card, its CardUI and its collider on one object.
    static Card MakeCard(string name, Transform parent)
    {
        var card = SceneKit.Add<Card>(name, parent, false);
        card.m_Collider = card.gameObject.AddComponent<BoxCollider2D>();
        card.m_CardUI = card.gameObject.AddComponent<CardUI>();
        // The outline is a child object with its own Animator, unlike the collider and CardUI,
        // which share the card's object.
        card.m_Outline = SceneKit.Add<Animator>("m_Outline", card.transform, false);
        return card;
    }

    static PageBtn Page(string name, Transform parent)
    {
        var p = SceneKit.Add<PageBtn>(name, parent);
        p.Txt_Num = SceneKit.Add<Text>("Txt_Num", p.transform);
        return p;
    }

    /// <summary>
    /// A text object made with the false flag and given its text at once; the card-type and leader
    /// labels are made here.
    /// </summary>
    static Text Label(string name, Transform parent, string text)
    {
        var t = SceneKit.Add<Text>(name, parent, false);
        t.text = text;
        return t;
    }

    /// <summary>
    /// Makes n new, empty AudioClip objects named clip0 to clip(n - 1); n of 0 gives an empty
    /// array.
    /// </summary>
    static AudioClip[] Clips(int n) => Enumerable.Range(0, n).Select(i => new AudioClip { name = "clip" + i }).ToArray();

    // The largest int constant a constants holder (class or enum) of the project defines.
    static int MaxConst(string typeName)
    {
        var t = typeof(TitleMgr).Assembly.GetType(typeName);
        if (t == null) return 0;
        if (t.IsEnum) return Enum.GetValues(t).Cast<object>().Max(v => Convert.ToInt32(v));
        return t.GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(f => f.FieldType == typeof(int)).Select(f => (int)f.GetValue(null)).DefaultIfEmpty(0).Max();
    }
}
