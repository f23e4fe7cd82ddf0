// The host's part: what the game's three scene files would hold in Unity. Each builder creates only
// the objects that a script finds, binds or a player taps, and sets the fields the inspector would.
using System.Collections.Generic;
using UnityEngine;
using HDDefine;
using HDPopup;

/// <summary>
/// Register maps each scene name to its builder. Each builder creates its objects from scratch and
/// fills the fields the scripts read.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Host.Setup overwrites this before the Logo scene is built, and LogoScene passes it to the
    /// NetworkManager.
    /// </summary>
    public static string ServerUrl = "http://127.0.0.1:8400/";

    public static void Register()
    {
        EngineHost.RegisterScene("Logo", LogoScene);
        EngineHost.RegisterScene("Title", TitleScene);
        EngineHost.RegisterScene("Main", MainScene);
    }

    /// <summary>
    /// A null parent makes a scene root. SetParent with false keeps the local position and scale as
    /// given rather than the world ones.
    /// </summary>
    static GameObject Obj(string name, GameObject parent)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        return go;
    }

    static T Add<T>(string name, GameObject parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    // A root is built inactive and activated last, so Awake sees the fields that are set here.
    static GameObject Root(string name)
    {
        var go = new GameObject(name);
        // Every builder must call SetActive(true) on its root at the end, or the root and
        // everything under it stay inactive.
        go.SetActive(false);
        return go;
    }

    static HDButton Button(string name, GameObject parent, MonoBehaviour target, string method)
    {
        var button = Add<HDButton>(name, parent);
        // Replaces any existing click handlers with one handler that calls method by name on
        // target.
        button.onClick = new List<EventDelegate> { new EventDelegate(target, method) };
        return button;
    }

    static UILabel Label(string name, GameObject parent, string text = "")
    {
        var label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    static void LogoScene()
    {
        // The NetworkManager is its own root, outside the Logo root. DontDestroyOnLoad keeps it
        // alive when Title and Main load.
        var network = new GameObject("NetworkManager");
        Object.DontDestroyOnLoad(network);
        network.AddComponent<LanviRex.NetworkManager>().DefaultURL = ServerUrl;

        var root = Root("Logo");
        var logo = root.AddComponent<LogoScript>();
        var sprite = Add<UISprite>("LogoSprite", root);
        sprite.spriteName = "logo";
        // Both tweens get their endpoints here but stay disabled, so they don't start when the
        // root activates. They play only once something enables them.
        logo.LogoAlpha = sprite.gameObject.AddComponent<TweenAlpha>();
        logo.LogoAlpha.from = 0;
        logo.LogoAlpha.to = 1;
        logo.LogoAlpha.enabled = false;
        logo.LogoScale = sprite.gameObject.AddComponent<TweenScale>();
        logo.LogoScale.from = new Vector3(0.8f, 0.8f, 1);
        logo.LogoScale.to = Vector3.one;
        logo.LogoScale.enabled = false;
        // Activation comes last, so LogoScript starts with LogoAlpha and LogoScale already
        // assigned.
        root.SetActive(true);
    }

    static PopupManager PopupObjects(GameObject root)
    {
        // The PopupManager sits on a separate root. PopupParent, PopupBackground and TouchBlocking
        // go under the scene root passed in.
        var manager = Root("PopupManager");
        var popups = manager.AddComponent<PopupManager>();
        // The list exists before activation, so the manager never sees a null list. TitleScene
        // leaves it empty and MainScene fills it after this returns.
        popups.loadPrefabs = new List<PopupManager.PopupPrefabInfo>();
        Obj("PopupParent", root);
        Add<UISprite>("PopupBackground", root).spriteName = "popup_bg";
        Obj("TouchBlocking", root);
        // The manager activates here, before the caller's scene root, so it runs while the scene's
        // own objects are still inactive.
        manager.SetActive(true);
        return popups;
    }

    static void TitleScene()
    {
        var root = Root("Title");
        PopupObjects(root);
        var title = root.AddComponent<TitleScript>();
        title.imageName = "title";
        // soundManagerPrefab holds the SoundManager component of the prefab itself, not of a scene
        // instance.
        title.soundManagerPrefab = Resources.Load<HDSound.SoundManager>("Prefab/Sound/SoundManager");
        title.ScreenRect = Add<UIWidget>("Screen", root);
        title.slider = Add<UISlider>("LoadingBar", root);
        // A tap on "Title/TouchButton" calls TouchNextScene on the TitleScript.
        title.Button = Button("TouchButton", root, title, "TouchNextScene");
        // Both touch sprites are children of the button, and LogoScript-style field binding lets
        // TitleScript pick between them.
        title.TouchSprite = Add<UISprite>("TouchKR", title.Button.gameObject);
        title.TouchSprite.spriteName = "touch_kr";
        title.TouchSpriteUS = Add<UISprite>("TouchUS", title.Button.gameObject);
        title.TouchSpriteUS.spriteName = "touch_us";
        // The scene holds a configured SoundManager (mixers), so its music player finds that one.
        Object.Instantiate(Resources.Load("Prefab/Sound/SoundManager"));
        var music = Add<HDSound.SoundPlayer>("TitleMusic", root);
        // The music source is the AudioSource component of a prefab loaded from Resources.
        music.source = Resources.Load<AudioSource>("Prefab/Sound/TitleBGM");
        music.BGM = true;
        root.SetActive(true);
    }

    /// <summary>
    /// Index i is cast to CategoryTapButtonType, so this order must stay Hero, Training, Item,
    /// Shop, Deco. The strings are resource names and are used as they stand.
    /// </summary>
    static readonly string[] TapPrefabs = { "HeroButton", "TraningButton", "ItemButton", "ShopButton", "DecoButton" };

    static void MainScene()
    {
        var root = Root("Main");
        var panel = root.AddComponent<UIPanel>();

        // The tab pages come first, so every GameTap fills its grid before the tabs hide the pages.
        var tabs = Obj("Tabs", root);
        var pages = new UIScrollView[TapPrefabs.Length];
        for (int i = 0; i < TapPrefabs.Length; i++)
        {
            // The page name comes from the enum: i = 1 gives "TrainingPage" under "Main/Tabs".
            pages[i] = Add<UIScrollView>(((CategoryTapButtonType)i) + "Page", tabs);
            pages[i].gameObject.AddComponent<UIGrid>();
            var tap = pages[i].gameObject.AddComponent<GameTap>();
            // For example, the Hero page loads "Prefab/Tap/HeroButton".
            tap.PrefabPath = "Prefab/Tap/" + TapPrefabs[i];
            tap.TapType = (CategoryTapButtonType)i;
        }
        // GameCategoryTaps sits on the Tabs object itself and gets its list before the root
        // activates.
        var categories = tabs.AddComponent<GameCategoryTaps>();
        categories.TapList = new List<GameCategoryTaps.TapInfo>();
        for (int i = 0; i < TapPrefabs.Length; i++)
        {
            // The tabs are siblings of the pages, so "tap Main/Tabs/HeroTab" presses the Hero tab.
            var button = Obj(((CategoryTapButtonType)i) + "Tab", tabs);
            var tapButton = button.AddComponent<TapButton>();
            tapButton.TapType = (CategoryTapButtonType)i;
            tapButton.selectImage = Add<UISprite>("Selected", button);
            tapButton.selectImage.spriteName = "tab_select";
            // The HDButton is added after the TapButton, and its click calls TapClickEvent on that
            // TapButton.
            button.AddComponent<HDButton>().onClick = new List<EventDelegate> { new EventDelegate(tapButton, "TapClickEvent") };
            // Each TapInfo ties one type to its page and tab, so a list index equals its enum
            // value.
            categories.TapList.Add(new GameCategoryTaps.TapInfo { TapType = (CategoryTapButtonType)i, Page = pages[i], Button = tapButton });
        }

        var popups = PopupObjects(root);
        // These are all six PopupType values. Each path is built from the enum name, for example
        // "Prefab/Popup/ExitPopup".
        foreach (PopupType type in new[] { PopupType.PreferencePopup, PopupType.CouponPopup, PopupType.CouponTextPopup,
                                           PopupType.UpgradePopup, PopupType.BannerPopup, PopupType.ExitPopup })
            popups.loadPrefabs.Add(new PopupManager.PopupPrefabInfo { popupType = type, prefabPath = "Prefab/Popup/" + type });

        // GameMain, DecoBuff, CrazyMode and GameMainTest share the "Game" object. They stay
        // inactive until the root activates at the end, so every field set below is in place
        // first.
        var game = Obj("Game", root);
        var main = game.AddComponent<GameMain>();
        var deco = game.AddComponent<DecoBuff>();
        game.AddComponent<CrazyMode>();
        var test = game.AddComponent<GameMainTest>();
        // Inspector values for GameMainTest, kept as they stand.
        test.addClick = 5;
        test.addGold = 1000;
        test.addSoul = 10;
        test.addUpgradeStone = 10;
        test.CtrlPressInRate = 10;

        // The battle objects are children of GamePanel, and the HUD and background hang directly
        // from the root.
        main.GamePanel = Add<UIPanel>("GamePanel", root);
        var battle = main.GamePanel.gameObject;
        main.SpwanArea = Add<UIWidget>("SpawnArea", battle);
        // Local positions in the panel: a 150×150 spawn area at (-300, -200), the melee line at x
        // = 100, the ranged line at x = -100, and the monster point at (200, -100).
        main.SpwanArea.transform.localPosition = new Vector3(-300, -200, 0);
        main.SpwanArea.width = 150;
        main.SpwanArea.height = 150;
        main.MonsterAttackArea = Add<UIWidget>("MeleeLine", battle);
        main.MonsterAttackArea.transform.localPosition = new Vector3(100, 0, 0);
        main.MonsterRemoteAttackArea = Add<UIWidget>("RangedLine", battle);
        main.MonsterRemoteAttackArea.transform.localPosition = new Vector3(-100, 0, 0);
        main.MonsterSpwanPoint = Obj("MonsterPoint", battle).transform;
        main.MonsterSpwanPoint.localPosition = new Vector3(200, -100, 0);
        // MonsterPrefab and getPriceObject are components of prefabs loaded from Resources, not
        // scene instances.
        main.MonsterPrefab = Resources.Load<Monster>("Prefab/Unit/Monster");
        main.getPriceObject = Resources.Load<GetPrice>("Prefab/UI/GetPrice");
        main.EffectParent = Obj("Effects", battle).transform;
        main.PriceEffect = Obj("PricePoint", battle).transform;
        main.BackgroundObject = Obj("Background", root);
        main.saveDelayTime = 30;
        main.MonsterAttackTime = 5;

        var hud = Obj("Hud", root);
        main.GoldText = Label("Gold", hud);
        main.SoulText = Label("Soul", hud);
        main.UpgradeStoneText = Label("UpgradeStone", hud);
        main.MonsterHPBar = Add<UIProgressBar>("MonsterHPBar", hud);
        main.MonsterHP = Label("MonsterHP", hud);
        main.BossLimitObject = Obj("BossLimit", hud);
        main.BossLimitProgressBar = Add<UIProgressBar>("Bar", main.BossLimitObject);
        main.Timer = Label("Timer", main.BossLimitObject);
        // The retry button starts hidden, and a tap calls BossRestart on GameMain.
        main.BossReTryButton = Button("RetryButton", hud, main, "BossRestart").gameObject;
        main.BossReTryButton.SetActive(false);
        Button("OptionButton", hud, main, "ClickOptionButton");
        // "tap Main/Hud/ReloadButton" calls GameMain.LoadData.
        Button("ReloadButton", hud, main, "LoadData");
        // BuffObjects and BuffTimeLabels share these indexes: 0 gold, 1 stone, 2 damage. Each
        // timer is reachable as, for example, "Main/Hud/GoldBuff/Time", but Show skips it while
        // its buff object is hidden.
        string[] buffs = { "GoldBuff", "StoneBuff", "DamageBuff" };
        main.BuffObjects = new GameObject[buffs.Length];
        main.BuffTimeLabels = new UILabel[buffs.Length];
        for (int i = 0; i < buffs.Length; i++)
        {
            main.BuffObjects[i] = Obj(buffs[i], hud);
            main.BuffTimeLabels[i] = Label("Time", main.BuffObjects[i]);
            main.BuffObjects[i].SetActive(false);
        }

        deco.Decolist = new List<DecoBuff.DecoInfo>();
        var decos = Obj("Decos", battle);
        // The loop runs over values 0 to 9 and stops before Deco_Max (10), giving ten entries in
        // enum order. Deco_Turret_4 shares value 9 with Deco_Turret_3, so it gets no entry of its
        // own.
        for (var type = DecoType.Deco_HeroCopy; type < DecoType.Deco_Max; type++)
        {
            var info = new DecoBuff.DecoInfo { type = type, DecoObject = Add<UISprite>(type.ToString(), decos).gameObject };
            // The sprite name equals the object name, which is the enum's ToString.
            info.DecoObject.GetComponent<UISprite>().spriteName = type.ToString();
            // Values 7 to 9 get the turret effect and ThunderboltTemple (5) gets the thunder
            // effect. Every other entry keeps a null effect.
            if (type >= DecoType.Deco_Turret_1)
                info.effect = Resources.Load<EffectBase>("Prefab/Effect/TurretEffect");
            else if (type == DecoType.Deco_ThunderboltTemple)
                info.effect = Resources.Load<EffectBase>("Prefab/Effect/ThunderEffect");
            deco.Decolist.Add(info);
        }

        main.GAv4 = Obj("Analytics", root).AddComponent<GoogleAnalyticsV4>();
        // The AudioListener sits on an object named "Camera", and that object has no camera
        // component.
        main.audioLIstener = Obj("Camera", root).AddComponent<AudioListener>();
        // As in TitleScene, a SoundManager instance is created as its own root before the music
        // player.
        Object.Instantiate(Resources.Load("Prefab/Sound/SoundManager"));
        var music = Add<HDSound.SoundPlayer>("MainMusic", root);
        music.source = Resources.Load<AudioSource>("Prefab/Sound/MainBGM");
        music.BGM = true;
        // Activation runs last, so GameMain, DecoBuff, the tab pages and the popup list all see
        // their fields set.
        root.SetActive(true);
    }
}
