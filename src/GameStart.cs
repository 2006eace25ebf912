// The start: builds in code what the Unity scene held (the scene file is not written), then runs the console player.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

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
    /// 职业 → 预制体上的单位类; the armature is named after the job.
    /// </summary>
    static readonly (职业 job, Type type)[] jobs =
    {
        (职业.矿工, typeof(GMiner_100)), (职业.剑士, typeof(GSwordman_100)), (职业.弓手, typeof(GArcher_100)),
        (职业.矛兵, typeof(GSparta_100)), (职业.法师, typeof(GWizard_100)), (职业.巨人, typeof(GGaint_100)),
        (职业.矿, typeof(GMine)), (职业.召唤, typeof(GSummon_man)),
        (职业.普通僵尸, typeof(GZombie)), (职业.重甲僵尸, typeof(GZombie)), (职业.僵尸狗, typeof(GZombie_Dog)),
        (职业.巨人僵尸, typeof(GZombie_Gaint)), (职业.狂暴巨人僵尸, typeof(GZombie_Gaint2)), (职业.剧毒僵尸, typeof(GZombie_Poison)),
        (职业.灵风矿工, typeof(GMiner_100)), (职业.灵风剑士, typeof(GSwordman_100)), (职业.灵风弓手, typeof(GArcher_100)),
        (职业.灵风枪兵, typeof(GSparta_100)), (职业.灵风法师, typeof(GWizard_100)), (职业.灵风巨人, typeof(GGaint_100)),
        (职业.基地弓手, typeof(GTowerArcher)),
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

        Root("Main Camera").gameObject.AddComponent<Camera>().tag = "MainCamera";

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
        dict.Units = jobs.Select(j => Unit(j.job, j.type, prefabs).gameObject).ToList();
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
        Hidden<ArmsSelectUI>(topLayer).gameObject.AddComponent<ToggleGroup>();
        Hidden<HuiJi_Detail>(topLayer);
        Hidden<UITownLevelUI>(topLayer);
        Hidden<UIaddSpeedCns>(topLayer);
        var win = Hidden<UIWinView>(topLayer);
        win.starGo = Blanks("star", win.transform, 3);
        Boxes(Hidden<UIAwardBox>(topLayer), 4);

        uim.views = new List<UIBase>();
        foreach (var t in typeof(UIBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(UIBase)) && !t.IsAbstract).OrderBy(t => t.Name))
        {
            var v = (UIBase)Go(t.Name, prefabs, false).AddComponent(t);
            Screen(v, uim, gb);
            uim.views.Add(v);
        }

        EngineLoop.FillScene(leaveNull);
        foreach (var r in roots.Skip(1)) r.gameObject.SetActive(true);
        ConsolePlayer.layers = new List<Transform> { uiLayer, topLayer };
        EngineLoop.Frame();
    }

    /// <summary>
    /// The game keeps state in statics (MainData.role, UILogin.loaded, the screens' instances): a new scene starts from
    /// them as a new process would.
    /// </summary>
    static void FreshStatics()
    {
        foreach (var t in typeof(GameStart).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters && t != typeof(GameStart)))
        {
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            t.TypeInitializer?.Invoke(null, null);
        }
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
        gb.TowerL = (GUnit)Unit(职业.基地, typeof(GTower), gb.actorsRoot, "TowerL");
        gb.TowerR = (GUnit)Unit(职业.基地, typeof(GTower), gb.actorsRoot, "TowerR");
        gb.roadBlock = (GRoadblock)Unit(职业.路障, typeof(GRoadblock), gb.actorsRoot);
        gb.tArcherSeed = (GTowerArcher)Unit(职业.基地弓手, typeof(GTowerArcher), prefabs, "tArcherSeed");
        gb.arrow = arrow;
        gb.rds = new[] { "floor", "near", "far" }.Select(n => Go(n, t).AddComponent<Renderer>()).ToArray();
        gb.floor = Textures("floor", 4);
        gb.near = Textures("near", 4);
        gb.far = Textures("far", 4);
        return gb;
    }

    static GActor Unit(职业 job, Type type, Transform parent, string name = null)
    {
        var a = (GActor)Go(name ?? job.ToString(), parent).AddComponent(type);
        a.anim = Go("armature", a.transform).AddComponent<UnityArmatureComponent>();
        a.anim.armatureName = job.ToString();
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
        Go("armature", m.transform).AddComponent<UnityArmatureComponent>().armatureName = job.ToString();
        return m;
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
                x.viewDebug = Blank("viewDebug", t, false);
                x.viewDebug.AddComponent<UILogin_ViewDebug>();
                Blank("topRight", t).AddComponent<UILoginTopRight>();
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
                x.animShow = Blank("btnItemList", t).AddComponent<DG.Tweening.DOTweenAnimation>();
                Blank("btnShowItems", t).AddComponent<Button>();
                x.userInterface = Blank("userInterface", t).AddComponent<UIBattle_UserInterface>();
                x.userInterface.btnShootArrow = Blank("btnShootArrow", x.userInterface.transform);
                x.userInterface.btnShootArrow.AddComponent<UIBattle_TouchShootArrow>();
                x.viewReciveItem = Blank("viewReciveItem", t, false).AddComponent<UIBattle_ViewReciveItem>();
                x.viewReciveItem.owner = x;
                x.FBox = Blank("FBox", t, false);
                x.FBox.AddComponent<FBox>().viewReciveItem = x.viewReciveItem;
                Hide(x, "startDesc");
                break;
            case UIStory x:
                x.gb = gb;
                x.mapRoot = Map("mapRoot", t);
                x.mapRoot1 = Map("mapRoot1", t);
                x.mapRoot2 = Map("mapRoot2", t);
                x.storyView = StoryView(t);
                x.loadView = Blank("loadView", t, false).AddComponent<UIStory_LoadView>();
                x.loadView.titles = Blanks("title", x.loadView.transform, 3).Select(g => g.AddComponent<Text>()).ToArray();
                x.loadView.times = Blanks("time", x.loadView.transform, 3).Select(g => g.AddComponent<Text>()).ToArray();
                for (int i = 0; i < 3; i++)
                {
                    var card = Blank("saveCard" + i, x.loadView.transform).AddComponent<UIStory_SaveCard>();
                    card.slotIdx = i;
                    card.bgs = Sprites("saveBG", 3);
                }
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
                break;
            case BarracksUI x:
                x.unlockTxs = Blanks("unlock", t, 6).Select(g => g.AddComponent<TextEx>()).ToArray();
                x.buttons = Blanks("unit", t, 6);
                Blank("topRight", t).AddComponent<BarrTopRight>();
                break;
            case UIShop x:
                x.cells = Blanks("cell", t, 9).Select(g => { g.AddComponent<Toggle>(); return g.AddComponent<UIShop_Cell>(); }).ToArray();
                break;
            case UIUpgrade x:
                x.skls = Blanks("skl", t, 15).Select(g => g.AddComponent<Toggle>()).ToList();
                x.units = Blanks("unit", t, 9).ToList();
                break;
            case UISignBoard x:
                x.cellRoot = Blank("cellRoot", t).transform;
                foreach (var cell in Blanks("day", x.cellRoot, 15))
                {
                    Blank("day", cell.transform).AddComponent<Text>();
                    Blank("icon", cell.transform).AddComponent<Image>();
                    Blank("num", cell.transform).AddComponent<Text>();
                }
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
