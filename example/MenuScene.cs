// The scene "MenuScene" and the Resources entries, built in code where the engine would load files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EnergyBarToolkit;
using SWS;
using BossType = Constants.EnemyBossType;

// A held button: pointer down and up bound in the Inspector, as an event trigger would be.
public class HoldButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Created with the component, so Bind can add listeners right after AddComponent.
    /// </summary>
    public UnityEvent onDown = new UnityEvent(), onUp = new UnityEvent();
    /// <summary>
    /// A hold lasts from pointer-down to pointer-up; there is no click or drag handling.
    /// </summary>
    public void OnPointerDown(PointerEventData e) { onDown.Invoke(); }
    public void OnPointerUp(PointerEventData e) { onUp.Invoke(); }
}

public static class MenuScene
{
    /// <summary>
    /// Also names the player's resource folder: Skin + "/Player" is "kDragon/Player".
    /// </summary>
    public const ReskinGameType Skin = ReskinGameType.kDragon;
    /// <summary>
    /// Prefix of every enemy and UI prefab resource path.
    /// </summary>
    const string P = "Prefabs/";
    /// <summary>
    /// The order sets each enemy's stats in RegisterResources, and which one each wave uses in
    /// SkinData.
    /// </summary>
    static readonly string[] Normal = { "Wolf", "Boar", "Bear", "Raptor" };
    /// <summary>
    /// Boss values in enum order, without kBossNone. Their count sets the boss resources, the boss
    /// spawn ring and the boss data arrays alike.
    /// </summary>
    static readonly BossType[] Bosses = Enum.GetValues(typeof(BossType)).Cast<BossType>().Where(b => b.ToString().StartsWith("kBoss") && b != BossType.kBossNone).ToArray();

    #region helpers
    /// <summary>
    /// SetParent with false keeps local values; the object is deactivated only after it is
    /// parented.
    /// </summary>
    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Sets the world position on the ground plane, y = 0.
    /// </summary>
    static GameObject At(GameObject go, float x, float z) { go.transform.position = new Vector3(x, 0, z); return go; }

    static T Add<T>(string name, Transform parent, bool active = true) where T : Component { return Go(name, parent, active).AddComponent<T>(); }

    static Text MakeText(Transform parent, string name, string text = "") { Text t = Add<Text>(name, parent); t.text = text; return t; }

    /// <summary>
    /// The Image gives the button a graphic. A null handler leaves onClick empty for callers that
    /// bind their own.
    /// </summary>
    static Button MakeButton(Transform parent, string name, UnityAction handler, bool active = true)
    {
        Button b = Add<Button>(name, parent, active);
        b.gameObject.AddComponent<Image>();
        if (handler != null) EngineHost.Bind(b.onClick, handler);
        return b;
    }

    static void Buttons(Transform parent, params (string name, UnityAction handler)[] list)
    {
        foreach (var b in list) MakeButton(parent, b.name, b.handler);
    }

    /// <summary>
    /// No click handler is bound, so pressing works only through HoldButton's down and up events;
    /// GameStart lists these as held buttons.
    /// </summary>
    static Button MakeHold(Transform parent, string name, UnityAction down, UnityAction up, bool active = true)
    {
        Button b = MakeButton(parent, name, null, active);
        HoldButton h = b.gameObject.AddComponent<HoldButton>();
        EngineHost.Bind(h.onDown, down);
        EngineHost.Bind(h.onUp, up);
        return b;
    }

    static Toggle MakeToggle(Transform parent, string name, bool on = false) { Toggle t = Add<Toggle>(name, parent); t.isOn = on; return t; }

    static UIProgressBar Bar(Transform parent, string name, float value)
    {
        UIProgressBar b = Add<UIProgressBar>(name, parent);
        b.fillImage = b.gameObject.AddComponent<Image>();
        b.fillAmount = value;
        return b;
    }

    /// <summary>
    /// Unlike Bar, no starting value is set.
    /// </summary>
    static KTSlider Meter(Transform parent, string name) { KTSlider s = Add<KTSlider>(name, parent); s.fillImage = s.gameObject.AddComponent<Image>(); return s; }

    /// <summary>
    /// A trigger sphere, so overlaps raise trigger events instead of collisions.
    /// </summary>
    static Collider Trigger(GameObject go, float radius) { SphereCollider c = go.AddComponent<SphereCollider>(); c.radius = radius; c.isTrigger = true; return c; }

    static AudioClip Clip(string name) { return AudioClip.Create(name, 44100, 1, 44100, false); }

    // Every AudioClip field gets a blank clip of one second: missing art is a placeholder.
    static void FillClips(Component c)
    {
        // GetFields() returns public fields only; private AudioClip fields stay unset.
        foreach (FieldInfo f in c.GetType().GetFields())
        {
            // Array fields get a one-element array.
            if (f.FieldType == typeof(AudioClip)) f.SetValue(c, Clip(f.Name));
            else if (f.FieldType == typeof(AudioClip[])) f.SetValue(c, new[] { Clip(f.Name) });
        }
    }

    /// <summary>
    /// spawnPointNumber is 1-based: index 0 becomes 1.
    /// </summary>
    static PlayerSpawnPoint Numbered(int i, PlayerSpawnPoint p) { p.spawnPointNumber = i + 1; return p; }

    /// <summary>
    /// Returns null when nothing is registered at the path.
    /// </summary>
    static T Load<T>(string path) where T : UnityEngine.Object { return Resources.Load<T>(path); }

    static Enemy Spawn(string prefab, Transform parent, float x, float z)
    {
        // Instantiates a copy under parent, then places it in world space.
        Enemy e = UnityEngine.Object.Instantiate(Load<Enemy>(P + prefab), parent);
        e.transform.position = new Vector3(x, 0, z);
        return e;
    }

    static C[] Items<E, C>(Transform parent, string kind, Action<C, E> setType) where C : Component
    {
        return Enum.GetValues(typeof(E)).Cast<E>().Select(e =>
        {
            // One toggle per enum value, named kind plus the value name without its first
            // character: BookType.kBlack gives "BookBlack". The result is in enum order.
            C c = MakeToggle(parent, kind + e.ToString().Substring(1)).gameObject.AddComponent<C>();
            setType(c, e);
            return c;
        }).ToArray();
    }

