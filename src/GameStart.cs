// The start: builds in code what the Unity scene held (the scene file is not written), then runs the console player.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

public static class GameStart
{
    /// <summary>
    /// 场景里留空的字段: the code sets them at run time, or tests them for null to pick a branch.
    /// </summary>
    static readonly string[] leaveNull =
    {
        "GBattle.ui", "GBattle.userControlUnit", "UIManager.uIStory", "GUnit.userInterface", "GUnit.effOnPosion",
        "GEnchantment_Arrow.target", "UIBattle_BtnAddHuman.owner", "GGaint_100.skillImg", "GSparta.imgThrow",
        "GSwordman.imgJump", "GWizard.imgAtk", "GWizard.imgSummon", "UIMatchMap.CWiner", "UILogin.ttt", "GActor.anim",
    };

    /// <summary>
    /// 职业 → 预制体上的单位类, and the art of its armature: the name its skins' displays start with (SD_Unit.skinName
    /// without the Windsoul "2").
    /// </summary>
    static readonly (职业 job, Type type, string art)[] jobs =
    {
        (职业.矿工, typeof(GMiner_100), "Miner"), (职业.剑士, typeof(GSwordman_100), "Swordwrath"), (职业.弓手, typeof(GArcher_100), "Archidon"),
        (职业.矛兵, typeof(GSparta_100), "Spearton"), (职业.法师, typeof(GWizard_100), "Magikill"), (职业.巨人, typeof(GGaint_100), "Giant"),
        (职业.矿, typeof(GMine), "Mine"), (职业.召唤, typeof(GSummon_man), "Summon"),
        (职业.普通僵尸, typeof(GZombie), "Zombie"), (职业.重甲僵尸, typeof(GZombie), "ZombieArmor"), (职业.僵尸狗, typeof(GZombie_Dog), "ZombieDog"),
        (职业.巨人僵尸, typeof(GZombie_Gaint), "ZombieGiant"), (职业.狂暴巨人僵尸, typeof(GZombie_Gaint2), "ZombieKai"), (职业.剧毒僵尸, typeof(GZombie_Poison), "ZombiePoison"),
        (职业.灵风矿工, typeof(GMiner_100), "Miner"), (职业.灵风剑士, typeof(GSwordman_100), "Swordwrath"), (职业.灵风弓手, typeof(GArcher_100), "Archidon"),
        (职业.灵风枪兵, typeof(GSparta_100), "Spearton"), (职业.灵风法师, typeof(GWizard_100), "Magikill"), (职业.灵风巨人, typeof(GGaint_100), "Giant"),
        (职业.基地弓手, typeof(GTowerArcher), "Archidon"), (职业.牧师, typeof(GPastor), "Pastor"),
    };

    static Transform prefabs;
    static GArrow arrow, spear, spit;
    static GuangQiu guangqiu;

    static void Main(string[] args)
    {
        Build();
        ConsolePlayer.Run(Console.In);
    }

