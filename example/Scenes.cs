/*
 * Builds every scene of the game in code and registers each builder with Player under a scene
 * name. Register must run before any scene loads, because it first fills the static prefab fields
 * through MakePrefabs, and Services and the scene builders read those fields when they run. Each
 * Menu or Level scene puts its own Commons, Sfx, Music and DaInput at the root through Services,
 * then adds its cameras and pages, and a level scene also adds its bases and opponents. Pages hang
 * at height 1000, 100 units apart along x, and most of their visuals get a GUIVisualElement.
 */
using UnityEngine;

/// <summary>
/// The game's prefabs and scenes, built in code as the Unity editor would have saved them: Loader,
/// Menu and Level1..Level18 (one small layout; Game.LevelID is the number in the name). Art is blank:
/// sprites, materials and clips are named placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Filled once by MakePrefabs and read by Services and BuildMenu; each array has four entries,
    /// indexed by eRace, with None included.
    /// </summary>
    static GameObject[] unit_prefabs, arrow_prefabs;
    /// <summary>
    /// The unit, arrow, selection and target prefabs go to both Menu and Level scenes through
    /// Services; path_arrow_prefab and bar_prefab are used only by the level scenes, and unlock_fx
    /// only by the menu's level buttons.
    /// </summary>
    static GameObject selection_prefab, target_prefab, path_arrow_prefab, bar_prefab;
    static GameObject unlock_fx, upgrade_fx, fight_fx, arrow_hit_fx;

    /// <summary>
    /// Name suffixes in eRace order, so races[r] names the prefabs and materials for (eRace)r; for
    /// example, races[2] gives UnitBlue and FactoryBlue.
    /// </summary>
    static readonly string[] races = { "None", "Red", "Blue", "Green" };

    /// <summary>
    /// Program.Start calls this before Application.LoadLevel. Prefabs are made first because the
    /// builders read the static fields only when a scene is built.
    /// </summary>
    public static void Register()
    {
        MakePrefabs();
        Player.AddScene("Loader", BuildLoader);
        Player.AddScene("Menu", BuildMenu);
        // Level1 to Level18 match the 18 LevelButtons that BuildMenu lays out on three pages of
        // six.
        for (int i = 1; i <= 18; i++)
        {
            // Each iteration gets its own copy because a for variable is shared by every lambda;
            // without the copy, each builder would see 19 once the loop had ended.
            int level = i;
            Player.AddScene("Level" + level, () => BuildLevel(level));
        }
    }

    // ---- Building blocks ----

    static GameObject Obj(string name, Transform parent, Vector3 local_position)
    {
        // A null parent leaves the object at the scene root, where local_position is also its
        // world position.
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = local_position;
        return go;
    }

    static SpriteRenderer Sprite(string name, Transform parent, Vector3 local_position, string sprite, float width, float height, Color color)
    {
        // The Sprite here takes only a name and a size in world units, for example 1.6 by 0.8 for
        // a button body.
        SpriteRenderer r = Obj(name, parent, local_position).AddComponent<SpriteRenderer>();
        r.sprite = new Sprite(sprite, new Vector2(width, height));
        r.color = color;
        return r;
    }

    static TextMesh Text(string name, Transform parent, Vector3 local_position, string text)
    {
        TextMesh t = Obj(name, parent, local_position).AddComponent<TextMesh>();
        t.text = text;
        return t;
    }

    static GUIVisualElement Element(GameObject go, bool act_on_children)
    {
        // Group roots such as buttons, frames and bar strips get ActOnChildren true; single
        // sprites and texts get false.
        GUIVisualElement e = go.AddComponent<GUIVisualElement>();
        e.ActOnChildren = act_on_children;
        return e;
    }

    static Material Mat(string name, Color color) { return new Material { name = name, color = color }; }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    /// <summary>A ClickButton: a BoxCollider, a Body sprite and a Label, faded as a group.</summary>
    static ClickButton Button(string name, Transform parent, Vector3 local_position, eButtonID id, string label, string sprite)
    {
        GameObject go = Obj(name, parent, local_position);
        // The collider and the Body sprite share the 1.6 by 0.8 size, so the clickable area
        // matches the drawn one.
        go.AddComponent<BoxCollider>().size = new Vector3(1.6f, 0.8f, 0.2f);
        // The root gets its own GUIVisualElement, separate from those on Body and Label, so
        // GetComponent<GUIVisualElement>() on the button returns this one.
        Element(go, true);
        ClickButton b = go.AddComponent<ClickButton>();
        b.ButtonID = id;
        b.Body = Sprite("Body", go.transform, Vector3.zero, sprite, 1.6f, 0.8f, Color.white);
        Element(b.Body.gameObject, false);
        // The pushed and disabled looks are named after the body sprite with a suffix, for example
        // button_pushed and button_disabled.
        b._Pushed = new Sprite(sprite + "_pushed", new Vector2(1.6f, 0.8f));
        b._Disabled = new Sprite(sprite + "_disabled", new Vector2(1.6f, 0.8f));
        // At z -0.01 the label is just nearer the GUI camera than the body, so it draws on top of
        // it.
        b.Label = Text("Label", go.transform, new Vector3(0, 0, -0.01f), label);
        Element(b.Label.gameObject, false);
        return b;
    }

    static GameObject Fader(Transform page)
    {
        // At z 9 the fader is one unit nearer the camera than page content at 10. Its 20 by 12
        // size covers the roughly 11.3 by 6.3 view of an orthographic size 3.17 at 1280x720, so
        // once enabled it blacks out the whole page.
        SpriteRenderer fader = Sprite("Fader", page, new Vector3(0, 0, 9), "fader", 20f, 12f, Color.black);
        Element(fader.gameObject, false);
        fader.enabled = false;
        return fader.gameObject;
    }

    // A page: its IconGlueMaster puts the GUI camera on it, content 10 units in front. Pages stand
    // high above the level, behind the main camera, which always looks down.
    static T Page<T>(string name, Transform parent, float x, Camera gui_camera) where T : GUIPage
    {
        // Pages are placed at x 0, 100, 200 and so on, far more than one 11.3-unit view apart, so
        // one page's content never enters another page's view.
        GameObject go = Obj(name, parent, new Vector3(x, 1000f, 0f));
        go.AddComponent<IconGlueMaster>().GUICamera = gui_camera;
        return go.AddComponent<T>();
    }

    static void Services(Transform parent)
    {
        GameObject commons = Obj("Commons", parent, Vector3.zero);
        Commons c = commons.AddComponent<Commons>();
        // Every per-level table below has six entries, one more than MaxLevel; RankBanner and
        // UpgradeMenu also get six slots, so these counts must be changed together.
        c.MaxLevel = 5;
        // Arguments are prices, max troops and grow times in that order; for example,
        // FactoryLevels[0] is price 10, max troops 30, grow time 2, and the last entry's price is
        // 0.
        c.FactoryLevels = Levels(new[] { 10, 15, 20, 25, 30, 0 }, new[] { 30, 40, 50, 60, 70, 80 }, new[] { 2f, 1.8f, 1.6f, 1.4f, 1.2f, 1f });
        c.TowerLevels = Levels(new[] { 10, 15, 20, 25, 30, 0 }, new[] { 20, 25, 30, 35, 40, 45 }, new[] { 2f, 2f, 2f, 2f, 2f, 2f });
        c.LabLevels = Levels(new[] { 10, 15, 20, 25, 30, 0 }, new[] { 20, 25, 30, 35, 40, 45 }, new[] { 2f, 2f, 2f, 2f, 2f, 2f });
        c._FactoryDefenseRatio = new[] { 1f, 1.25f, 1.5f, 1.75f, 2f, 2.5f };
        c._TowerDefenseRatio = new[] { 1.5f, 1.75f, 2f, 2.5f, 3f, 3.5f };
        c._LabDefenseRatio = new[] { 1f, 1.25f, 1.5f, 1.75f, 2f, 2.5f };
        c._TowerShootSpeed = new[] { 2f, 1.8f, 1.6f, 1.4f, 1.2f, 1f };
        c._TowerShootDamage = new[] { 1, 2, 3, 4, 5, 6 };
        // Indexed by eRace: gray for None, then red, blue and green.
        c._BannerColors = new[] { Color.gray, Color.red, Color.blue, Color.green };
        c._FactoryMaterials = new Material[4];
        c._TowerMaterials = new Material[4];
        c._LabMaterials = new Material[4];
        // One pass per race; for example, r=2 gives FactoryBlue, TowerBlue and LabBlue, all
        // coloured blue from _BannerColors[2].
        for (int r = 0; r != 4; r++)
        {
            c._FactoryMaterials[r] = Mat("Factory" + races[r], c._BannerColors[r]);
            c._TowerMaterials[r] = Mat("Tower" + races[r], c._BannerColors[r]);
            c._LabMaterials[r] = Mat("Lab" + races[r], c._BannerColors[r]);
        }
        // These read the prefab fields, so MakePrefabs must already have run, which Register
        // ensures.
        c.SelectionPrefab = selection_prefab;
        c.TargetPrefab = target_prefab;
        c.UnitPrefabs = unit_prefabs;
        c._ArrowPrefabs = arrow_prefabs;
        // Both callers pass a null parent, so the particle object sits at the scene root.
        c._SoliderFootParticles = Obj("FootParticles", parent, Vector3.zero).AddComponent<ParticleSystem>();
        c._BaseUpgradeFx = upgrade_fx;
        c._FightFx = fight_fx;
        c._ArrowHit = arrow_hit_fx;
        c.NormalButtonTextColor = Color.white;
        c.PushedButtonTextColor = Color.yellow;
        c.AlertButtonTextColor = Color.red;
        c.UnlockedButtonTextColor = Color.green;

        Sfx sfx = Obj("Sfx", parent, Vector3.zero).AddComponent<Sfx>();
        sfx._Attack = new[] { Clip("attack_1"), Clip("attack_2") };
        sfx._FootstepsRR = new[] { Clip("footstep_1"), Clip("footstep_2"), Clip("footstep_3") };
        sfx._ButtonPush = Clip("button_push");
        sfx._MenuOpen = Clip("menu_open");
        sfx._MenuClose = Clip("menu_close");
        sfx._Fight = Clip("fight");
        sfx._Upgrade = Clip("upgrade");
        sfx._Victory = Clip("victory");
        sfx._YouLoose = Clip("you_lose");
        sfx._MeleeCombat = Clip("melee_combat");
        sfx._ArrowCombat = Clip("arrow_combat");
        sfx._ArrowShoot = Clip("arrow_shoot");
        sfx._ShowTarget = Clip("show_target");

        GameObject music = Obj("Music", parent, Vector3.zero);
        MusicManager m = music.AddComponent<MusicManager>();
        // Two tracks, Track1 and Track2, each starting muted with a clip named music_1 or music_2.
        m.Msx = new AudioSource[2];
        for (int i = 0; i != 2; i++)
        {
            m.Msx[i] = Obj("Track" + (i + 1), music.transform, Vector3.zero).AddComponent<AudioSource>();
            m.Msx[i].clip = Clip("music_" + (i + 1));
            m.Msx[i].mute = true;
        }

        Obj("DaInput", parent, Vector3.zero).AddComponent<DaInput>();
    }

    static UnitLevel[] Levels(int[] prices, int[] max_troops, float[] grow_times)
    {
        // The count comes from prices, so max_troops and grow_times must be at least as long or
        // the indexing throws IndexOutOfRangeException.
        UnitLevel[] levels = new UnitLevel[prices.Length];
        for (int i = 0; i != levels.Length; i++)
            levels[i] = new UnitLevel { UpgradePrice = prices[i], MaxTroops = max_troops[i], GrowTime = grow_times[i] };
        return levels;
    }

    // ---- Prefabs ----

    static GameObject Effect(string name)
    {
        // Each effect is a single 1 by 1 white sprite with no parent, whose object and sprite
        // share the given name.
        return Player.Prefab(() => Sprite(name, null, Vector3.zero, name, 1f, 1f, Color.white).gameObject);
    }

    static void MakePrefabs()
    {
        unlock_fx = Effect("UnlockFx");
        upgrade_fx = Effect("UpgradeFx");
        fight_fx = Effect("FightFx");
        arrow_hit_fx = Effect("ArrowHitFx");
        target_prefab = Effect("TargetMarker");
        path_arrow_prefab = Effect("PathArrow");

        selection_prefab = Player.Prefab(() =>
        {
            // A 4 by 4 ring with an Animator; its BaseSelector uses the ring's own
            // GUIVisualElement as the root element and starts at full alpha.
            SpriteRenderer ring = Sprite("SelectionMarker", null, Vector3.zero, "selection_ring", 4f, 4f, Color.white);
            ring.gameObject.AddComponent<Animator>();
            BaseSelector selector = ring.gameObject.AddComponent<BaseSelector>();
            selector._RootElement = Element(ring.gameObject, false);
            selector._Alpha = 1f;
            return ring.gameObject;
        });

        bar_prefab = Player.Prefab(() =>
        {
            GameObject bar = Obj("Bar", null, Vector3.zero);
            ProgressBar progress = bar.AddComponent<ProgressBar>();
            // The bar is drawn by a BorderedGUI on the same object: 1 by 0.4 in size, with 0.05
            // borders, anchored as LewyCenter.
            progress._Bar = bar.AddComponent<BorderedGUI>();
            progress._Bar.Wymiary = new Vector2(1f, 0.4f);
            progress._Bar.BorderWidth = new Vector2(0.05f, 0.05f);
            progress._Bar.Zaczepienie = BorderedGUI.eZaczepienie.LewyCenter;
            // No MeshRenderer is added here. GetComponent finds one only if adding BorderedGUI
            // brought it; otherwise it returns null and this line throws.
            bar.GetComponent<MeshRenderer>().sharedMaterial = Mat("bar", Color.white);
            progress._ValueTexts = new[] { Text("Value", bar.transform, new Vector3(0, 0, -0.01f), "") };
            return bar;
        });

        unit_prefabs = new GameObject[4];
        arrow_prefabs = new GameObject[4];
        for (int r = 0; r != 4; r++)
        {
            // Copied each iteration so every lambda keeps its own race; using r directly, a
            // builder running after the loop would read races[4] and throw.
            int race = r;
            unit_prefabs[r] = Player.Prefab(() =>
            {
                GameObject unit = Obj("Unit" + races[race], null, Vector3.zero);
                Unit u = unit.AddComponent<Unit>();
                unit.AddComponent<NavMeshAgent>();
                unit.AddComponent<Animator>();
                unit.AddComponent<SphereCollider>().radius = 0.6f;
                UnitFx fx = unit.AddComponent<UnitFx>();
                // Unit parts stack along y: the model at 0.5, the shield pivot at 2 and the troop
                // count at 2.5, with the feet 0.2 to each side.
                fx._FootL = Obj("FootL", unit.transform, new Vector3(-0.2f, 0, 0)).transform;
                fx._FootR = Obj("FootR", unit.transform, new Vector3(0.2f, 0, 0)).transform;
                Obj("Model", unit.transform, new Vector3(0, 0.5f, 0)).AddComponent<MeshRenderer>().sharedMaterial = Mat("Soldier" + races[race], Color.white);
                u._ShieldPivot = Obj("ShieldPivot", unit.transform, new Vector3(0, 2f, 0)).transform;
                TroopsShield shield = u._ShieldPivot.gameObject.AddComponent<TroopsShield>();
                shield._Shield = Sprite("Shield", u._ShieldPivot, Vector3.zero, "unit_shield", 0.3f, 0.3f, Color.white);
                // The unit's _Shield is the very transform of the TroopsShield's sprite, so both
                // refer to one object.
                u._Shield = shield._Shield.transform;
                u._TroopsNoText = Text("TroopsText", unit.transform, new Vector3(0, 2.5f, 0), "0");
                return unit;
            });
            arrow_prefabs[r] = Player.Prefab(() =>
            {
                GameObject arrow = Obj("Arrow" + races[race], null, Vector3.zero);
                arrow.AddComponent<MeshRenderer>().sharedMaterial = Mat("arrow", Color.white);
                Arrow a = arrow.AddComponent<Arrow>();
                // The keys are (0,0), (0.5,0.5) and (1,0) with slopes 2, 0 and -2, so the height
                // rises to 0.5 at the middle of the curve's 0 to 1 span and falls back to 0
                // symmetrically.
                a._FlyHeight = new AnimationCurve(new Keyframe(0f, 0f, 2f, 2f), new Keyframe(0.5f, 0.5f, 0f, 0f), new Keyframe(1f, 0f, -2f, -2f));
                return arrow;
            });
        }
    }

    // ---- Loader ----

    static void BuildLoader()
    {
        // The Loader scene holds only these three objects: no camera, Commons or pages.
        Obj("Loader", null, Vector3.zero).AddComponent<Loader>();
        Obj("UnityAds", null, Vector3.zero).AddComponent<UnityAdsScript>();
        Obj("GoogleAnalytics", null, Vector3.zero).AddComponent<GoogleAnalytics>();
    }

    // ---- Menu ----

    static void BuildMenu()
    {
        // The menu has no separate GUI camera; this main camera at page height is also given to
        // the menu system and to every page.
        GameObject cam = Obj("Main Camera", null, new Vector3(0, 1000f, 0));
        // The tag lets Camera.main return this camera, which Program.Point uses for objects that
        // are not ClickButtons.
        cam.tag = "MainCamera";
        Camera camera = cam.AddComponent<Camera>();
        camera.orthographic = true;
        // An orthographic size of 3.17 gives a view 6.34 units high, about 11.3 wide at 1280x720.
        camera.orthographicSize = 3.17f;

        // Each scene builds its own Commons, Sfx, Music and DaInput at the root.
        Services(null);

        GameObject menu = Obj("MenuSystem", null, Vector3.zero);
        MenuMenuSystem system = menu.AddComponent<MenuMenuSystem>();
        system.GUICamera = camera;

        system.EmptyPage = Page<EmptyPage>("EmptyPage", menu.transform, 0f, camera);

        MenuTitlePage title = Page<MenuTitlePage>("TitlePage", menu.transform, 100f, camera);
        system.TitlePage = title;
        title._Logo = Element(Sprite("Logo", title.transform, new Vector3(0, 1.2f, 10), "logo", 6f, 2f, Color.white).gameObject, false);
        // GetComponent returns the root element that Button created with ActOnChildren, not the
        // ones on Body or Label.
        title._StartButton = Button("StartButton", title.transform, new Vector3(0, -1.2f, 10), eButtonID.StartGame, "Start", "button").GetComponent<GUIVisualElement>();
        title._ValvoRoLogo = Button("RedLogo", title.transform, new Vector3(4.6f, -2.6f, 10), eButtonID.RedLogo, "", "red_logo").GetComponent<GUIVisualElement>();
        title._Fader = Fader(title.transform).GetComponent<GUIVisualElement>();

        MenuSelectLevelPage select = Page<MenuSelectLevelPage>("SelectLevelPage", menu.transform, 200f, camera);
        system.SelectLevelPage = select;
        GameObject frame = Obj("Frame", select.transform, new Vector3(0, 0, 10));
        select._MainRamka = Element(frame, true);
        // At z 0.5 inside the frame, the background sits behind the level buttons at z 0.
        Element(Sprite("FrameBackground", frame.transform, new Vector3(0, 0, 0.5f), "frame", 10f, 5.5f, Color.white).gameObject, false);
        select.Pages = new GameObject[3];
        for (int p = 0; p != 3; p++)
        {
            select.Pages[p] = Obj("Page" + (p + 1), frame.transform, Vector3.zero);
            for (int i = 0; i != 6; i++)
            {
                // Levels run 1 to 18 across the pages. For example, p=1, i=4 gives level 11 at x
                // -2.4+2.4*(4%3)=0 and y -0.9, the middle of the bottom row in a 3 by 2 grid.
                int level = p * 6 + i + 1;
                ClickButton b = Button("Level" + level, select.Pages[p].transform, new Vector3(-2.4f + 2.4f * (i % 3), i < 3 ? 0.9f : -0.9f, 0), eButtonID.LevelSelector, level.ToString(), "level");
                LevelButton lb = b.gameObject.AddComponent<LevelButton>();
                lb._LevelID = level;
                lb._UnlockFXPrefab = unlock_fx;
            }
        }
        // The prev and next buttons sit at x ±4.4, just inside the 10-unit-wide frame background.
        select._PrevButton = Button("PrevButton", frame.transform, new Vector3(-4.4f, 0, 0), eButtonID.PrevLevel, "<", "arrow").GetComponent<GUIVisualElement>();
        select._NextButton = Button("NextButton", frame.transform, new Vector3(4.4f, 0, 0), eButtonID.NextLevel, ">", "arrow").GetComponent<GUIVisualElement>();
        select._Fader = Fader(select.transform).GetComponent<GUIVisualElement>();
    }

    // ---- Levels ----

    static void BuildLevel(int level_id)
    {
        // The level camera sits 25 up and 18 back from the origin, looking at it. Delta repeats
        // that offset, and _MinMax spans x -15 to 15 and z -10 to 10, an area that holds every
        // base built below.
        GameObject cam = Obj("Main Camera", null, new Vector3(0, 25f, -18f));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().fieldOfView = 60f;
        cam.transform.LookAt(Vector3.zero);
        CameraControl control = cam.AddComponent<CameraControl>();
        control.Delta = new Vector3(0, 25f, -18f);
        control._MinMax = new Bounds(Vector3.zero, new Vector3(30f, 0f, 20f));

        // A separate orthographic GUI camera at page height with the menu camera's size; the pages
        // and GameGUI use it, while the main camera shows the field.
        GameObject gui = Obj("GUI Camera", null, new Vector3(0, 1000f, 0));
        Camera gui_camera = gui.AddComponent<Camera>();
        gui_camera.orthographic = true;
        gui_camera.orthographicSize = 3.17f;

        Game game = Obj("Game", null, Vector3.zero).AddComponent<Game>();
        game.PlayerRace = eRace.Red;
        // Every level builds this same layout, and only LevelID differs; for example, Level7 gets
        // 7.
        game.LevelID = level_id;

        Services(null);

        Obj("GameGUI", null, Vector3.zero).AddComponent<GameGUI>().GUICamera = gui_camera;

        GameObject path = Obj("MovePath", null, Vector3.zero);
        path.AddComponent<NavMeshAgent>();
        path.AddComponent<RNS>();
        path.AddComponent<MovePath>().ArrowPrefab = path_arrow_prefab;

        // Red, the player's race, starts with 20 troops against blue's 10, plus a neutral lab and
        // a blue tower with 5 each.
        Base red = MakeBase("RedFactory", new Vector3(-12, 0, -6), eBaseType.Factory, eRace.Red, 20);
        Base blue = MakeBase("BlueFactory", new Vector3(12, 0, 6), eBaseType.Factory, eRace.Blue, 10);
        MakeBase("NeutralLab", new Vector3(-12, 0, 8), eBaseType.Lab, eRace.None, 5);
        Base tower = MakeBase("BlueTower", new Vector3(0, 0, 0), eBaseType.Tower, eRace.Blue, 5);
        // Only the tower gets a Tower component, with its Bow 3 units above the base.
        tower.gameObject.AddComponent<Tower>()._Bow = Obj("Bow", tower.transform, new Vector3(0, 3f, 0)).transform;

        Obj("AI", null, Vector3.zero).AddComponent<AI>()._Race = eRace.Blue;

        Desant desant = Obj("Desant", null, new Vector3(16, 0, -6)).AddComponent<Desant>();
        desant._Race = eRace.Blue;
        desant._TroopsNo = 5;
        desant._Delay = 3f;
        desant._Target = blue;

        // This Console is the game's component, not System.Console; an unqualified Console in
        // Program would bind to this class.
        Obj("Console", null, Vector3.zero).AddComponent<Console>();

        GameObject menu = Obj("GameMenu", null, Vector3.zero);
        GameMenuSystem system = menu.AddComponent<GameMenuSystem>();
        system.GUICamera = gui_camera;

        // The game pages use the menu's spacing, from x 0 to 500 at height 1000.
        StartGamePage start = Page<StartGamePage>("StartGamePage", menu.transform, 0f, gui_camera);
        system.StartGamePage = start;
        start._Tlo = Backdrop(start.transform, "StartBackground");
        start._StartButton = Banner(start.transform, "FightBanner");

        GamePage page = Page<GamePage>("GamePage", menu.transform, 100f, gui_camera);
        system.GamePage = page;
        ClickButton pause = Button("PauseButton", page.transform, new Vector3(0, 0, 10), eButtonID.PauseGame, "II", "pause");
        page._PauseButton = pause.GetComponent<GUIVisualElement>();
        // Glued at (0,0), the top left, with the button's own 1.6 by 0.8 size.
        Glue(pause.gameObject, 0f, 0f, 1.6f, 0.8f);
        GameObject bars = Obj("TroopsBarBackground", page.transform, new Vector3(0, 0, 10));
        page._TroopsBarBkg = Element(bars, true);
        // (0.5,0) centres the bar strip on the top edge of the view.
        Glue(bars, 0.5f, 0f, 6f, 0.6f);
        Element(Sprite("BarsBackground", bars.transform, new Vector3(0, 0, 0.1f), "bars_background", 6f, 0.6f, Color.white).gameObject, false);
        TroopsBars troops = Obj("TroopsBars", bars.transform, new Vector3(0, 0, 0)).AddComponent<TroopsBars>();
        // At 5.6 by 0.4, the bars leave 0.2 of the 6 by 0.6 background on each axis, or 0.1 per
        // side.
        troops._Bounds = new Bounds(Vector3.zero, new Vector3(5.6f, 0.4f, 0f));
        troops._BarPrefab = bar_prefab;
        troops.BarColorRed = Color.red;
        troops.BarColorGreen = Color.green;
        troops.BarColorBlue = Color.blue;
        page._TroopsBar = troops;
        page._UpgradeMenu = MakeUpgradeMenu(page.transform);

        PausePage pause_page = Page<PausePage>("PausePage", menu.transform, 200f, gui_camera);
        system.PausePage = pause_page;
        GameObject box = Obj("PauseBox", pause_page.transform, new Vector3(0, 0, 10));
        pause_page._BoxBkg = Element(box, true);
        Element(Sprite("BoxBackground", box.transform, new Vector3(0, 0, 0.1f), "pause_box", 4f, 4f, Color.white).gameObject, false);
        // No reference to these three buttons is kept; each is identified only by its eButtonID.
        Button("ResumeButton", box.transform, new Vector3(0, 1.2f, 0), eButtonID.ResumeGame, "Resume", "button");
        Button("RestartButton", box.transform, new Vector3(0, 0, 0), eButtonID.RestartGame, "Restart", "button");
        Button("ExitButton", box.transform, new Vector3(0, -1.2f, 0), eButtonID.ExitToMenu, "Exit", "button");
        pause_page._Fader = Fader(pause_page.transform).GetComponent<GUIVisualElement>();

        GameWonPage won = Page<GameWonPage>("GameWonPage", menu.transform, 300f, gui_camera);
        system.GameWonPage = won;
        won._Tlo = Backdrop(won.transform, "WonBackground");
        won._Banner = Banner(won.transform, "VictoryBanner");

        GameLostPage lost = Page<GameLostPage>("GameLostPage", menu.transform, 400f, gui_camera);
        system.GameLostPage = lost;
        lost._Tlo = Backdrop(lost.transform, "LostBackground");
        lost._Banner = Banner(lost.transform, "DefeatBanner");

        system.EmptyPage = Page<EmptyPage>("GameEmptyPage", menu.transform, 500f, gui_camera);
    }

    // A full-screen background and a banner in front of it, on a page that plays by itself.
    static GUIVisualElement Backdrop(Transform page, string name)
    {
        // At z 10.5, the backdrop is half a unit behind the banner at 10; its 20 by 12 size fills
        // the view.
        return Element(Sprite(name, page, new Vector3(0, 0, 10.5f), name, 20f, 12f, Color.black).gameObject, false);
    }

    static GUIVisualElement Banner(Transform page, string name)
    {
        return Element(Sprite(name, page, new Vector3(0, 0, 10), name, 5f, 1.5f, Color.white).gameObject, false);
    }

    // Anchored in the GUI camera's view: ParentDelta (0,0) is the top left, (1,1) the bottom right.
    static void Glue(GameObject go, float x, float y, float width, float height)
    {
        IconGlue glue = go.AddComponent<IconGlue>();
        glue.ParentDelta = new Vector2(x, y);
        glue.VirtualBounds = new Bounds(Vector3.zero, new Vector3(width, height, 0f));
    }

    static Base MakeBase(string name, Vector3 position, eBaseType type, eRace race, int troops)
    {
        GameObject go = Obj(name, null, position);
        // A 4 by 3 by 4 collider surrounds each base.
        go.AddComponent<BoxCollider>().size = new Vector3(4f, 3f, 4f);
        Base b = go.AddComponent<Base>();
        go.AddComponent<AICost>();
        b._Type = type;
        b._Race = race;
        b._StartTroops = troops;
        // The gate is 3 units toward -z, the side the level camera looks from, and _Spawn is the
        // same transform.
        b._Gate = Obj("Gate", go.transform, new Vector3(0, 0, -3f)).transform;
        b._Spawn = b._Gate;
        b._TroopsNoText = Text("TroopsText", go.transform, new Vector3(0, 4f, 0), "");
        b._ShieldPivot = Obj("ShieldPivot", go.transform, new Vector3(0, 3.5f, 0)).transform;
        TroopsShield shield = b._ShieldPivot.gameObject.AddComponent<TroopsShield>();
        shield._Shield = Sprite("Shield", b._ShieldPivot, Vector3.zero, "base_shield", 0.4f, 0.4f, Color.white);
        b._Shield = shield._Shield.gameObject;
        b._RankBanner = Obj("RankBanner", go.transform, new Vector3(0, 5f, 0)).AddComponent<RankBanner>();
        // Six rank sprites, 0.5 apart from x -1.25 to 1.25, as many as the entries in each Commons
        // level table.
        b._RankBanner._Ranks = new SpriteRenderer[6];
        for (int i = 0; i != 6; i++)
            b._RankBanner._Ranks[i] = Sprite("Rank" + (i + 1), b._RankBanner.transform, new Vector3(-1.25f + 0.5f * i, 0, 0), "rank", 0.4f, 0.4f, Color.white);
        b._BuildingModel = Obj("Model", go.transform, new Vector3(0, 1.5f, 0));
        // The model gets no material here; Commons holds one for each base type and race.
        b._BuildingModel.AddComponent<MeshRenderer>();
        return b;
    }

    static UpgradeMenu MakeUpgradeMenu(Transform page)
    {
        GameObject go = Obj("UpgradeMenu", page, new Vector3(0, 0, 10));
        Element(go, true);
        // (1,1) anchors the upgrade menu at the bottom right of the view.
        Glue(go, 1f, 1f, 3f, 2.4f);
        UpgradeMenu menu = go.AddComponent<UpgradeMenu>();
        Element(Sprite("UpgradeBackground", go.transform, new Vector3(0, 0, 0.1f), "upgrade_background", 3f, 2.4f, Color.white).gameObject, false);
        menu._LevelsBar = new GameObject[6];
        for (int i = 0; i != 6; i++)
            menu._LevelsBar[i] = Element(Sprite("LevelBar" + (i + 1), go.transform, new Vector3(-1.25f + 0.5f * i, 0.8f, 0), "level_bar", 0.4f, 0.3f, Color.white).gameObject, false).gameObject;
        menu._UpgradeButton = Button("UpgradeButton", go.transform, new Vector3(0, -0.7f, 0), eButtonID.UpgradeButton, "Upgrade", "button");
        menu._CostText = Text("CostText", go.transform, new Vector3(-0.7f, 0.1f, 0), "");
        Element(menu._CostText.gameObject, false);
        menu._UnitsText = Text("UnitsText", go.transform, new Vector3(0.7f, 0.1f, 0), "");
        Element(menu._UnitsText.gameObject, false);
        return menu;
    }
}