    /// <summary>
    /// The prefix keeps popups apart: "Family" gives FamilyQuestion, FamilyYesButton and
    /// FamilyNoButton.
    /// </summary>
    static TwoButtonPopup TwoButtons(Transform parent, string name, string prefix)
    {
        TwoButtonPopup t = Add<TwoButtonPopup>(name, parent);
        t.messageText = MakeText(t.transform, prefix + "Question");
        MakeButton(t.transform, prefix + "YesButton", t.OnYesPressed);
        MakeButton(t.transform, prefix + "NoButton", t.OnNoPressed);
        return t;
    }
    #endregion

    #region Resources
    public static void RegisterResources()
    {
        EngineHost.Build(() =>
        {
            foreach (string s in new[] { "Menu-Music", "Battle-Arena-Music1", "Call/Player-Call-Sound_1", "Call/Player-Call-Sound_2" })
            {
                // The clip is named after the last path segment: "Call/Player-Call-Sound_1" gives
                // "Player-Call-Sound_1".
                EngineHost.RegisterResource("Sounds/" + s, Clip(s.Substring(s.LastIndexOf('/') + 1)));
            }
            EngineHost.RegisterResource(Skin + "/Player", Player());
            for (int i = 0; i < Normal.Length; i++)
            {
                // Stats rise with the index: Wolf gets 30 health, 2 damage and 100 reward; Raptor
                // gets 60, 5 and 250.
                EngineHost.RegisterResource(P + Normal[i], MakeEnemy(Normal[i], 30 + 10 * i, 2 + i, 100 + 50 * i).gameObject);
            }
            Enemy bat = MakeEnemy("Bat", 30, 4, 80);
            bat.canFly = true;
            EngineHost.RegisterResource(P + "Bat", bat.gameObject);
            EngineHost.RegisterResource(P + "Snake", MakeEnemy("Snake", 60, 8, 150).gameObject);
            EngineHost.RegisterResource(P + "GiantTroll", MakeEnemy("GiantTroll", 300, 10, 1000).gameObject);
            EngineHost.RegisterResource(P + "ClanWarrior", MakeEnemy("ClanWarrior", 200, 12, 800).gameObject);
            foreach (BossType b in Bosses)
            {
                // "kBossX" is registered as "BossX"; Build loads the boss prefabs with the same
                // Substring(1).
                string n = b.ToString().Substring(1);
                EngineHost.RegisterResource(P + n, MakeEnemy(n, 200, 8, 1500).gameObject);
            }
            for (int i = 1; i <= 2; i++)
            {
                // The last argument adds PhotonView and NetworkEnemy to these prefabs.
                EngineHost.RegisterResource("GiantBosses/Giant_" + i, MakeEnemy("Giant_" + i, 300, 15, 1000, true).gameObject);
                EngineHost.RegisterResource("NormalEnemies/Enemy_" + i, MakeEnemy("Enemy_" + i, 50, 6, 150, true).gameObject);
                EngineHost.RegisterResource("ClanEnemies/EnemyClan_" + i, MakeEnemy("EnemyClan_" + i, 150, 10, 500, true).gameObject);
            }
            EngineHost.RegisterResource(P + "FamilyMember", FamilyMember());
            EngineHost.RegisterResource(P + "BattleButton", BattleButtonPrefab());
            // Only an Animator and a Body renderer; SkinData loads it as the Animator for
            // characterEditorPrefab.
            GameObject model = Go("EditorModel");
            model.AddComponent<Animator>();
            Add<MeshRenderer>("Body", model.transform).sharedMaterial = new Material(Shader.Find("Standard"));
            EngineHost.RegisterResource(P + "EditorModel", model);
        });
    }

    static Enemy MakeEnemy(string name, int health, int damage, int reward, bool online = false)
    {
        GameObject go = Go(name);
        // Unlike Trigger, a solid collider, paired with a Rigidbody.
        go.AddComponent<SphereCollider>().radius = 1f;
        go.AddComponent<Rigidbody>();
        Enemy e = go.AddComponent<Enemy>();
        e.maxHealth = health;
        e.damageValue = damage;
        e.rewardValue = reward;
        go.AddComponent<EnemyEatTransform>();
        if (online)
        {
            go.AddComponent<PhotonView>();
            go.AddComponent<NetworkEnemy>().canIncrementPlayerKills = true;
        }
        return e;
    }

    static GameObject Player()
    {
        GameObject go = Go("Player");
        go.tag = "Player";
        // Frozen rotation keeps physics from tipping the body.
        go.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        go.AddComponent<SphereCollider>().radius = 1f;
        go.AddComponent<PhotonView>();
        GameObject bar = Go("EnergyBar", go.transform);
        bar.AddComponent<FilledRendererUGUI>();
        go.AddComponent<NetworkHealth>().energyBar = bar.AddComponent<EnergyBar>();
        // Look runs first, so the clips are filled on the KTPlayer that already has its body,
        // skins and tattoos.
        FillClips(Look(go.AddComponent<KTPlayer>()));
        // Feet smoke starts inactive.
        go.AddComponent<PlayerActions>().feetSmoke = Go("FeetSmoke", go.transform, false);
        go.AddComponent<OfflinePlayerController>();
        go.AddComponent<NetworkCharacter>();
        // TargetHead sits 2 up and 1 ahead. AttackCheckCollider sits 1 up and 1.5 ahead, with
        // CameraCenter at its origin.
        Go("TargetHead", go.transform).transform.localPosition = new Vector3(0, 2, 1);
        GameObject attack = Go("AttackCheckCollider", go.transform);
        attack.transform.localPosition = new Vector3(0, 1, 1.5f);
        Go("CameraCenter", attack.transform);
        return go;
    }

