// GameScene set-up, part 2: prefab templates of the MemoryPools and the wiring of serialized references.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Spine.Unity;
using UnityEngine;

public static partial class GameScene
{
    const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly Assembly GameAsm = typeof(GameMgr).Assembly;

    // Prefab assets: active objects under an inactive root, so they never run but their copies do.
    static Transform Prefabs;
    static readonly Dictionary<Type, GameObject> Protos = new Dictionary<Type, GameObject>();

    // Scene objects that are filled one by one (pool templates are not in it).
    static readonly List<Component> SceneComps = new List<Component>();
    // the scene's named objects (managers and shared UI), which other scripts' fields refer to
    static readonly HashSet<Component> Made = new HashSet<Component>();

    public static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        var c = SceneKit.Add<T>(name, parent, active);
        SceneComps.Add(c);
        Made.Add(c);
        if (typeof(T).Assembly == GameAsm) OwnParts(c.gameObject, typeof(T));
        return c;
    }

    // ---------- serialized fields ----------
    static IEnumerable<FieldInfo> SerFields(Type t)
    {
        for (; t != null && t.Assembly == GameAsm; t = t.BaseType)
            foreach (var f in t.GetFields(Inst))
                if (!f.IsStatic && !f.IsNotSerialized && !f.IsDefined(typeof(HideInInspector), false)
                    && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    yield return f;
    }

    // Targets chosen by the game at run time, never a part of a prefab or a scene widget.
    static bool Entity(Type t) =>
        typeof(GameUnit).IsAssignableFrom(t) || t == typeof(Building) || t == typeof(Wall) || t == typeof(WallReady)
        || t == typeof(GroundTile) || t == typeof(MemoryPool) || t == typeof(RewardBoxUI) || t == typeof(BonusSlot);

    static bool SameObject(Type t, string field) =>
        typeof(Collider2D).IsAssignableFrom(t) || t == typeof(Rigidbody2D) || t == typeof(MeshRenderer)
        || (t == typeof(SkeletonAnimation) && (field == "m_SpineAni" || field == "m_Spine" || field == "Spine_Ani"))
        || (t == typeof(Animator) && (field == "m_Animator" || field == "m_Ani"));

    static Component NewPart(Type t, string name, GameObject owner, bool prefab, int depth)
    {
        Component c;
        if (SameObject(t, name))
            c = owner.GetComponent(t) ?? owner.AddComponent(t);
        else
        {
            var go = SceneKit.Obj(name, owner.transform);
            c = typeof(Transform).IsAssignableFrom(t) ? (go.GetComponent(t) ?? go.AddComponent(t)) : go.AddComponent(t);
        }
        if (c is UnityEngine.UI.Image && c.GetComponent<UnityEngine.UI.Button>() == null) c.gameObject.AddComponent<UnityEngine.UI.Button>();
        if (c is Component && t.Assembly == GameAsm)
        {
            OwnParts(c.gameObject, t);
            if (!prefab) SceneComps.Add(c);
            Fill(c, prefab, depth - 1);
        }
        return c;
    }

    // what a script fetches from its own object with GetComponent<T>() (read from its source), added beside it
    static readonly Dictionary<Type, List<Type>> OwnCache = new Dictionary<Type, List<Type>>();
    static readonly System.Text.RegularExpressions.Regex OwnGet =
        new System.Text.RegularExpressions.Regex(@"(?<![\w\.\]\)])(?:this\.)?(?:gameObject\.)?GetComponent<(\w+)>\(\)");

    public static void OwnParts(GameObject go, Type t)
    {
        if (!OwnCache.TryGetValue(t, out var list))
        {
            list = new List<Type>();
            for (var bt = t; bt != null && bt.Assembly == GameAsm; bt = bt.BaseType)
            {
                var path = System.IO.Path.Combine(SceneKit.Root, "src", bt.Name + ".cs");
                if (!System.IO.File.Exists(path)) continue;
                foreach (System.Text.RegularExpressions.Match m in OwnGet.Matches(System.IO.File.ReadAllText(path)))
                {
                    var name = m.Groups[1].Value;
                    var ct = GameAsm.GetType(name) ?? typeof(Component).Assembly.GetTypes().FirstOrDefault(x => x.Name == name)
                             ?? typeof(SkeletonAnimation).Assembly.GetTypes().FirstOrDefault(x => x.Name == name);
                    if (ct == typeof(Collider2D)) ct = typeof(BoxCollider2D);
                    if (ct == null || ct.IsAbstract || !typeof(Component).IsAssignableFrom(ct) || ct.IsAssignableFrom(t) || Entity(ct) || ct == typeof(Card)) continue;
                    if (!list.Contains(ct)) list.Add(ct);
                }
            }
            OwnCache[t] = list;
        }
        foreach (var ct in list)
            if (go.GetComponent(ct) == null) go.AddComponent(ct);
    }

    // what a script fetches with `Field.GetComponent<T>()` from the object one of its fields points to
    static void FieldParts(GameObject go, FieldInfo f)
    {
        var path = System.IO.Path.Combine(SceneKit.Root, "src", f.DeclaringType.Name + ".cs");
        if (!System.IO.File.Exists(path)) return;
        var rx = new System.Text.RegularExpressions.Regex(@"\b" + f.Name + @"\s*\.\s*(?:gameObject\s*\.\s*)?GetComponent<(\w+)>");
        foreach (System.Text.RegularExpressions.Match m in rx.Matches(System.IO.File.ReadAllText(path))) AddPart(go, m.Groups[1].Value);
    }

    static void AddPart(GameObject go, string name)
    {
        var ct = GameAsm.GetType(name) ?? typeof(Component).Assembly.GetTypes().FirstOrDefault(x => x.Name == name)
                 ?? typeof(SkeletonAnimation).Assembly.GetTypes().FirstOrDefault(x => x.Name == name);
        if (ct == null || ct.IsAbstract || !typeof(Component).IsAssignableFrom(ct) || go.GetComponent(ct) != null) return;
        var added = go.AddComponent(ct);
        if (ct.Assembly == GameAsm) Fill(added, true, 2);
    }

    // what a script fetches with `Field[i].GetComponent<T>()` from an entry of an array field (any script's, e.g.
    // Building reading its BuildingParts' Obj_Effect[0]), given to every entry of such an array
    static Dictionary<string, List<string>> IndexGets;

    static void IndexParts(GameObject go, string field)
    {
        if (IndexGets == null)
        {
            IndexGets = new Dictionary<string, List<string>>();
            var rx = new System.Text.RegularExpressions.Regex(@"\b(\w+)\s*\[[^\]]*\]\s*\.\s*(?:gameObject\s*\.\s*)?GetComponent<(\w+)>");
            foreach (var path in System.IO.Directory.GetFiles(System.IO.Path.Combine(SceneKit.Root, "src"), "*.cs", System.IO.SearchOption.AllDirectories))
                foreach (System.Text.RegularExpressions.Match m in rx.Matches(System.IO.File.ReadAllText(path)))
                    (IndexGets.TryGetValue(m.Groups[1].Value, out var l) ? l : IndexGets[m.Groups[1].Value] = new List<string>()).Add(m.Groups[2].Value);
        }
        if (IndexGets.TryGetValue(field, out var names)) foreach (var name in names) AddPart(go, name);
    }

    static bool Usable(Type t) => !t.IsAbstract && !t.IsGenericType && (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject))
                                  && !Entity(t) && t != typeof(Card);

    /// <summary>
    /// Fills what the prefab or scene file would hold: parts of a prefab become its children (so each copy gets
    /// its own), a scene reference to a project component gets the scene's instance (or a new child), arrays of
    /// widgets get ArrayLen entries. Art left null in a scene is left to the engine's placeholders.
    /// </summary>
    public static void Fill(Component c, bool prefab, int depth = 4)
    {
        if (depth <= 0 || c == null) return;
        var owner = c.gameObject;
        SelfRefs(c);
        foreach (var f in SerFields(c.GetType()))
        {
            try { FillField(c, f, owner, prefab, depth); }
            catch (Exception e) { Debug.LogError("GameScene fill " + c.GetType().Name + "." + f.Name + ": " + e.Message); }
        }
    }

    static readonly HashSet<string> SelfTf = new HashSet<string> { "Tf", "m_Tf", "tf", "m_tf", "m_Transform" };
    static readonly HashSet<string> SelfGo = new HashSet<string> { "obj", "gobj", "Obj", "m_Obj", "Gobj", "m_obj", "m_GameObject" };

    /// <summary>
    /// Serialized references the scripts fill lazily with their own transform, object or components
    /// (`if (Tf == null) Tf = transform;`): the engine would give every null one a blank placeholder (hidden
    /// fields too), so they get what the script would have taken.
    /// </summary>
    static void SelfRefs(Component c)
    {
        for (var t = c.GetType(); t != null && t.Assembly == GameAsm; t = t.BaseType)
            foreach (var f in t.GetFields(Inst))
            {
                if (f.IsStatic || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                if (f.GetValue(c) != null) continue;
                var ft = f.FieldType;
                if (ft.Assembly != GameAsm && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) && !ft.IsAbstract
                    && LazyNames(c.GetType()).Contains(f.Name))
                    f.SetValue(c, Gone(ft));
                else if (typeof(Transform).IsAssignableFrom(ft) && SelfTf.Contains(f.Name)) f.SetValue(c, c.transform);
                else if (ft == typeof(GameObject) && SelfGo.Contains(f.Name)) f.SetValue(c, c.gameObject);
                else if (f.IsDefined(typeof(HideInInspector), false) && typeof(Component).IsAssignableFrom(ft) && ft.Assembly != GameAsm
                         && !typeof(Transform).IsAssignableFrom(ft) && c.GetComponent(ft) is Component own && own != null)
                    f.SetValue(c, own);
            }
    }

    // Fields a script fills itself on first use (`if (Tf == null) { obj = gameObject; Tf = transform; }`). A prefab
    // holds null there; the engine would put a placeholder in, so they get a destroyed object instead, which the
    // scripts' `== null` sees as null and Instantiate copies as it is.
    static readonly Dictionary<Type, HashSet<string>> LazyCache = new Dictionary<Type, HashSet<string>>();
    static readonly Dictionary<Type, UnityEngine.Object> GoneCache = new Dictionary<Type, UnityEngine.Object>();

    static HashSet<string> LazyNames(Type t)
    {
        if (LazyCache.TryGetValue(t, out var set)) return set;
        set = new HashSet<string>();
        var rx = new System.Text.RegularExpressions.Regex(@"if\s*\(\s*(?:this\.)?(\w+)\s*==\s*null\s*\)");
        for (var bt = t; bt != null && bt.Assembly == GameAsm; bt = bt.BaseType)
        {
            var path = System.IO.Path.Combine(SceneKit.Root, "src", bt.Name + ".cs");
            if (!System.IO.File.Exists(path)) continue;
            foreach (System.Text.RegularExpressions.Match m in rx.Matches(System.IO.File.ReadAllText(path))) set.Add(m.Groups[1].Value);
        }
        return LazyCache[t] = set;
    }

    static UnityEngine.Object Gone(Type t)
    {
        if (GoneCache.TryGetValue(t, out var o)) return o;
        var go = new GameObject("Gone_" + t.Name);
        o = t == typeof(GameObject) ? go : (UnityEngine.Object)(go.GetComponent(t) ?? go.AddComponent(t));
        UnityEngine.Object.DestroyImmediate(go);
        return GoneCache[t] = o;
    }

    // fields a prefab leaves empty on purpose
    static readonly HashSet<(Component, string)> Skip = new HashSet<(Component, string)>();

    static void FillField(Component c, FieldInfo f, GameObject owner, bool prefab, int depth)
    {
        if (Skip.Contains((c, f.Name))) return;
        {
            var ft = f.FieldType;
            var cur = f.GetValue(c);
            if (ft.IsArray)
            {
                var et = ft.GetElementType();
                if (cur is Array a0 && a0.Length > 0) return;
                if (et == typeof(Material) || et == typeof(Sprite) || et == typeof(AudioClip))
                {
                    var assets = Array.CreateInstance(et, ArrayLen(c.GetType(), f.Name));
                    for (int i = 0; i < assets.Length; i++) assets.SetValue(NewAsset<object>(et), i);
                    f.SetValue(c, assets);
                    return;
                }
                if (!Usable(et) && et != typeof(Card)) return;
                int n = ArrayLen(c.GetType(), f.Name);
                var arr = Array.CreateInstance(et, n);
                for (int i = 0; i < n; i++)
                {
                    if (et == typeof(GameObject)) arr.SetValue(SceneKit.Obj(f.Name + i, owner.transform), i);
                    else if (et == typeof(Card)) arr.SetValue(CardObj(f.Name + i, owner.transform, prefab).GetComponent<Card>(), i);
                    else arr.SetValue(NewPart(et, f.Name + i, owner, prefab, depth), i);
                    IndexParts(arr.GetValue(i) as GameObject ?? ((Component)arr.GetValue(i)).gameObject, f.Name);
                }
                f.SetValue(c, arr);
                return;
            }
            if (cur is UnityEngine.Object uo ? uo != null : cur != null) return;
            if (ft == typeof(Card)) { f.SetValue(c, CardObj(f.Name, owner.transform, prefab).GetComponent<Card>()); return; }
            if (!Usable(ft)) return;
            if (ft == typeof(GameObject))
            {
                var child = SceneKit.Obj(f.Name, owner.transform);
                FieldParts(child, f);
                f.SetValue(c, child);
                return;
            }
            if (ft.Assembly == GameAsm)
            {
                if (!prefab)
                {
                    var live = SceneComps.FirstOrDefault(x => x != null && Made.Contains(x) && ft.IsInstanceOfType(x) && x != c);
                    if (live != null) { f.SetValue(c, live); return; }
                }
                f.SetValue(c, NewPart(ft, f.Name, owner, prefab, depth));
            }
            else if (ft != typeof(Camera))
            {
                var part = NewPart(ft, f.Name, owner, prefab, depth);
                if (part != null && part.gameObject != owner) FieldParts(part.gameObject, f);
                f.SetValue(c, part);
            }
        }
    }

    static readonly Dictionary<string, int> ArrayLens = new Dictionary<string, int>
    {
        ["TutorialMgr.TutoBoxArr"] = 17, ["TutorialMgr.TutoBoxArr2"] = 8,
        ["MerchantListUI.m_Card"] = 8, ["MerchantListUI.Txt_CardPrice"] = 8, ["MerchantListUI.Btn_Card"] = 8, ["MerchantListUI.m_SoldOut"] = 8,
        ["RandEvent.m_EventBtn"] = 3, ["EventFrame.m_EventBtn"] = 8, ["AdvisorChoice.m_AdvisorBtn"] = 3,
        ["RewardCardUI.m_Card"] = 4, ["ExtendUI.m_Card"] = 3, ["RewardListUI.m_ButtonInfo"] = 9,
        ["GroundTileMgr.Obj_MapThema"] = 2, ["DeckViewMgr.Obj_Category"] = 5, ["CardToolTipMgr.m_CardTooltip"] = 4, ["CurDeck.Mat_Font"] = 4, ["WallUI.Txt_UnitNum"] = 20,
    };

    static int ArrayLen(Type t, string field)
    {
        for (; t != null; t = t.BaseType)
            if (ArrayLens.TryGetValue(t.Name + "." + field, out int n)) return n;
        if (field == "m_Slot") return EnumSize("BuffIdx");
        if (field.StartsWith("Txt_Leader")) return Math.Max(EnumSize("LeaderKind"), 8);
        return 16;
    }

    public static int EnumSize(string name)
    {
        var t = GameAsm.GetType(name);
        if (t == null) return 16;
        if (t.IsEnum) return Enum.GetValues(t).Cast<object>().Select(Convert.ToInt32).DefaultIfEmpty(0).Max() + 1;
        return t.GetFields(BindingFlags.Static | BindingFlags.Public).Where(f => f.FieldType == typeof(int))
                .Select(f => (int)f.GetValue(null)).DefaultIfEmpty(0).Max() + 1;
    }

    // ---------- prefab templates ----------
    static GameObject Proto(string name)
    {
        var go = SceneKit.Obj(name, Prefabs);
        return go;
    }

    static GameObject Finish(GameObject go)
    {
        foreach (var c in go.GetComponents<Component>().ToList())
            if (c.GetType().Assembly == GameAsm) { OwnParts(go, c.GetType()); Fill(c, true); }
        return go;
    }

    // A card as the hand and the UI boxes hold it: Card, its collider, CardUI and the tooltip group as parts.
    public static GameObject CardObj(string name, Transform parent, bool prefab)
    {
        var go = SceneKit.Obj(name, parent);
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(377f, 553f);
        var card = go.AddComponent<Card>();
        if (!prefab) SceneComps.Add(card);
        card.m_Collider = box;
        Fill(card, true);
        if (!prefab) card.InitCard(false);
        return go;
    }

    static readonly HashSet<string> Ranged = new HashSet<string>
    {
        "WatchM", "GunM", "BowM", "CrossBowM", "StoneM", "Enemy_LizardBow", "Enemy_D_LizardBow", "Enemy_Spitter",
        "Enemy_DeathSpitter", "Enemy_Hunter", "Enemy_D_LizardFireMan", "Enemy_WeaselPriest", "Enemy_WeaselKing",
    };

    // A unit or enemy: the script, its body collider and Spine on the same object, the AttackRange and the other
    // parts as children; inspector stats set (plain values, the prefabs are not part of the sources).
    static GameObject UnitProto(Type t)
    {
        if (Protos.TryGetValue(t, out var have)) return have;
        var go = Proto(t.Name);
        var body = go.AddComponent<BoxCollider2D>();
        body.size = new Vector2(0.6f, 1.2f);
        body.offset = new Vector2(0f, 0.6f);
        var rb = go.AddComponent<Rigidbody2D>();
        go.AddComponent<MeshRenderer>();
        go.AddComponent<SkeletonAnimation>();
        var u = (GameUnit)go.AddComponent(t);
        // IsRight: the art faces right, so flipX faces it left (as their AttackSet turns them); the wall jumpers
        // leap the way flipX faces, and unset they would leap back from the wall and walk into it again
        u.IsRight = t.Name == "Enemy3" || t.Name == "Enemy_Noctune";
        float reach = Ranged.Contains(t.Name) ? 6f : 1.2f;
        if (SrcMentions(t, "m_AttackRange."))
        {
            var rangeGo = SceneKit.Obj("AttackRange", go.transform);
            var rbox = rangeGo.AddComponent<BoxCollider2D>();
            rbox.size = new Vector2(1.5f, 3f);
            var range = rangeGo.AddComponent<AttackRange>();
            range.m_BoxCollider = rbox;
            rbox.enabled = false; // AttackRangeSet turns the sensor on
            range.m_AttackRange = reach;
            range.m_MoveRange = reach + 2f;
            u.m_AttackRange = range;
        }
        else Skip.Add((u, "m_AttackRange"));
        if (u is EventNPC) Skip.Add((u, "m_NPCIcon")); // made on its first visit, under the unit UI
        // a unit that never reached a prefab stat keeps the code's own fallback (MoveSpeed 0 -> 1 and so on)
        for (var bt = t; bt != typeof(GameUnit); bt = bt.BaseType)
            foreach (var f in bt.GetFields(Inst))
            {
                if (f.FieldType != typeof(float)) continue;
                if ((float)f.GetValue(u) != 0f) continue;
                if (f.Name.Contains("Delay")) f.SetValue(u, 0.3f);
                else if (f.Name == "MoveSpeed" || f.Name == "m_Speed" || f.Name == "Speed") f.SetValue(u, 1f);
            }
        Finish(go);
        foreach (var r2 in go.GetComponentsInChildren<AttackRange2>(true))
        {
            r2.m_AttackRange = reach;
            r2.m_MoveRange = reach + 2f;
            if (r2.m_BoxCollider != null) { r2.m_BoxCollider.size = new Vector2(1.5f, 3f); r2.m_BoxCollider.enabled = false; }
        }
        foreach (var s1 in go.GetComponentsInChildren<ShieldRange>(true)) if (s1.m_collider != null) s1.m_collider.enabled = false;
        foreach (var s2 in go.GetComponentsInChildren<ShieldRange2>(true)) if (s2.m_collider != null) s2.m_collider.enabled = false;
        SetLayer(go, FighterLayer);
        Protos[t] = go;
        return go;
    }

    // The project's layers: units, enemies and their shots on one layer; a broken wall or wrecked building goes to
    // layer 10 (Wall.SetHP, Building.BuildingStop), which the project's collision matrix keeps apart from them.
    public const int FighterLayer = 8, WreckLayer = 10;
    static readonly HashSet<string> Shots = new HashSet<string>
    {
        "LizardArrow", "SpitterBall", "WeaselSpear", "Grenade", "WatchSpear", "BowArrow", "Balt", "Stone3",
    };

    static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform c in go.transform) SetLayer(c.gameObject, layer);
    }

    static bool SrcMentions(Type t, string text)
    {
        for (var bt = t; bt != null && bt != typeof(GameUnit) && bt.Assembly == GameAsm; bt = bt.BaseType)
        {
            var path = System.IO.Path.Combine(SceneKit.Root, "src", bt.Name + ".cs");
            if (System.IO.File.Exists(path) && System.IO.File.ReadAllText(path).Contains(text)) return true;
        }
        return false;
    }

    // Any other pooled object: the script (and what it reaches on its own object) plus filled parts.
    static GameObject ThingProto(Type t)
    {
        if (Protos.TryGetValue(t, out var have)) return have;
        var go = Proto(t.Name);
        if (!typeof(BEffect).IsAssignableFrom(t)) go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f); // a plain effect is art only: it never takes the mouse from what it shows on
        if (t == typeof(TreasureShip) || t == typeof(Vine)) go.AddComponent<Animator>();
        go.AddComponent<SpriteRenderer>();
        var comp = go.AddComponent(t);
        if (comp is BeeMgr bee) { bee.m_StunTime = 1f; bee.m_ActTime = 5f; }
        Finish(go);
        if (Shots.Contains(t.Name)) SetLayer(go, FighterLayer);
        if (comp is TreasureShip)
        {
            // the ship's clips: sail in (arrive, unload), sail out (back to the pool)
            var anim = go.GetComponent<Animator>();
            anim.AddEvent("GoCItyAni", 0f, "StartKey");
            anim.AddEvent("GoCItyAni", 4f, "MakeBoxKey");
            anim.AddEvent("GoSeaAni", 4f, "EndKey");
        }
        if (comp is DropStone)
        {
            // the impact collider reaches from the falling stone (y 0) down to the ground where it lands
            var hit = ((Component)SceneKit.Get(comp, "m_DropCol")).gameObject.AddComponent<BoxCollider2D>();
            hit.size = new Vector2(1.5f, 1.6f);
            hit.offset = new Vector2(0f, -0.8f);
        }
        Protos[t] = go;
        return go;
    }

    static GameObject CardProto()
    {
        if (Protos.TryGetValue(typeof(Card), out var have)) return have;
        var go = CardObj("Card", Prefabs, true);
        Protos[typeof(Card)] = go;
        return go;
    }

    // pool field -> the type its objects carry (from the GetComponent calls after GetNextObj)
    static readonly Dictionary<string, string> PoolTypes = new Dictionary<string, string>
    {
        ["Pool_SwordMouse"] = "SwordM", ["Pool_WatchMouse"] = "WatchM", ["Pool_ArmorMouse"] = "ArmorMouse",
        ["Pool_FlagMouse"] = "FlagM", ["Pool_GunMouse"] = "GunM", ["Pool_AxeMouse"] = "AxeM", ["Pool_MedicMouse"] = "MedicM",
        ["Pool_Militia"] = "MilitiaM", ["Pool_Pikerat"] = "PikeratM", ["Pool_Knight"] = "KnightM", ["Pool_BowM"] = "BowM",
        ["Pool_ShieldM"] = "ShieldM", ["Pool_CrossBowM"] = "CrossBowM", ["Pool_PugreeM"] = "PugreeM", ["Pool_StoneM"] = "StoneM",
        ["Pool_Duck"] = "Duck", ["Pool_Citizen"] = "Citizen",
        ["Pool_Bomb"] = "Bomb", ["Pool_Ignition"] = "Ignition", ["Pool_Electric"] = "ElectricEffect", ["Pool_DropStone"] = "DropStone",
        ["Pool_ThrowCardEffect"] = "ThrowCardEffect", ["Pool_CL_Effect"] = "ChainLightning", ["Pool_Spear"] = "WatchSpear",
        ["Pool_WeaselSpear"] = "WeaselSpear", ["Pool_LizardArrow"] = "LizardArrow", ["Pool_BowArrow"] = "BowArrow",
        ["Pool_Balt"] = "Balt", ["Pool_SpitterBall"] = "SpitterBall", ["Pool_Stone"] = "Stone3", ["Pool_NPC"] = "EventNPC",
        ["Pool_Mineral"] = "Mineral", ["Pool_Pill"] = "PillEffect", ["Pool_Butterfly"] = "Butterfly", ["Pool_Docchi"] = "Docchi",
        ["Pool_Vine"] = "Vine", ["Pool_Egg"] = "Egg", ["Pool_Coffin"] = "Coffin", ["Pool_Coffin2"] = "Coffin",
        ["Pool_Grenade"] = "Grenade", ["Pool_SpiderEgg"] = "SpiderEgg", ["Pool_ToolTip"] = "CardToolTip",
        ["Pool_TreasureShip"] = "TreasureShip",
        ["Pool_RewardBox"] = "RewardBoxUI", ["Pool_Card"] = "Card", ["Pool_Seed"] = "SeedSrc",
        ["Pool_BeeMgr"] = "BeeMgr", ["Pool_BuildEffect"] = "BuildEffect", ["Pool_HammerEffect"] = "HammerEft",
        ["Pool_AtkCardEffect"] = "AtkCardEffect", ["Pool_BallEffect"] = "BallEffect", ["Pool_BoomEffect"] = "BoomEffect",
        ["Pool_DeathEffect"] = "DeathEffect", ["Pool_GoldBonus"] = "GoldBEffect", ["Pool_GoldEffect"] = "GoldBEffect",
        ["Pool_GrenadeEffect"] = "BoomEffect", ["Pool_MiningEffect"] = "MiningEffect", ["Pool_NogadaEffect"] = "NogadaEffect",
        ["Pool_PopBonus"] = "PopBEffect", ["Pool_StunEffect"] = "StunEffect", ["Pool_BonusSlot"] = "BonusSlot",
        ["Pool_WallLine"] = "WallLine", ["Pool_Torch"] = "Torch",
        ["Pool_Enemy1"] = "Enemy1", ["Pool_Enemy2"] = "Enemy2", ["Pool_Enemy3"] = "Enemy3", ["Pool_Enemy4"] = "Enemy4",
        ["Pool_Enemy5"] = "Enemy5", ["Pool_Enemy6"] = "Enemy6", ["Pool_Enemy7"] = "Enemy7", ["Pool_Enemy8"] = "Enemy8",
        ["Pool_Enemy9"] = "Enemy9", ["Pool_Hunter"] = "Enemy_Hunter", ["Pool_BigRat"] = "Enemy_BigRat",
        ["Pool_Spitter"] = "Enemy_Spitter", ["Pool_Zombie"] = "Enemy_Zombie", ["Pool_Noctune"] = "Enemy_Noctune",
        ["Pool_DeathSpitter"] = "Enemy_DeathSpitter", ["Pool_WeaselKing"] = "Enemy_WeaselKing", ["Pool_LizardAxe"] = "Enemy_LizardAxe",
        ["Pool_LizardBow"] = "Enemy_LizardBow", ["Pool_LizardMarine"] = "Enemy_LizardMarine", ["Pool_WeaselShield"] = "Enemy_WeaselShield",
        ["Pool_WeaselPriest"] = "Enemy_WeaselPriest", ["Pool_LizardGeneral"] = "Enemy_LizardGeneral",
        ["Pool_D_WeaselWarrior"] = "Enemy_D_WeaselWarrior", ["Pool_D_WeaselWorker"] = "Enemy_D_WeaselWorker",
        ["Pool_D_WeaselSummoner"] = "Enemy_D_WeaselSummoner", ["Pool_D_Mummy1"] = "Enemy_D_WeaselMummy1",
        ["Pool_D_Mummy2"] = "Enemy_D_WeaselMummy2", ["Pool_D_WeaselThief"] = "Enemy_D_WeaselThief", ["Pool_D_Pharaoh"] = "Enemy_D_Pharaoh",
        ["Pool_D_LizardWarrior"] = "Enemy_D_LizardWarrior", ["Pool_D_LizardFireMan"] = "Enemy_D_LizardFireMan",
        ["Pool_D_LizardBow"] = "Enemy_D_LizardBow", ["Pool_D_LizardTwinA"] = "Enemy_D_LizardTwinA",
        ["Pool_D_LizardTwinB"] = "Enemy_D_LizardTwinB", ["Pool_D_Spider"] = "Enemy_D_Spider", ["Pool_D_SpiderBaby"] = "Enemy_D_SpiderBaby",
    };

    static GameObject TemplateFor(string typeName)
    {
        if (typeName == "Card") return CardProto();
        if (typeName == "Butterfly")
        {
            // the butterfly sits on the first child of the pooled object (PoolMgr.MakeButterfly)
            var root = Proto("Butterfly");
            var body = SceneKit.Obj("Body", root.transform);
            body.AddComponent<CircleCollider2D>();
            var fly = body.AddComponent<Butterfly>();
            fly.Obj = root; // the pooled object
            fly.m_Tf = root.transform;
            Finish(body);
            return root;
        }
        var t = GameAsm.GetType(typeName);
        if (t == null) return null;
        return typeof(GameUnit).IsAssignableFrom(t) ? UnitProto(t) : ThingProto(t);
    }

    /// <summary>Gives every MemoryPool field of the owner a pool child with its template (and a few ready copies).</summary>
    public static void Pools(Component owner, int size = 2)
    {
        foreach (var f in SerFields(owner.GetType()))
        {
            if (f.FieldType != typeof(MemoryPool) || (MemoryPool)f.GetValue(owner) != null) continue;
            var pool = SceneKit.Add<MemoryPool>(f.Name, owner.transform);
            pool.PoolSize = size;
            if (PoolTypes.TryGetValue(f.Name, out var tn)) pool.Template = TemplateFor(tn);
            if (pool.Template == null) pool.Template = Proto(f.Name + "_blank");
            f.SetValue(owner, pool);
        }
    }
}