    public static void Build()
    {
        EngineLoop.Reset();
        FreshStatics();
        var roots = new List<GameObject>();
        Transform Root(string name)
        {
            var g = new GameObject(name);
            g.SetActive(false);
            roots.Add(g);
            return g.transform;
        }
        // 预制体: under a holder that never wakes, as prefab assets never run.
        prefabs = Root("Prefabs");
        arrow = Prefab<GArrow>("arrow");
        arrow.isArrow = true;
        spear = Prefab<GArrow>("spear");
        spit = Prefab<GArrow>("spit");
        spit.hasPoison = true;
        guangqiu = Prefab<GuangQiu>("guangqiu");

        var cam = Root("Main Camera").gameObject;
        cam.AddComponent<Camera>().tag = "MainCamera";
        cam.AddComponent<MapPinch>();

        var canvas = Root("Canvas");
        var uiLayer = Go("UILayer", canvas).transform;
        var topLayer = Go("TOPLayer", canvas).transform;
        var uim = Root("UIManager").gameObject.AddComponent<UIManager>();
        uim.UILayer = uiLayer;
        uim.TOPLayer = topLayer;
        uim.black = Go("black", canvas, false).AddComponent<Image>();
        uim.GuideView = Go("GuideView", topLayer, false);
        uim.GuideView.AddComponent<GuideView>();

        // 场景里的单例
        var singles = Root("Singletons");
        Go("GBattle_Setup", singles).AddComponent<GBattle_Setup>();
        Go("SDKReciver", singles).AddComponent<SDKReciver>();
        var dict = Go("GActorDict", singles).AddComponent<GActorDict>();
        dict.Ids = jobs.Select(j => (int)j.job).ToList();
        dict.Units = jobs.Select(j => Unit(j.art, j.job, j.type, prefabs).gameObject).ToList();
        var art = Go("GSpritesData", singles).AddComponent<GSpritesData>();
        art.units = Enumerable.Range(1, 6).Select(i => Model((职业)i)).ToArray();
        art.itemIcons = Sprites("item", 20);
        art.cjIcons = Sprites("cj", Enum.GetValues(typeof(GAchievement.成就)).Cast<int>().Max() + 1);
        art.matchRoles = Sprites("role", 20);
        art.matchOurHeads = Sprites("head", 6);
        art.paopaoHead = Sprites("paopao", 20);
        art.TownBuilds = Sprites("town", 5);
        art.effs = Enumerable.Range(0, 12).Select(i => Go("eff" + i, prefabs)).ToArray();

        var gb = Battle(Root("World"));

        // Resources.FindObjectsOfTypeAll 找的界面: hidden on the top layer until shown.
        var arms = Hidden<ArmsSelectUI>(topLayer);
        arms.gameObject.AddComponent<ToggleGroup>();
        Asset(arms, "m_cell", "star");
        arms.m_cell.AddComponent<ArmIconToggle>();
        var badge = Hidden<HuiJi_Detail>(topLayer);
        badge.BtnAward = Blank("BtnAward", badge.transform);
        badge.AwardGo = Blank("AwardGo", badge.BtnAward.transform);
        Hidden<UITownLevelUI>(topLayer);
        Hidden<UIaddSpeedCns>(topLayer);
        var win = Hidden<UIWinView>(topLayer);
        win.starGo = Blanks("star", win.transform, 3);
        Asset(win, "cell");
        Boxes(Hidden<UIAwardBox>(topLayer), 4);

        uim.views = new List<UIBase>();
        foreach (var t in typeof(UIBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(UIBase)) && !t.IsAbstract).OrderBy(t => t.Name))
        {
            var v = (UIBase)Go(t.Name, prefabs, false).AddComponent(t);
            Screen(v, uim, gb);
            uim.views.Add(v);
        }