    // The body, skin textures and tattoos a player wears: blank placeholders for the missing art.
    static KTPlayer Look(KTPlayer p)
    {
        MeshRenderer body = Add<MeshRenderer>("Body", p.transform);
        body.sharedMaterial = new Material(Shader.Find("Standard"));
        p.meshRenderers = new Renderer[] { body };
        // There are three skins; their count sets how many TextureButtons Build gives the
        // character editor.
        p.skinTextures = Enumerable.Range(1, 3).Select(i => (Texture)new Texture2D(1, 1) { name = "Skin" + i }).ToArray();
        // Three tattoos, all inactive, so Screen lists none until one is switched on; their count
        // sets the TattooButtons.
        p.tatoos = Enumerable.Range(1, 3).Select(i => Go("Tattoo" + i, p.transform, false)).ToArray();
        return p;
    }

    static GameObject FamilyMember()
    {
        GameObject go = Go("FamilyMember");
        Trigger(go, 2);
        MeshRenderer body = Add<MeshRenderer>("Body", go.transform);
        body.sharedMaterial = new Material(Shader.Find("Standard"));
        go.AddComponent<FamilyMember>().meshRenderers = new Renderer[] { body };
        return go;
    }

    static GameObject BattleButtonPrefab()
    {
        // The root has no parent and no click handler.
        Button b = MakeButton(null, "BattleButton", null);
        BattleButton bb = b.gameObject.AddComponent<BattleButton>();
        bb.levelText = MakeText(b.transform, "BattleLevel");
        // Three pairs, EmptyStar1/Star1 through EmptyStar3/Star3.
        bb.stars = Enumerable.Range(1, 3).Select(i => new StarGroup { emptyStar = Add<Image>("EmptyStar" + i, b.transform), filledStar = Add<Image>("Star" + i, b.transform) }).ToArray();
        foreach (StarGroup s in bb.stars) MakeText(s.filledStar.transform, "Stars", "*"); // the filled star's picture, as text
        return b.gameObject;
    }

    static ReskinData SkinData()
    {
        ReskinData d = new ReskinData
        {
            skin = Skin, appName = "Dragon Lands", mainCharacterName = "Dragon", gameTitleMenu = "Dragon Lands",
            sharingMessage = "Come and play Dragon Lands!", photonId = "example-app-id", facebookId = "0",
            characterEditorPrefab = Load<Animator>(P + "EditorModel"), maxOnlineKills = 5, bonus2XTimeInMinutes = 10,
            extraLightIntensity = 0.3f,
            iOSData = new iOSPlatformData { bundleId = "com.example.dragonlands", appleId = "0" },
            googlePlayData = new PlatformDependentData { bundleId = "com.example.dragonlands" },
            amazonData = new PlatformDependentData { bundleId = "com.example.dragonlands" },
            waveGroups = new WaveGroup[12]
        };
        // Level L: 2..4 waves of 1..3 normal enemies, every third level ends with a giant.
        for (int l = 1; l <= 12; l++)
        {
            // Integer division: levels 1-4 get 2 waves, 5-8 get 3 and 9-12 get 4.
            WaveData[] waves = new WaveData[2 + (l - 1) / 4];
            for (int w = 0; w < waves.Length; w++)
            {
                // The enemy rotates with level and wave: level 1 wave 0 picks Normal[1], Boar, and
                // wave 1 picks Bear. maxCount is 1 for levels 1-4 and 3 for levels 9-12.
                EnemyData normal = new EnemyData { prefab = Load<Enemy>(P + Normal[(l + w) % Normal.Length]), maxCount = 1 + (l - 1) / 4 };
                // True only on the last wave of levels 3, 6, 9 and 12.
                bool giant = l % 3 == 0 && w == waves.Length - 1;
                waves[w] = new WaveData { enemyDatas = giant ? new[] { normal, new EnemyData { prefab = Load<Enemy>(P + "GiantTroll"), maxCount = 1 } } : new[] { normal } };
            }
            // Level l is stored at index l - 1.
            d.waveGroups[l - 1] = new WaveGroup { waves = waves };
        }
        return d;
    }
    #endregion

    #region Scene
    // The first scene, loaded once at boot: the objects that make themselves persistent.
    public static void BuildFirst()
    {
        Go("AdHelper").AddComponent<AdHelper>();
        Go("FBTracker").AddComponent<FBTracker>();
    }

    public static void Build()
    {
        // Built first. Its data comes from SkinData, which loads prefabs, so RegisterResources
        // must have run.
        ReskinEditor reskin = Add<ReskinEditor>("ReskinEditor", null);
        reskin.currentSkin = Skin;
        reskin.data = new[] { SkinData() };

        // Controllers
        GameObject gcGo = Go("GameController");
        // The sounds start first: a restart launches its game from GameController.Start.
        SoundManager sound = gcGo.AddComponent<SoundManager>();
        GameController gc = gcGo.AddComponent<GameController>();
        gc.soundManager = sound;
        FillClips(gc.soundManager);
        // An empty array, not null.
        gc.soundManager.extraBackgroundSources = new AudioSource[0];
        gc.enemyGenerator = gcGo.AddComponent<EnemyGenerator>();
        gc.enemyGenerator.enemyPrefabs = Normal.Select(n => Load<Enemy>(P + n)).ToArray();
        gc.amubshController = gcGo.AddComponent<AmbushController>();
        // Ambushes use wolves and bats.
        gc.amubshController.ambushEnemyPrefabs = new[] { Load<Enemy>(P + "Wolf"), Load<Enemy>(P + "Bat") };
        gc.tutorialController = gcGo.AddComponent<TutorialController>();
        gc.familyController = gcGo.AddComponent<FamilyController>();
        gc.scoringController = gcGo.AddComponent<ScoringController>();
        gcGo.AddComponent<ShareController>();
        gcGo.AddComponent<EffectsHandler>();
        // A child object whose AudioClip fields are filled too.
        FillClips(Add<BattlesController>("BattlesController", gcGo.transform));

        BossAndClanController bosses = gc.bossAndClanController = Add<BossAndClanController>("BossAndClanController", gcGo.transform);
        Transform bossPoints = Go("BossSpawnPoints").transform;
        for (int i = 0; i < Bosses.Length; i++)
        {
            // Bosses sit evenly on a ring of radius 70. With four bosses, point 1 is at (0, 0, 70)
            // and point 2 at (70, 0, 0).
            float a = i * Mathf.PI * 2 / Bosses.Length;
            Go("BossSpawnPoint" + (i + 1), bossPoints).transform.position = new Vector3(70 * Mathf.Sin(a), 0, 70 * Mathf.Cos(a));
        }
        bosses.spawnPointsParent = bossPoints;
        // Each boss prefab is loaded by its name without the leading "k" and gets one Wolf helper.
        bosses.normalBossesData = Bosses.Select(b => new BossEnemyData { mainBossPrefab = Load<Enemy>(P + b.ToString().Substring(1)), helperPrefab = Load<Enemy>(P + "Wolf"), maxHelpers = 1, bossType = b }).ToArray();
        // One clan boss, ClanWarrior, with two Boar helpers.
        bosses.clanBossesData = new[] { new BossEnemyData { mainBossPrefab = Load<Enemy>(P + "ClanWarrior"), helperPrefab = Load<Enemy>(P + "Boar"), maxHelpers = 2, bossType = BossType.kEnemyButterFly } };
        // Every boss type also gets a GiantTroll super boss with one Bear helper.
        bosses.superBossesData = Bosses.Select(b => new BossEnemyData { mainBossPrefab = Load<Enemy>(P + "GiantTroll"), helperPrefab = Load<Enemy>(P + "Bear"), maxHelpers = 1, bossType = b }).ToArray();
        // Two clan families; only the second sets shouldBeNear.
        bosses.myClanData = new[] { new MyClanData { familyNumber = 1, skinMat = new Material(Shader.Find("Standard")) }, new MyClanData { familyNumber = 2, skinMat = new Material(Shader.Find("Standard")), shouldBeNear = true } };
        bosses.waterEnemiesData = new[] { new WaterEnemyData { enemyPrefab = Load<Enemy>(P + "Snake"), maxCount = 2 } };
        bosses.familyMemberPrefab = Load<FamilyMember>(P + "FamilyMember");
        bosses.familyMemberPosOffset = new Vector3(5, 0, 5);

        SurpriseObjectController surprise = gc.surpriseObjectController = Add<SurpriseObjectController>("SurpriseObjects", null);
        for (int i = 0; i < 8; i++)
        {
            // Eight inactive objects on a ring of radius 45, a quarter pi apart: i = 0 sits at (0,
            // 45) and i = 2 at about (45, 0).
            GameObject s = At(Go("Surprise" + (i + 1), surprise.transform, false), 45 * Mathf.Sin(i * 0.785f), 45 * Mathf.Cos(i * 0.785f));
            if (i % 2 == 0) s.AddComponent<ParticleSystem>();
        }

        // Camera
        GameObject cam = Go("Main Camera");
        // The tag lets Camera.main find it; Screen reports this camera.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 5, -10);
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioListener>();
        KTCamera kt = cam.AddComponent<KTCamera>();
        kt.speed = 2;
        kt.startingLocalPos = new Vector3(0, 5, -9);
        // KTCamera gets three poses: the start, the target at targetPos and the top view at
        // topTargetPos.
        kt.startingLocalAngles = new Vector3(25, 0, 0);
        kt.targetPos = new Vector3(0, 2.5f, -6);
        kt.targetRotation = new Vector3(10, 0, 0);
        kt.topTargetPos = new Vector3(0, 12, -3);
        kt.topTargetRotation = new Vector3(70, 0, 0);
        cam.AddComponent<CameraLookAt>();
        splineMove spline = cam.AddComponent<splineMove>();
        spline.pathContainer = Add<PathManager>("CameraPath", null);
        // CameraLookAt puts the path under the player at this pose; the flight ends where KTCamera's back view is.
        Quaternion pathRotation = Quaternion.Inverse(Quaternion.Euler(0, -92.76189f, 0));
        // The last point is kt.targetPos itself, so a change to targetPos also moves the end of
        // the flight.
        Vector3[] flight = { new Vector3(3, 4, -4), new Vector3(1.5f, 3.2f, -5.5f), kt.targetPos };
        // Each waypoint is stored in the path's local space: the fixed offset is subtracted from
        // the flight point and the inverse rotation applied.
        for (int i = 0; i < flight.Length; i++) Go("Waypoint" + (i + 1), spline.pathContainer.transform).transform.localPosition = pathRotation * (flight[i] - new Vector3(-0.06399586f, 2.068001f, 1.22649f));
        cam.AddComponent<MouseOrbitImproved>();
        // SmoothFollow starts disabled.
        cam.AddComponent<SmoothFollow>().enabled = false;
        PinchZoom zoom = cam.AddComponent<PinchZoom>();
        zoom.minFieldOfView = 30;
        // Pinch zoom keeps the field of view between 30 and 80 degrees.
        zoom.maxFieldOfView = 80;
        // The cut-scene camera starts inactive.
        gc.cutSceneCamera = Add<Camera>("CutSceneCamera", null, false);
        gc.shadowsLight = Add<Light>("Sun", null);
        gc.playerExtraLight = Add<Light>("PlayerExtraLight", null);

        // UI
        GameObject canvas = Go("Canvas");
        UIHandler ui = canvas.AddComponent<UIHandler>();
        MenuUI menu = ui.menuUI = Add<MenuUI>("MenuUI", canvas.transform);
        // Only the menu shows at first; the game UI starts inactive.
        GameUI game = ui.gameUI = Add<GameUI>("GameUI", canvas.transform, false);
        GameObject miniMapCanvas = Go("MiniMapCanvas", canvas.transform, false);
        // The minimap canvas and both maps start inactive.
        gc.miniMap = Go("MiniMap", miniMapCanvas.transform, false);
        gc.smallMiniMap = gc.miniMap.AddComponent<bl_MiniMap>();
        gc.fullMiniMap = Go("FullMiniMap", canvas.transform, false);
        gc.fullMiniMap.AddComponent<bl_MiniMap>();
        // The editor sits on its own EditorCanvas root, not under Canvas, and starts inactive.
        CharacterEditor editor = gc.characterEditor = Add<CharacterEditor>("CharacterEditor", Go("EditorCanvas").transform, false);
        MakeText(editor.transform, "EditorTitle", "Edit Character");
        MakeButton(editor.transform, "EditorCloseButton", editor.OnClosePressed);
        // The registered player is loaded only to count its skins and tattoos, one editor button
        // each.
        KTPlayer skinPlayer = Load<KTPlayer>(Skin + "/Player");
        for (int i = 0; i < skinPlayer.skinTextures.Length; i++)
        {
            // A copy per pass: the lambdas would otherwise share the loop variable and all see its
            // final value.
            int index = i;
            MakeButton(editor.transform, "TextureButton" + (i + 1), () => editor.OnTexturePressed(index));
        }
        for (int i = 0; i < skinPlayer.tatoos.Length; i++)
        {
            int index = i;
            MakeButton(editor.transform, "TattooButton" + (i + 1), () => editor.OnTatooPressed(index));
        }
        MatchMakerPopup match = Add<MatchMakerPopup>("MatchMakerPopup", canvas.transform, false);
        match.messageText = MakeText(match.transform, "MatchMakerMessage");
        // All three match-maker buttons start inactive and close, close or refresh the popup.
        match.leaveButton = MakeButton(match.transform, "LeaveButton", match.OnClosePressed, false).gameObject;
        match.closeButton = MakeButton(match.transform, "CloseButton", match.OnClosePressed, false).gameObject;
        match.refreshButton = MakeButton(match.transform, "RefreshButton", match.OnRefreshPressed, false).gameObject;
        gc.fadeInfadeOut = Add<FadeInFadeOut>("Fader", canvas.transform);
        gc.defaultUI = canvas;
        gc.menuUI = menu.gameObject;
        gc.gameUI = game.gameObject;
        gc.menuUITransform = menu.transform;
        gc.gameUITransform = game.transform;
        gc.miniMapUITransform = miniMapCanvas.transform;
        BuildMenu(gc, menu, editor);
        // BuildGameUI sets gc.joystick, which the last line of Build uses, so it must run first.
        BuildGameUI(gc, game, menu, miniMapCanvas, kt);

        UIController uic = gc.uiController = Add<UIController>("UIController", null);
        uic.mapUIObj = miniMapCanvas;
        uic.uIHandler = ui;
        // Bound to UIController, not GameUI, and inactive at start.
        MakeHold(game.transform, "EnemyEatButton", uic.EnemyEatPressed, uic.EnemyEatReleased, false);

        // Online
        PhotonMatchMaker matchMaker = Add<PhotonMatchMaker>("PhotonMatchMaker", null);
        matchMaker.matchMakerPopup = match;
        NetworkEnemyGenerator netGen = matchMaker.gameObject.AddComponent<NetworkEnemyGenerator>();
        netGen.maxNormalEnemies = 2;
        netGen.maxClanEnemies = 2;
        // Both fields get the same array.
        netGen.giantSpawnPoints = netGen.giantSpawnNearerPoints = new[] { At(Go("GiantSpawnPoint1"), 50, 50).transform, At(Go("GiantSpawnPoint2"), -50, -50).transform };

        // World: spawn points, food, water, magic items, a bonfire, roaming enemies
        Transform spawns = Go("SpawnPoints").transform;
        // Three points, numbered 1 to 3, at (0, 0), (30, -30) and (-30, -30).
        gc.spawnPoints = new[] { (0f, 0f), (30f, -30f), (-30f, -30f) }.Select((p, i) => Numbered(i, At(Go("SpawnPoint" + (i + 1), spawns), p.Item1, p.Item2).AddComponent<PlayerSpawnPoint>())).ToArray();
        // The first two points are the nearer ones.
        gc.nearerSpawnPoints = gc.spawnPoints.Take(2).ToArray();
        Transform food = Go("FoodItems").transform;
        matchMaker.gameObject.AddComponent<NetworkFoodConfigurer>().foodItemsParent = food;
        for (int i = 0; i < 3; i++)
        {
            // Food sits at x = -4, 0 and 4, with z = 6.
            GameObject f = At(Go("Food" + (i + 1), food), 4 * i - 4, 6);
            f.tag = "Food";
            Trigger(f, 1.5f);
            f.AddComponent<PhotonView>();
        }
        GameObject water = At(Go("Water"), -40, 20);
        water.tag = "Water";
        Trigger(water, 4);
        bosses.waterPoints = new[] { water.transform };

        // Assigned as gc.magicItemsParent and inactive, so every magic item and its guards stay
        // hidden while it is off.
        Transform items = (gc.magicItemsParent = Go("MagicItems", null, false)).transform;
        // The Black book, the Red gem and the Wood chest near the start; the rest of the collection spread
        // over the map away from the food, the water, the spawn points and the boss spawn points.
        Queue<(float x, float z)> spots = new Queue<(float, float)>(new[] { (21f, 51f), (51f, 21f), (51f, -21f), (21f, -51f), (-21f, -51f), (-51f, -21f), (-21f, 51f), (20f, 15f), (15f, -15f) });
        PlaceAll(BookType.kBlack, (10f, 0f), spots, (t, x, z) => PlaceBook(items, t, x, z));
        PlaceAll(GemType.kRed, (0f, 30f), spots, (t, x, z) => PlaceGem(items, t, x, z));
        PlaceAll(ChestType.kWood, (0f, -30f), spots, (t, x, z) => PlaceChest(items, t, x, z));
        Bonfire bonfire = At(Go("Bonfire"), -25, -25).AddComponent<Bonfire>();
        // Spawn number 3 is that of SpawnPoint3 at (-30, -30), near the bonfire.
        bonfire.spawnPointNumber = 3;
        bonfire.fireObj = Go("Fire", bonfire.transform);
        FillClips(bonfire);
        Trigger(bonfire.gameObject, 2);
        Transform roaming = Go("RoamingEnemies").transform;
        Spawn("Raptor", roaming, 40, 0);
        Spawn("Bear", roaming, -40, 10);

        // The player the scene starts with (a stand-in until a game makes the real one).
        GameObject scenePlayer = Go("ScenePlayer", null, false);
        scenePlayer.AddComponent<Rigidbody>();
        // The player object is inactive, so Screen gives no player line until a game shows one.
        gc.player = Look(scenePlayer.AddComponent<KTPlayer>());
        // The centre GameStart.Stick measures from.
        gc.joystick.transform.position = new Vector3(150, 150, 0);
    }