        EngineLoop.FillScene(leaveNull);
        // The prefabs' click sound, on every button and toggle of the scene, with a blank clip.
        foreach (Selectable b in Resources.FindObjectsOfTypeAll(typeof(Selectable)))
            b.gameObject.AddComponent<UIButtonOnClickSound>().audioClip = Resources.Load<AudioClip>("Sound/click");
        foreach (var r in roots.Skip(1)) r.gameObject.SetActive(true);
        ConsolePlayer.layers = new List<Transform> { uiLayer, topLayer };
        // The first frame's UIManager.Start opens the start screen, whose own Start lays it out in the second.
        EngineLoop.Frame();
        EngineLoop.Frame();
    }

    static Dictionary<FieldInfo, object> firstStatics;

    /// <summary>
    /// The game keeps state in statics (MainData.role, UILogin.loaded, GBattle.aiMode...): each new scene starts from
    /// the values they had at the first one, as a new process would.
    /// </summary>
    static void FreshStatics()
    {
        object Copy(object v) => v is Array a ? a.Clone() : v;
        if (firstStatics == null)
        {
            var types = typeof(GameStart).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters && t != typeof(GameStart)).ToList();
            types.ForEach(t => System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle));
            firstStatics = types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => Copy(f.GetValue(null)));
        }
        foreach (var kv in firstStatics) kv.Key.SetValue(null, Copy(kv.Value));
    }

    /// <summary>
    /// The battle template that the mode screens copy under its parent.
    /// </summary>
    static GBattle Battle(Transform world)
    {
        var gb = Go("GBattle", world, false).AddComponent<GBattle>();
        var t = gb.transform;
        gb.actorsRoot = Go("actors", t).transform;
        gb.titleRoot = Go("titles", t).transform;
        gb.TowerL = (GUnit)Unit("Statue", 职业.基地, typeof(GTower), gb.actorsRoot, "TowerL");
        gb.TowerR = (GUnit)Unit("Statue", 职业.基地, typeof(GTower), gb.actorsRoot, "TowerR");
        gb.roadBlock = (GRoadblock)Unit("Roadblock", 职业.路障, typeof(GRoadblock), gb.actorsRoot);
        gb.tArcherSeed = (GTowerArcher)Unit("Archidon", 职业.基地弓手, typeof(GTowerArcher), prefabs, "tArcherSeed");
        gb.arrow = arrow;
        gb.rds = new[] { "floor", "near", "far" }.Select(n => Go(n, t).AddComponent<Renderer>()).ToArray();
        gb.floor = Textures("floor", 4);
        gb.near = Textures("near", 4);
        gb.far = Textures("far", 4);
        return gb;
    }

    static GActor Unit(string art, 职业 job, Type type, Transform parent, string name = null)
    {
        var a = (GActor)Go(name ?? job.ToString(), parent).AddComponent(type);
        a.anim = Go("armature", a.transform).AddComponent<UnityArmatureComponent>();
        a.anim.armatureName = art;
        switch (a)
        {
            case GArcher x: x.arrow = arrow; break;
            case GSparta x: x.spear = spear; break;
            case GTowerArcher x: x.arrow = arrow; break;
            case GZombie_Poison x: x.arrow = spit; break;
            case GTower x: x.walls = new[] { Go("wall", x.transform).AddComponent<SyncZ>() }; break;
        }
        if (a is GWizard_100 w) w.guangqiu = guangqiu;
        return a;
    }

    static GameObject Model(职业 job)
    {
        var m = Go("model_" + job, prefabs);
        SkinUpdate(m, (int)job);
        return m;
    }

    static void SkinUpdate(GameObject m, int slot)
    {
        var s = m.AddComponent<ModelSkinUpdate>();
        s.Index = slot;
        (s.model1, s.model2) = Models(m, slot);
        var o = outfits[slot - 1];
        (s.位置1, s.部位1) = o[0];
        if (o.Length > 1) (s.位置2, s.部位2) = o[1];
        if (o.Length > 2) (s.位置3, s.部位3) = o[2];
    }

    static readonly string[] skins = { "Miner", "Swordwrath", "Archidon", "Spearton", "Magikill", "Giant" };

    /// <summary>
    /// A slot's unit preview: its armature, and the Windsoul one that a skin name starting with "2" shows.
    /// </summary>
    static (GameObject, GameObject) Models(GameObject m, int slot)
    {
        var ms = new[] { "model1", "model2" }.Select(n => Go(n, m.transform)).ToArray();
        foreach (var g in ms) g.AddComponent<UnityArmatureComponent>().armatureName = skins[slot - 1];
        ms[1].SetActive(false);
        return (ms[0], ms[1]);
    }

    /// <summary>
    /// The previews of the barracks and the upgrade screen (by slot 1-6): the skills whose levels dress each, on which slot.
    /// </summary>
    static readonly (技能, string)[][] outfits =
    {
        new[] { (技能.矿工_包, "布袋") }, new[] { (技能.剑士_剑, "武器"), (技能.剑士_头盔, "头盔") },
        new[] { (技能.弓手_弓, "武器"), (技能.弓手_弓, "箭袋") }, new[] { (技能.矛兵_头盔, "头盔"), (技能.矛兵_盾, "盾"), (技能.矛兵_矛, "武器") },
        new[] { (技能.法师_召唤, "头盔"), (技能.法师_杖, "武器") }, new[] { (技能.巨人_武器, "武器") },
    };

    static void Avatar(GameObject u, int slot)
    {
        var a = u.AddComponent<UIUpgrade_Avatar>();
        a.index = slot;
        (a.model1, a.model2) = Models(u, slot);
        var o = outfits[slot - 1];
        (a.位置1, a.部位1) = o[0];
        if (o.Length > 1) (a.位置2, a.部位2) = o[1];
        if (o.Length > 2) (a.位置3, a.部位3) = o[2];
    }

    /// <summary>
    /// What a screen's own code needs beyond blanks: the components it fetches on itself, the lists it indexes, the
    /// shared objects it points at.
    /// </summary>
    static void Screen(UIBase v, UIManager uim, GBattle gb)
    {
        var t = v.transform;
        switch (v)
        {
            case UILogin x:
                x.uiManager = uim;
                x.gb = gb;
                x.gameObject.AddComponent<UILogin_Anim>().cards = Blanks("card", t, 3);
                x.btlist = Blanks("tab", t, 7).ToList();
                Blank("redPoint", x.btlist[4].transform).AddComponent<UIRedPoint>();
                x.viewDebug = Blank("viewDebug", t, false);
                x.viewDebug.AddComponent<UILogin_ViewDebug>();
                Blank("topRight", t).AddComponent<UILoginTopRight>();
                Blank("matchWeekTime", t).AddComponent<TimeMatchWeek>();
                x.flyBox = Blank("flyBox", t, false).AddComponent<UnityArmatureComponent>();
                x.flyBox.animationName = "fly";
                x.flyBox._playTimes = 1;
                Hide(x, "failView", "winView");
                break;
            case UIBattle x:
                x.btnSeed = Blank("btnSeed", t).AddComponent<Button>();
                Blank("num", x.btnSeed.transform).AddComponent<Text>();
                Blank("price", x.btnSeed.transform).AddComponent<Text>();
                x.btnCreateUnit = Blank("btnCreateUnit", t).AddComponent<UIBattle_BtnAddHuman>();
                x.btnCreateUnit.gameObject.AddComponent<BuildButtonClicks>();
                x.animShow = Blank("btnItemList", t).AddComponent<DG.Tweening.DOTweenAnimation>();
                Blank("btnShowItems", t).AddComponent<Button>();
                x.userInterface = Blank("userInterface", t).AddComponent<UIBattle_UserInterface>();
                x.userInterface.btnShootArrow = Blank("btnShootArrow", x.userInterface.transform);
                x.userInterface.btnShootArrow.AddComponent<UIBattle_TouchShootArrow>();
                x.viewReciveItem = Blank("viewReciveItem", t, false).AddComponent<UIBattle_ViewReciveItem>();
                x.viewReciveItem.owner = x;
                x.FBox = Blank("FBox", t, false);
                var box = x.FBox.AddComponent<FBox>();
                box.viewReciveItem = x.viewReciveItem;
                // The chest flies in once as it shows; the guide waits for the flight's end.
                box.anim = Blank("anim", x.FBox.transform).AddComponent<UnityArmatureComponent>();
                box.anim.animationName = "fly";
                box.anim._playTimes = 1;
                Hide(x, "startDesc");
                // The guide scenes point at the order buttons, and find their view under the battle screen.
                // The order buttons set our stance: GBattle.AIMode 进攻, 待命, 防守.
                foreach (var (n, mode) in new[] { ("BtnAttack", (int)GBattle.AIMode.进攻), ("BtnIdle", (int)GBattle.AIMode.待命), ("BtnDef", (int)GBattle.AIMode.防守) })
                    Blank(n, t).AddComponent<Button>().gameObject.AddComponent<StanceButton>().mode = mode;
                var guide = Blank("viewGuide", t).AddComponent<UIBattle_ViewGuide>();
                Hide(guide, "arrow", "table", "guideMoveScreen");
                guide.txtDialog = Blank("txtDialog", guide.table.transform).AddComponent<Text>();
                break;
            case UIStory x:
                x.gb = gb;
                Asset(x, "cell");
                x.mapRoot = Map("mapRoot", t);
                x.mapRoot1 = Map("mapRoot1", t);
                x.mapRoot2 = Map("mapRoot2", t);
                x.storyView = StoryView(t);
                x.loadView = Blank("loadView", t, false).AddComponent<UIStory_LoadView>();
                x.loadView.titles = Blanks("title", x.loadView.transform, 3).Select(g => g.AddComponent<Text>()).ToArray();
                x.loadView.times = Blanks("time", x.loadView.transform, 3).Select(g => g.AddComponent<Text>()).ToArray();
                Hide(x, "diffView");
                var anim = x.gameObject.AddComponent<UIStory_Anim>();
                anim.diffView = x.diffView;
                anim.cards = Blanks("saveCard", x.loadView.transform, 3);
                for (int i = 0; i < 3; i++)
                {
                    var card = anim.cards[i].AddComponent<UIStory_SaveCard>();
                    card.slotIdx = i;
                    card.bgs = Sprites("saveBG", 3);
                    card.btnNewGame = Blank("btnNewGame", card.transform);
                    card.btnNewGame.AddComponent<Button>();
                    card.loadGameView = Blank("loadGameView", card.transform);
                    Blank("btnDelete", card.loadGameView.transform).AddComponent<Button>();
                    Blank("btnContinue", card.loadGameView.transform).AddComponent<Button>();
                }
                Blank("btnSaves", t).AddComponent<Button>();
                x.gameObject.AddComponent<StorySaveClicks>();
                break;
            case UIEndless x:
                x.gb = gb;
                x.storyView = StoryView(t);
                Hide(x, "failView", "winView", "nextDayView");
                break;
            case ShiZhongJian x:
                x.gb = gb;
                Hide(x, "layer", "layer1", "layer2", "winView");
                break;
            case UIWordMap x:
                Hide(x, "shalouImg");
                break;
            case UIMatch x:
                x.gb = gb;
                x.selectRoleView = Blank("selectRoleView", t, false);
                x.selectRoleView.AddComponent<UIMatch_SelectRoleView>();
                x.vsView = Blank("vsView", t, false).AddComponent<UIMatch_VsView>();
                x.vsView.uimatch = x.gameObject;
                x.uimap = Blank("uimap", t).AddComponent<UIMatchMap>();
                Blank("mapView", t).AddComponent<UIMatch_MapView>().map = x.uimap;
                break;
            case BarracksUI x:
                x.unlockTxs = Blanks("unlock", t, 6).Select(g => g.AddComponent<TextEx>()).ToArray();
                x.buttons = Blanks("unit", t, 6);
                for (int i = 0; i < 6; i++) SkinUpdate(x.buttons[i], i + 1);
                Blank("topRight", t).AddComponent<BarrTopRight>();
                break;
            case UIShop x:
                var shopGroup = x.gameObject.AddComponent<ToggleGroup>();
                x.cells = Blanks("cell", t, 12).Select(g => { g.AddComponent<Toggle>().group = shopGroup; return g.AddComponent<UIShop_Cell>(); }).ToArray();
                break;
            case UIUpgrade x:
                x.skls = Blanks("skl", t, 15).Select(g => g.AddComponent<Toggle>()).ToList();
                x.units = Blanks("unit", t, 9).ToList();
                for (int i = 1; i <= 6; i++) Avatar(x.units[i], i);
                break;
            case UISignBoard x:
                x.cellRoot = Blank("cellRoot", t).transform;
                foreach (var cell in Blanks("day", x.cellRoot, 15))
                {
                    Blank("day", cell.transform).AddComponent<Text>();
                    Blank("icon", cell.transform).AddComponent<Image>();
                    Blank("num", cell.transform).AddComponent<Text>();
                }
                Hide(x, "table2");
                break;
            case UILuckyWheel x:
                Hide(x, "onPlaying");
                break;
            case UIOfflineReward x:
                x.view = Blank("view", t);
                x.rmbNum = Blank("rmbNum", x.view.transform).AddComponent<Text>();
                break;
            case UIGuoKu x:
                Asset(x, "cell_Daoju");
                var itemBtn = Blank("btnImg", x.cell_Daoju.transform);
                itemBtn.AddComponent<Button>();
                x.cell_Daoju.AddComponent<DaoJu_Item>().btnImg = itemBtn.AddComponent<Image>();
                x.cell_Daoju.AddComponent<RowClicks>();
                break;
            case UITown x:
                Asset(x, "cell_Town", "cell_zhanliping");
                // Each tab's list inside its scroll; a row's timer bar and speed-up button inside its timeGo.
                x.scroll_Town = Blank("scroll_Town", t);
                x.mroot_Town = Blank("mroot_Town", x.scroll_Town.transform).transform;
                x.scroll_zhanliping = Blank("scroll_zhanliping", t);
                x.mroot_zhanliping = Blank("mroot_zhanliping", x.scroll_zhanliping.transform).transform;
                var row = x.cell_Town.AddComponent<UITownCell>();
                row.timeGo = Blank("timeGo", row.transform);
                row.AddspeedBt = Blank("AddspeedBt", row.timeGo.transform);
                row.AddspeedBt.AddComponent<Button>();
                row.btnLevel = Blank("btnLevel", row.transform);
                row.btnLevel.AddComponent<Button>();
                row.imgSlider = Blank("imgSlider", row.timeGo.transform).AddComponent<Image>();
                row.timeTx = Blank("timeTx", row.timeGo.transform).AddComponent<Text>();
                x.cell_Town.AddComponent<RowClicks>();
                x.cell_zhanliping.AddComponent<ZhanliPin_Item>();
                x.cell_zhanliping.AddComponent<Button>();
                x.cell_zhanliping.AddComponent<RowClicks>();
                break;
            case UIMatchLevelBox x:
                Asset(x, "item");
                break;
            case UIWeekReward x:
                Asset(x, "item");
                break;
            case UIBigADReward x:
                x.targetTrans = Blanks("slot", t, 6).Select(g => g.transform).ToList();
                break;
        }
    }

    /// <summary>
    /// Parts of a screen that its code shows on an event, hidden until then as in the prefab.
    /// </summary>
    static void Hide(Component v, params string[] fields)
    {
        foreach (var f in fields.Select(n => v.GetType().GetField(n)))
        {
            var g = Blank(f.Name, v.transform, false);
            f.SetValue(v, f.FieldType == typeof(GameObject) ? g : (object)g.AddComponent(f.FieldType));
        }
    }

    /// <summary>
    /// Prefab assets that a screen copies: blanks kept with the prefabs, out of the screen.
    /// </summary>
    static void Asset(Component v, params string[] fields)
    {
        foreach (var n in fields) v.GetType().GetField(n).SetValue(v, Blank(n, prefabs));
    }

    static Transform Map(string name, Transform parent)
    {
        var root = Blank(name, parent).transform;
        Blanks("point", root, 20);
        return root;
    }

    static UIStory_StoryView StoryView(Transform parent)
    {
        var v = Blank("storyView", parent, false).AddComponent<UIStory_StoryView>();
        v.pics = Sprites("story", 3);
        v.img = Blank("img", v.transform).AddComponent<Image>();
        v.img.sprite = v.pics[0];
        return v;
    }

    static void Boxes(UIAwardBox x, int n)
    {
        var boxes = Blanks("box", x.transform, n);
        GameObject[] Part(string name) => boxes.Select(b => Blank(name, b.transform)).ToArray();
        x.bts = boxes.Select(b => b.AddComponent<Button>()).ToArray();
        x.rmbImgGo = Part("rmb");
        x.boxOpen = Part("open");
        x.boxclose = Part("close");
        x.freeTx = Part("free").Select(g => g.AddComponent<TextEx>()).ToArray();
        x.rmbTx = Part("price").Select(g => g.AddComponent<TextEx>()).ToArray();
        x.getawardRmbTx = Part("gain").Select(g => g.AddComponent<TextEx>()).ToArray();
        x.icons = Part("icon").Select(g => g.AddComponent<Image>()).ToArray();
    }

    static T Hidden<T>(Transform layer) where T : Component => Go(typeof(T).Name, layer, false).AddComponent<T>();

    static T Prefab<T>(string name) where T : Component => Go(name, prefabs).AddComponent<T>();

    static GameObject Go(string name, Transform parent, bool active = true)
    {
        var g = new GameObject(name);
        g.SetActive(active);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// Scene content that isn't written: a placeholder answers for whatever its code asks of it.
    /// </summary>
    static GameObject Blank(string name, Transform parent, bool active = true)
    {
        var g = Go(name, parent, active);
        g.isPlaceholder = true;
        return g;
    }

    static GameObject[] Blanks(string name, Transform parent, int n) => Enumerable.Range(0, n).Select(i => Blank(name + i, parent)).ToArray();

    static Sprite[] Sprites(string name, int n) => Enumerable.Range(0, n).Select(i => Resources.Load<Sprite>(name + i)).ToArray();

    static Texture[] Textures(string name, int n) => Enumerable.Range(0, n).Select(i => Resources.Load<Texture>(name + i)).ToArray();
}