    // One item of every value of T: the first at its own place, the others at the next free spots.
    static void PlaceAll<T>(T first, (float x, float z) at, Queue<(float x, float z)> spots, Action<T, float, float> place) where T : Enum
    {
        // The first value goes at its own place, whatever the queue holds.
        place(first, at.x, at.z);
        foreach (T t in Enum.GetValues(typeof(T)))
        {
            if (!t.Equals(first))
            {
                var p = spots.Dequeue();
                place(t, p.x, p.z);
            }
        }
    }

    static void PlaceBook(Transform items, BookType type, float x, float z)
    {
        Book book = At(Go("Book", items), x, z).AddComponent<Book>();
        book.type = type;
        // An empty enemies array, not null.
        book.enemies = new Enemy[0];
        Trigger(book.gameObject, 1.5f);
        book.gameObject.AddComponent<MiniMapItemPlacer>();
    }

    // A gem guarded by two wolves: it shows once both are dead.
    static void PlaceGem(Transform items, GemType type, float x, float z)
    {
        GemPlacer placer = Add<GemPlacer>("GemPlacer", items);
        placer.gem = At(Go("Gem", items), x, z).AddComponent<Gem>();
        placer.gem.type = type;
        Trigger(placer.gem.gameObject, 1.5f);
        placer.enemies = Guards("Wolf", items, x, z);
    }

    // A chest guarded by two boars.
    static void PlaceChest(Transform items, ChestType type, float x, float z)
    {
        ChestPlacer placer = Add<ChestPlacer>("ChestPlacer", items);
        placer.chest = At(Go("Chest", items), x, z).AddComponent<Chest>();
        placer.chest.type = type;
        Trigger(placer.chest.gameObject, 1.5f);
        placer.enemies = Guards("Boar", items, x, z);
    }

    // Two guards beside an item, a little further out from the centre.
    static Enemy[] Guards(string prefab, Transform items, float x, float z)
    {
        // Guards stand 2 further from the centre line: z = 30 gives 32 and z = -30 gives -32.
        // Math.Sign(0) is 0, so z = 0 stays 0. Each guard is 3 to either side in x.
        float guardZ = z + 2 * Math.Sign(z);
        return new[] { Spawn(prefab, items, x + 3, guardZ), Spawn(prefab, items, x - 3, guardZ) };
    }

    static void BuildMenu(GameController gc, MenuUI menu, CharacterEditor editor)
    {
        Transform m = menu.transform;
        Popup popup = menu.popup = Add<Popup>("Popup", m);
        popup.messageText = MakeText(popup.transform, "PopupMessage");
        popup.okButton = MakeButton(popup.transform, "PopupOkButton", popup.OnButtonPressed);
        menu.twoButtonPopup = TwoButtons(m, "TwoButtonPopup", "");

        GameOverUI over = menu.gameOverUI = Add<GameOverUI>("GameOverUI", m);
        Transform o = gc.gameOverUITransform = over.transform;
        gc.restartButtonRectTransform = Rt(MakeButton(o, "RestartButton", () => over.OnRestartPressed("Restart")));
        gc.moreGamesButtonRectTransform = Rt(MakeButton(o, "GameOverMoreGamesButton", over.OnShowMoreGamesPressed));
        gc.removeAdsButtonRectTransform = Rt(MakeButton(o, "RemoveAdsButton", over.OnRemoveAdsPressed));
        // The handler needs the button's own object, so it is bound after the button exists
        // instead of through MakeButton.
        Button reset = MakeButton(o, "ResetBossesButton", null, false);
        EngineHost.Bind(reset.onClick, () => over.OnResetBossesPressed(reset.gameObject));
        gc.resetBossesRectTransform = Rt(reset);
        MakeButton(o, "GameOverExitButton", over.OnExitPressed);

        Transform pages = Go("Pages", m).transform;
        MainPageUI main = menu.mainPageUI = Add<MainPageUI>("MainPage", pages);
        Transform mp = main.transform;
        main.menuUI = menu;
        main.characterEditor = editor;
        main.gameTitleText = MakeText(mp, "GameTitle");
        main.levelText = MakeText(mp, "Level");
        main.totalAdventurePointsText = MakeText(mp, "AdventurePoints");
        main.nameTextField = Add<InputField>("NameField", mp);
        // This binding makes GameStart's "type NameField ..." reach OnEndEditName.
        EngineHost.Bind(main.nameTextField.onEndEdit, main.OnEndEditName);
        main.mainItemsObj = Go("MainItems", mp);
        Buttons(main.mainItemsObj.transform, ("OfflineButton", main.OnOfflineGamePressed), ("OnlineButton", main.OnOnlineGamePressed),
            ("BattlesButton", main.OnBattlePressed), ("GetPointsButton", main.OnGetPointsPressed), ("MoreGamesButton", main.OnMoreGamesPressed),
            ("EditorButton", main.OnEditorPressed), ("MagicButton", main.OnMagicPressed), ("2XButton", main.On2XPressed));
        // Offline items start hidden; only MainItems show at first.
        main.offlineItemsObj = Go("OfflineItems", mp, false);
        Buttons(main.offlineItemsObj.transform, ("StartOfflineButton", main.OnStartOfflineGamePressed), ("OfflineBackButton", main.OnOfflineBackPressed));
        BattleItems battles = Add<BattleItems>("BattleItems", mp, false);
        main.battleItemsObj = battles.gameObject;
        // The battle buttons are copies of the registered BattleButton prefab, made under
        // BattleButtons.
        battles.battleButtonPrefab = Load<BattleButton>(P + "BattleButton");
        battles.buttonsParentTransform = Go("BattleButtons", battles.transform).transform;
        MakeButton(battles.transform, "BattlesBackButton", main.OnBattlesBackPressed);
        menu.pauseItemsObj = Go("PauseItems", mp, false);
        // The pause items sit on the main page but are owned by the menu.
        Buttons(menu.pauseItemsObj.transform, ("ResumeButton", menu.OnResumePressed), ("ExitButton", over.OnExitPressed),
            ("RestartGameButton", () => main.OnRestartPressed("Restart")));

        GetPointsUI points = Add<GetPointsUI>("GetPointsPage", pages, false);
        Transform gp = points.transform;
        points.menuUI = menu;
        points.adventurePointsText = MakeText(gp, "ShopAdventurePoints");
        points.freeVideoBonusPointsText = MakeText(gp, "FreeVideoPoints");
        points.inAppButton1Text = MakeText(gp, "Pack1Points");
        points.inAppButton2Text = MakeText(gp, "Pack2Points");
        points.inAppButton3Text = MakeText(gp, "Pack3Points");
        MakeButton(gp, "WatchVideoButton", points.OnShowRewardedVideoPressed);
        points.buttons = new[] { InApp(gp, "Pack1", points.OnPurchaseInApp1), InApp(gp, "Pack2", points.OnPurchaseInApp2),
            InApp(gp, "Pack3", points.OnPurchaseInApp3), InApp(gp, "ValuePack", points.OnPurchaseInAppSpecial) };

        CraftItemsUI shop = Add<CraftItemsUI>("MagicPage", pages, false);
        shop.menuUI = menu;
        shop.totalAdventurePointsText = MakeText(shop.transform, "MagicAdventurePoints");
        // Indexed by (int)t, so MagicType values must run 0 to 7. Value 5 unlocks at level 5 for
        // 3000.
        int[] levels = { 1, 2, 3, 4, 1, 5, 6, 8 }, prices = { 1000, 1500, 2000, 2500, 1000, 3000, 3500, 5000 };
        foreach (MagicType t in Enum.GetValues(typeof(MagicType)))
        {
            string n = t.ToString().Substring(1);
            Button b = MakeButton(shop.transform, "Buy" + n + "Button", null);
            MagicSpellButton s = b.gameObject.AddComponent<MagicSpellButton>();
            // Bound after the MagicSpellButton exists, since it owns the handler.
            EngineHost.Bind(b.onClick, s.OnPurchasePressed);
            s.craftItemsUI = shop;
            s.magicType = t;
            s.unlockLevel = levels[(int)t];
            s.purchasePrice = prices[(int)t];
            s.priceText = MakeText(b.transform, n + "Price");
            // The count and lock texts sit inside badge objects on the button.
            s.countText = MakeText(Go(n + "CountBadge", b.transform).transform, n + "Count");
            s.unlockLevelText = MakeText(Go(n + "LockBadge", b.transform).transform, n + "Lock");
        }

        UpgradesUI upgrades = menu.upgradesUI = Add<UpgradesUI>("UpgradesPage", pages, false);
        Transform u = upgrades.transform;
        // The arrays come back in enum order and feed the craft buttons below.
        BookUIItem[] books = Items<BookType, BookUIItem>(u, "Book", (c, t) => c.type = t);
        Items<GemType, GemItemUI>(u, "Gem", (c, t) => c.type = t);
        Items<ChestType, ChestItemUI>(u, "Chest", (c, t) => c.type = t);
        Items<KeyType, KeyItemUI>(u, "Key", (c, t) => c.type = t);
        PotionUIItem[] potions = Items<PotionType, PotionUIItem>(u, "Potion", (c, t) => c.type = t);
        OtherMagicUIItem[] others = Items<OtherMagicItemType, OtherMagicUIItem>(u, "OtherMagic", (c, t) => c.type = t);
        MagicItemUI[] magics = Items<MagicType, MagicItemUI>(u, "Magic", (c, t) => c.type = t);
        for (int i = 0; i < magics.Length; i++)
        {
            Button b = MakeButton(u, "Craft" + magics[i].type.ToString().Substring(1) + "Button", null);
            // Each craft button has an "active" child that shows and a "deactive" one that starts
            // hidden.
            Go("active", b.transform);
            Go("deactive", b.transform, false);
            CraftButton craft = b.gameObject.AddComponent<CraftButton>();
            // Pieces are chosen by index modulo each array's length. With three books, magic 5
            // would use books[2].
            craft.bookItem = books[i % books.Length];
            craft.potionItem = potions[i % potions.Length];
            craft.otherMagicItem = others[i % others.Length];
            craft.magicItem = magics[i];
        }

        GameObject map = Go("page_map", pages, false);
        MakeText(map.transform, "MapTitle", "Map");
        main.moreGamesObj = Go("MoreGamesPage", pages, false);
        MakeText(main.moreGamesObj.transform, "MoreGamesTitle", "More Games");
        main.getPointsObj = points.gameObject;
        SettingsUI settings = menu.settingsUI = Add<SettingsUI>("SettingsPage", pages, false);
        settings.musicSlider = Add<Slider>("MusicSlider", settings.transform);
        settings.sfxSlider = Add<Slider>("SfxSlider", settings.transform);
        // Bound so that GameStart's "type MusicSlider 0.5" raises OnMusicChanged.
        EngineHost.Bind(settings.musicSlider.onValueChanged, settings.OnMusicChanged);
        EngineHost.Bind(settings.sfxSlider.onValueChanged, settings.OnSfxChanged);

        // Bottom bar: toggle i shows page i.
        BottomToggleGroup bottom = Add<BottomToggleGroup>("BottomToggleGroup", m);
        ToggleGroup group = bottom.gameObject.AddComponent<ToggleGroup>();
        string[] names = { "Main", "GetPoints", "Magic", "Upgrades", "Map", "MoreGames", "Settings" };
        // Seven toggles in names order, Main on; toggle i matches pages[i] below.
        Toggle[] toggles = names.Select((n, i) => MakeToggle(bottom.transform, n + "Toggle", i == 0)).ToArray();
        foreach (Toggle t in toggles) t.group = group;
        bottom.pages = new[] { main.gameObject, points.gameObject, shop.gameObject, upgrades.gameObject, map, main.moreGamesObj, settings.gameObject };
        bottom.miniFullMap = gc.fullMiniMap;
        main.mainToggle = toggles[0];
        main.getPointsToggle = toggles[1];
        main.magicToggle = toggles[2];
        // The main page and the menu share the MoreGames toggle.
        main.moreGamesToggle = menu.moreGamesToggle = toggles[5];
        // The controller holds the Map toggle.
        gc.mapToggle = toggles[4];
    }