/// <summary>
/// The barracks cell prefab's toggle listener, which Unity keeps with each copy: set again on each copy as it wakes.
/// </summary>
public class ArmIconToggle : MonoBehaviour
{
    void Awake() => GetComponent<Toggle>().onValueChanged.AddListener(GetComponent<UIArmIcon>().ChangeValue);
}

/// <summary>
/// The build button prefab's listeners (build, cancel), kept with each copy as Unity does: set again on each copy as it wakes.
/// </summary>
public class BuildButtonClicks : MonoBehaviour
{
    void Awake()
    {
        var b = GetComponent<UIBattle_BtnAddHuman>();
        b.btn.onClick.AddListener(b.UnitBuilding);
        b.btnCancel.onClick.AddListener(b.CancelBuild);
    }
}

/// <summary>
/// A list row's buttons, each wired to its own row's handler (a town building's upgrade and speed-up, a treasury item's
/// detail, a badge's detail), kept with each copy as Unity does: set again on each copy as it wakes.
/// </summary>
public class RowClicks : MonoBehaviour
{
    void Awake()
    {
        foreach (var c in GetComponents<UITownCell>())
        {
            c.btnLevel.GetComponent<Button>().onClick.AddListener(c.ToLevelUp);
            c.AddspeedBt.GetComponent<Button>().onClick.AddListener(c.ShowAddSpeedUI);
        }
        foreach (var d in GetComponents<DaoJu_Item>()) d.btnImg.GetComponent<Button>().onClick.AddListener(d.ShowDetail);
        foreach (var z in GetComponents<ZhanliPin_Item>()) GetComponent<Button>().onClick.AddListener(z.ShowHuijiView);
    }
}

/// <summary>
/// The story screen prefab's listeners, kept with each copy as Unity does: its saves button drops in the three save
/// cards, a card's buttons pick its slot for a new story (popping the difficulty choice) or delete its save. Set again
/// on each copy as it wakes.
/// </summary>
public class StorySaveClicks : MonoBehaviour
{
    void Awake()
    {
        var load = GetComponent<UIStory>().loadView;
        var anim = GetComponent<UIStory_Anim>();
        var cards = load.GetComponentsInChildren<UIStory_SaveCard>(true);
        transform.Find("btnSaves").GetComponent<Button>().onClick.AddListener(() =>
        {
            load.gameObject.SetActive(true);
            load.UpdateView();
            foreach (var c in cards) c.UpdateView();
            anim.Anim_CardDrop();
        });
        foreach (var c in cards)
        {
            var pick = c.btnNewGame.GetComponent<Button>().onClick;
            pick.AddListener(c.NewGame);
            pick.AddListener(anim.Anim_PopDiffView);
            c.loadGameView.transform.Find("btnDelete").GetComponent<Button>().onClick.AddListener(c.DeleteSaveData);
            c.loadGameView.transform.Find("btnContinue").GetComponent<Button>().onClick.AddListener(c.StartGame);
        }
    }
}

/// <summary>
/// An order button's listener (GBattle.ChangeAIMode with its stance), kept with each copy as Unity does: set again on each copy as it wakes.
/// </summary>
public class StanceButton : MonoBehaviour
{
    public int mode;

    void Awake() => GetComponent<Button>().onClick.AddListener(() => GBattle.instance.ChangeAIMode(mode));
}