    static InAppButton InApp(Transform parent, string name, UnityAction handler)
    {
        // "Pack1" gives BuyPack1Button with a Pack1Price text; the Pack1Points text is made
        // separately.
        InAppButton b = MakeButton(parent, "Buy" + name + "Button", handler).gameObject.AddComponent<InAppButton>();
        b.priceText = MakeText(b.transform, name + "Price");
        return b;
    }

    /// <summary>
    /// The RectTransform is added to the button's own object.
    /// </summary>
    static RectTransform Rt(Button b) { return b.gameObject.AddComponent<RectTransform>(); }

    static void BuildGameUI(GameController gc, GameUI game, MenuUI menu, GameObject miniMapCanvas, KTCamera camera)
    {
        Transform g = game.transform;
        game.menuUI = menu;
        game.inGameMiniMapCanvasObj = miniMapCanvas;
        UIMessagesPanel messages = game.messagesPanel = Add<UIMessagesPanel>("MessagesPanel", g);
        Transform mt = messages.transform;
        messages.messageText = MakeText(mt, "Message");
        messages.helpText = MakeText(mt, "Help");
        messages.adText = MakeText(mt, "AdText");
        messages.instructionsText = MakeText(mt, "Instructions", "Hunt, eat, drink and collect magic items");
        messages.familyAskPopup = TwoButtons(mt, "FamilyAskPopup", "Family");
        game.healthSlider = Meter(g, "Health");
        game.thirstSlider = Meter(g, "Thirst");
        game.hungerSlider = Meter(g, "Hunger");
        game.eatProgressBar = Bar(g, "EatProgress", 0);
        // Stamina starts full; eat and level progress start empty.
        game.staminaSlider = Bar(g, "Stamina", 1);
        game.levelProgressSlider = Bar(g, "LevelProgress", 0);
        game.scoreText = MakeText(g, "Score");
        game.levelTexts = new[] { MakeText(g, "HudLevel") };
        game.currencyText = MakeText(g, "Currency");
        game.leaderboardText = MakeText(g, "Leaderboard");
        game.timeText = MakeText(g, "Timer");
        game.pointsCollectedUI = MakeText(g, "PointsCollected");
        game.chatPanel = Add<ChatUIPanel>("ChatPanel", g);

        game.invincibilityButton = MakeButton(g, "InvincibilityButton", game.OnInvincibilityPressed);
        game.iceBallButton = MakeButton(g, "IceBallButton", game.OnIceBallPressed);
        game.fireballButton = MakeButton(g, "FireballButton", game.OnFireballPressed);
        game.lighteningButton = MakeButton(g, "LighteningButton", game.OnLighteningPressed);
        game.healthButton = MakeButton(g, "HealthButton", game.OnHealthPressed);
        game.poisonButton = MakeButton(g, "PoisonButton", game.OnPoisonPressed);
        game.plasmaButton = MakeButton(g, "PlasmaButton", game.OnPlasmaPressed);
        game.superButton = MakeButton(g, "SuperButton", game.OnSuperPressed);
        game.drinkButton = MakeHold(g, "DrinkButton", game.OnDrinkButtonPressed, game.OnDrinkButtonReleased);
        game.eatButton = MakeHold(g, "EatButton", game.OnEatPressed, game.OnEatReleased);
        game.runButton = MakeHold(g, "RunButton", game.OnDoubleRunPressed, game.OnDoubleRunReleased);
        // Fly is bound straight to GameController, not GameUI.
        MakeHold(g, "FlyButton", gc.StartFly, gc.EndFly);
        game.pickUpButton = MakeButton(g, "PickUpButton", game.OnPickUpPressed);
        game.dropButton = MakeButton(g, "DropButton", game.OnDropDownPressed);
        game.callButton = MakeButton(g, "CallButton", game.OnCallPressed);
        game.chatButton = MakeButton(g, "ChatButton", game.OnChatPressed);
        // QuestsButton has no click handler; MeResetBossesButton has none either and starts
        // hidden.
        game.questsButton = MakeButton(g, "QuestsButton", null);
        game.meResetBossesButton = MakeButton(g, "MeResetBossesButton", null, false);
        Buttons(g, ("MenuButton", game.OnMenuPressed), ("AttackButton", game.OnAttackPressed), ("JumpButton", game.OnJumpPressed),
            ("SpecialAttackButton", game.OnSpecialAttackPressed), ("MapButton", gc.MapPressed), ("CameraButton", camera.SwitchCamera));
        GameQuit quit = game.gameQuitPopup = Add<GameQuit>("GameQuitPopup", g, false);
        MakeText(quit.transform, "QuitQuestion", "Do you want to quit the game?");
        Buttons(quit.transform, ("QuitYesButton", quit.OnYesPressed), ("QuitNoButton", quit.OnNoPressed));
        // QuitButton opens the quit popup; its yes and no buttons act.
        game.gameQuitButton = MakeButton(g, "QuitButton", quit.Show);
        game.twoButtonPopup = TwoButtons(g, "GameTwoButtonPopup", "Game");
        // Hidden after creation, since TwoButtons leaves it active.
        game.twoButtonPopup.gameObject.SetActive(false);
        gc.arrow = Add<BackAndForth>("GuideArrow", g, false);
        // The guide arrow starts both inactive and disabled.
        gc.arrow.enabled = false;
        // Made last and shown; Build then places it at (150, 150).
        gc.joystick = Add<UIJoystick>("Joystick", g);
    }
    #endregion
}
