/*
 * Builds each scene's objects in code when the engine asks for a build index. Build adds the start
 * object for index 0 or the first scene, then picks the title, map, outro, intro or house builder.
 * Every builder calls Common first, which fills the static manager and ui fields that Menu, Player
 * and House then use, so that order is required. House places walls, items and actors from the
 * character grid in Layout, turning each character's tile into world coordinates through Tiles and
 * At. Objects are wired together by setting their public fields right after creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// What Unity's scenes would hold, built in code for each build index. Blank sprites and silent
/// clips stand in for the art and sound.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Set for the first scene started: it gets the start object, as the title scene has.
    /// </summary>
    public static bool Boot;

    /// <summary>
    /// The house, rows from the top: # wall, P player, E exit, T table, B block, X pressure plate,
    /// K cookie container (shown by the plate), C container with the key, D locked door, L light
    /// switch, o lamp, S sleeper, g gift, G guard, N noise maker, u puppy, w window light.
    /// </summary>
    public static readonly string[] Layout =
    {
        "################",
        "#.S..g.#.....uw#",
        "#..o...#....G..#",
        "#......D.......#",
        "#C.L...#.......#",
        "#.....g#.......#",
        "#..B...#.......#",
        "#T....K#.N.....#",
        "#P...X.#.......#",
        "###E############",
    };

    /// <summary>
    /// Every start object created shares this one fonts object.
    /// </summary>
    static readonly GameLocalization.Fonts Fonts = new GameLocalization.Fonts
    {
        m_EnglishFont = new TMP_FontAsset { name = "english" },
        m_JapaneseFont = new TMP_FontAsset { name = "japanese" }
    };

    /// <summary>
    /// Joins every animation state with every direction by an underscore, states outer. These are
    /// the clip names the player, block, guard and map player animate with.
    /// </summary>
    static readonly string[] EntityClips = (from a in Enum.GetNames(typeof(Entity.animState))
                                            from d in Enum.GetNames(typeof(Entity.directionState))
                                            select a + "_" + d).ToArray();

    /// <summary>
    /// Common sets these and the builders after it read them; each scene build overwrites both.
    /// </summary>
    static GameManager manager;
    static UIController ui;

    public static void Build(int index)
    {
        SceneController.scenes scene = (SceneController.scenes)index;
        // Boot is cleared right after this, so later loads get a start object only at index 0.
        if (index == 0 || Boot)
            Make("Startup").AddComponent<Startup>().Fonts = Fonts;
        Boot = false;
        switch (scene)
        {
            case SceneController.scenes.Startup:
                Title();
                break;
            case SceneController.scenes.map:
                Map();
                break;
            case SceneController.scenes.OUTRO:
                Outro();
                break;
            case SceneController.scenes.INTRO:
                Intro();
                break;
            // Any scene value not named above is a house, and only darkhouse is built dark.
            default:
                House(scene == SceneController.scenes.darkhouse);
                break;
        }
    }

    /// <summary>
    /// The centres, in world units, of the layout's tiles marked c.
    /// </summary>
    public static IEnumerable<Vector2> Tiles(char c)
    {
        // Rows are read top down but y grows upward, so row r maps to y = (rows − 1 − r)·16 + 8.
        // With ten rows, P at row 8, column 1 yields (24,24), and G at row 2, column 12 yields
        // (200,120).
        for (int row = 0; row < Layout.Length; row++)
            for (int x = 0; x < Layout[row].Length; x++)
                if (Layout[row][x] == c)
                    yield return new Vector2(x * 16 + 8, (Layout.Length - 1 - row) * 16 + 8);
    }

    public static Vector2 At(char c)
    {
        // A character missing from the layout makes First throw. When several tiles match, the
        // topmost, then leftmost, is used.
        return Tiles(c).First();
    }

    static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        // Position is reset locally after parenting, so a child sits on its parent's origin and a
        // root object on the world origin until a caller moves it.
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        // The component comes from the constructor's type list, so GetComponent finds the one just
        // made.
        return Make(name, parent, typeof(T)).GetComponent<T>();
    }

    static GameObject Prefab(string name)
    {
        GameObject go = Make(name, null, typeof(SpriteRenderer));
        // The sprite is named like the object.
        go.GetComponent<SpriteRenderer>().sprite = new Sprite(name);
        Engine.MakeAsset(go);
        return go;
    }

    static RetroAnimationGroup Clips(params string[] names)
    {
        RetroAnimationGroup group = new RetroAnimationGroup();
        foreach (string n in names)
            group.Animations.Add(new RetroAnimation { name = n, Loop = true, Frames = { new Sprite(n) } });
        return group;
    }

    static RetroAnimator Animator(string name, Vector2 position, params string[] clips)
    {
        GameObject go = Make(name, null, typeof(SpriteRenderer));
        go.transform.position = position;
        RetroAnimator anim = go.AddComponent<RetroAnimator>();
        anim.Animations = Clips(clips);
        return anim;
    }

    /// <summary>
    /// A solid on a tile, with its sprite, collider and, given clip names, its animator.
    /// </summary>
    static T Thing<T>(string name, Vector2 position, params string[] clips) where T : Solid
    {
        GameObject go = Make(name, null, typeof(SpriteRenderer), typeof(BoxCollider2D));
        go.transform.position = position;
        go.GetComponent<SpriteRenderer>().sprite = new Sprite(name);
        // With no clip names no RetroAnimator is added, so the Entity branch below leaves anim
        // null. The caller adds one where needed, as House does for the sleeper.
        if (clips.Length > 0)
            go.AddComponent<RetroAnimator>().Animations = Clips(clips);
        // The solid is added last, after the sprite, collider and animator it will hold are in
        // place.
        T solid = go.AddComponent<T>();
        solid.rend = go.GetComponent<SpriteRenderer>();
        solid.col = go.GetComponent<BoxCollider2D>();
        // Only entities get the animator reference.
        if (solid is Entity entity)
            entity.anim = go.GetComponent<RetroAnimator>();
        return solid;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string key = "")
    {
        GameObject go = Make(name, parent, typeof(RectTransform), typeof(TextMeshProUGUI));
        // An empty key gives plain text with no LocalizedText. A given key attaches LocalizedText
        // with that key.
        if (key != "")
            go.AddComponent<LocalizedText>().m_Key = key;
        return go.GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// The options are made first, so that their labels are filled before the menu starts.
    /// </summary>
    static PauseMenu Menu(string name, PauseMenu.eMenuType type, bool back, params string[] keys)
    {
        // Each option text is created at the root, keyed by its own localisation key, and
        // reparented below.
        List<MenuOption> options = keys.Select(k => Text(k, null, k).gameObject.AddComponent<MenuOption>()).ToList();
        GameObject go = Make(name, ui.transform, typeof(RectTransform));
        // The menu stays inactive while being built, so the PauseMenu added below does not wake
        // before its options, type and back flag are set. Callers activate the menus that show at
        // once.
        go.SetActive(false);
        foreach (MenuOption option in options)
        {
            option.text = option.GetComponent<TextMeshProUGUI>();
            option.transform.parent = go.transform;
            // Only the first option is passed true.
            option.setActive(option == options[0]);
        }
        PauseMenu menu = go.AddComponent<PauseMenu>();
        menu.Options = options;
        menu.menuType = type;
        // disableBack is the inverse of back, so passing false blocks backing out.
        menu.disableBack = !back;
        return menu;
    }

    /// <summary>
    /// Every scene's managers, camera, screen effect, text box and fader.
    /// </summary>
    static void Common(SoundManager.MusicTrack music)
    {
        // Common must run before any builder touches manager or ui, and both statics are replaced
        // here.
        manager = Add<GameManager>("GameManager");
        manager.Music = music;
        manager.UIAssets = new[] { Prefab("alert"), Prefab("curious") };
        SoundManager sound = Add<SoundManager>("SoundManager");
        // Makes one clip per sound type, in enum order, named after it.
        sound.Sounds = Enum.GetNames(typeof(SoundManager.SoundType)).Select(n => new AudioClip(n, 0.3f)).ToList();
        // The jingles after a win or a catch have no intro and play once.
        sound.Music = Enum.GetValues(typeof(SoundManager.MusicTrack)).Cast<SoundManager.MusicTrack>().Select(t => t < SoundManager.MusicTrack.win
            ? new MusicFile { intro = new AudioClip(t + "_intro", 2), loop = new AudioClip(t + "_loop", 8) }
            : new MusicFile { loop = new AudioClip(t.ToString(), 3), repeat = false }).ToList();
        Add<SceneController>("SceneController");
        Add<InputManager>("InputManager");
        GameObject camera = Make("Camera", null, typeof(Camera), typeof(FixedCameraAspectRatio), typeof(CameraController));
        // The screen effect sits on the camera, where House also puts the lighting.
        manager.tvEffect = camera.AddComponent<CRTPostProcess>();
        ui = Add<UIController>("Canvas");
        ui.fader = Make("Fader", ui.transform, typeof(RectTransform), typeof(Image), typeof(Fader)).GetComponent<Fader>();
        ui.fader.image = ui.fader.GetComponent<Image>();
        // The fader starts clear; Outro sets it opaque.
        ui.fader.image.color = new Color(0, 0, 0, 0);
        ui.textbox = Make("Textbox", ui.transform, typeof(RectTransform));
        // The textbox text has no key, so it stays empty until something writes to it.
        ui.textboxText = Text("TextboxText", ui.textbox.transform);
        platformswitcher glyph = Make("ConfirmGlyph", ui.textbox.transform, typeof(RectTransform), typeof(Image)).AddComponent<platformswitcher>();
        glyph.abutton = new Sprite("a_button");
        glyph.bbutton = new Sprite("b_button");
        glyph.assignment = platformswitcher.function.confirm;
        // The textbox is hidden at start, and Cutscene.WaitForText waits only while it is active.
        ui.textbox.SetActive(false);
    }

    static GameObject Options()
    {
        // The map and the houses share this builder. Unlike the title menus, it allows backing
        // out.
        return Menu("OptionsMenu", PauseMenu.eMenuType.Options, true, "OPTIONS_EFFECTS_ON", "OPTIONS_LANGUAGE").gameObject;
    }

    static void Title()
    {
        Common(SoundManager.MusicTrack.theme);
        // The title menu allows no back, is shown at once and is handed to menuCheckPlatform.
        PauseMenu menu = Menu("TitleMenu", PauseMenu.eMenuType.Pause, false, "MENU_OPTION_NEW_GAME", "MENU_OPTION_CONTINUE", "LANGUAGE", "MENU_OPTION_QUIT_GAME");
        menu.gameObject.SetActive(true);
        menu.gameObject.AddComponent<menuCheckPlatform>().menu = menu;
    }

    /// <summary>
    /// The intro has only the way on to the map, as the win screen has.
    /// </summary>
    static void Intro()
    {
        Common(SoundManager.MusicTrack.theme);
        // This menu is shown at once with back disabled.
        Menu("IntroMenu", PauseMenu.eMenuType.Pause, false, "PAUSE_MAP").gameObject.SetActive(true);
    }

    static T Node<T>(string name, float x, float y) where T : MapNode
    {
        GameObject go = Make(name, null, typeof(SpriteRenderer));
        go.transform.position = new Vector3(x, y);
        T node = go.AddComponent<T>();
        // Screen prints this name, and path objects are named from it.
        node.Name = name;
        return node;
    }

    static MapHouse House(string name, SceneController.scenes stage, MapHouse.Zone zone, float x, float y)
    {
        MapHouse house = Node<MapHouse>(name, x, y);
        house.Stage = stage;
        house.zone = zone;
        house.rend = house.GetComponent<SpriteRenderer>();
        // The house sprite shows first; HouseComplete is its other sprite.
        house.HouseSprite = house.rend.sprite = new Sprite("house");
        house.HouseComplete = new Sprite("house_complete");
        return house;
    }

    /// <summary>
    /// Exits are indexed north, east, south, west.
    /// </summary>
    static void Path(MapNode node1, int exit1, MapNode node2, int exit2, params Vector2[] bends)
    {
        // One path object links both nodes, so both exits refer to the same path. The bends are
        // the corners between the nodes.
        MapPath path = Add<MapPath>(node1.Name + " - " + node2.Name);
        path.node1 = node1;
        path.node2 = node2;
        path.nodes = bends;
        node1.Exits[exit1] = path;
        node2.Exits[exit2] = path;
    }

    static void Map()
    {
        Common(SoundManager.MusicTrack.overworld);
        ui.stageLabel = Text("StageLabel", ui.transform);
        ui.minimap = Make("Minimap", ui.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        // Makes one minimap sprite per zone, in Zone enum order, named after the zone.
        ui.zoneMaps = Enum.GetNames(typeof(MapHouse.Zone)).Select(z => new Sprite("minimap_" + z)).ToArray();
        // The minimap starts hidden.
        ui.minimap.gameObject.SetActive(false);
        ui.pauseMenu = Menu("PauseMenu", PauseMenu.eMenuType.Map, true, "PAUSE_RESUME", "PAUSE_OPTIONS", "PAUSE_QUIT").gameObject;
        ui.optionsMenu = Options();

        // Nodes are placed in world units: the crossroads sits 64 right of the first house, and
        // the warp 64 below the crossroads.
        MapHouse santa = House("Santa's House", SceneController.scenes.santashouse, MapHouse.Zone.bushlands, 0, 0);
        MapNode crossroads = Node<MapNode>("Crossroads", 64, 0);
        MapHouse strange = House("Strange House", SceneController.scenes.strangehouse, MapHouse.Zone.bushlands, 112, 48);
        MapNode warp = Node<MapNode>("Warp", 64, -64);
        MapNode shore = Node<MapNode>("Far Shore", 200, -64);
        MapHouse dark = House("Dark House", SceneController.scenes.darkhouse, MapHouse.Zone.sandzone, 200, 0);
        MapHouse outro = House("Outro", SceneController.scenes.OUTRO, MapHouse.Zone.sandzone, 264, 0);
        // The warp's TeleportNode points to the far shore, which links two groups of nodes that
        // share no path.
        warp.gameObject.AddComponent<TeleportNode>().Destination = shore;
        // The first house's east exit meets the crossroads' west exit.
        Path(santa, 1, crossroads, 3);
        // The bend at (112,0) runs the path east, then north to the house at (112,48).
        Path(crossroads, 1, strange, 2, new Vector2(112, 0));
        Path(crossroads, 2, warp, 0);
        // The shore's north exit meets the dark house's south, and the dark house's east exit
        // meets the outro's west.
        Path(shore, 0, dark, 2);
        Path(dark, 1, outro, 3);
        Add<PathRender>("PathRender").plusSymbol = new Sprite("plus");

        MapPlayer player = Make("MapPlayer", null, typeof(SpriteRenderer)).AddComponent<MapPlayer>();
        player.rend = player.GetComponent<SpriteRenderer>();
        player.anim = player.gameObject.AddComponent<RetroAnimator>();
        player.anim.Animations = Clips(EntityClips);
        // The map player starts on the first house.
        player.CurrentNode = santa;
    }

    static Player Player(Vector2 position)
    {
        Player player = Thing<Player>("Player", position, EntityClips);
        // This uses ui, so Common must already have run.
        player.staminaDisplay = Make("Stamina", ui.transform, typeof(RectTransform), typeof(Image)).AddComponent<StaminaDisplay>();
        player.lightMesh = Make("PlayerLight", player.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        player.deathLightSprite = new Texture { name = "death_light" };
        player.discardedGift = Prefab("discarded_gift").GetComponent<SpriteRenderer>();
        // Hiding plays once and goes on to standing hidden, as the game's art does.
        List<RetroAnimation> clips = player.anim.Animations.Animations;
        foreach (RetroAnimation clip in clips.Where(c => c.name.StartsWith("concealing_")))
        {
            clip.Loop = false;
            // A concealing clip stops looping and hands over to the concealed_idle clip with the
            // same suffix, e.g. concealing_X to concealed_idle_X. Where no match exists Find
            // yields null, and RetroAnimator then holds the last frame.
            clip.Transition = clips.Find(c => c.name == clip.name.Replace("concealing", "concealed_idle"));
        }
        return player;
    }

    static void House(bool dark)
    {
        Common(SoundManager.MusicTrack.delivery);
        // stageInfo is set on the manager as well as kept locally as info.
        StageInfo info = manager.stageInfo = Add<StageInfo>("StageInfo");
        info.dark = dark;
        info.Lighting = manager.tvEffect.gameObject.AddComponent<LightingPostProcess>();
        // Dark houses start at 0.6 shadow alpha; others start fully lit.
        info.Lighting.shadowAlpha = dark ? 0.6f : 0f;
        // The KeyManager starts with no keys.
        Add<KeyManager>("KeyManager").Keys = new List<string>();
        Add<BuildNumber>("BuildNumber");
        ui.pauseMenu = Menu("PauseMenu", PauseMenu.eMenuType.Pause, true, "PAUSE_RESUME", "PAUSE_RESTART", "PAUSE_MAP", "PAUSE_OPTIONS", "PAUSE_QUIT").gameObject;
        ui.optionsMenu = Options();
        // The game-over and win menus allow no back.
        ui.gameOverMenu = Menu("GameOverMenu", PauseMenu.eMenuType.GameOver, false, "PAUSE_RESTART", "PAUSE_MAP", "PAUSE_QUIT").gameObject;
        Text("GameOverTitle", ui.gameOverMenu.transform, "GAME_OVER");
        ui.winScreen = Menu("WinScreen", PauseMenu.eMenuType.Pause, false, "PAUSE_MAP").gameObject;
        Text("WinTitle", ui.winScreen.transform, "WIN_TITLE");
        ui.winTime = Text("WinTime", ui.winScreen.transform);
        ui.winBonus = Text("WinBonus", ui.winScreen.transform);

        GameObject grid = Make("Grid", null, typeof(Grid));
        Tilemap collision = Make("COLLISION", grid.transform, typeof(Tilemap)).GetComponent<Tilemap>();
        Tile wall = new Tile("wall");
        foreach (Vector2 tile in Tiles('#'))
        {
            // The cell is the tile centre over 16, truncated: centre (8,8) becomes cell (0,0), and
            // (24,152) becomes (1,9). Each wall also gets its own collider at its centre.
            collision.SetTile(new Vector3Int((int)tile.x / 16, (int)tile.y / 16, 0), wall);
            Make("Wall", collision.transform, typeof(BoxCollider2D)).transform.position = tile;
        }
        // PathGrid is added only after every wall is in place.
        grid.AddComponent<PathGrid>();

        Player(At('P'));
        Thing<Exit>("Exit", At('E'));
        Thing<Solid>("Table", At('T')).gameObject.AddComponent<Snap>();
        // Entity clips are passed so the block gets an animator.
        Thing<PushableSolid>("Block", At('B'), EntityClips);
        Container cookies = Thing<Container>("CookieJar", At('K'));
        cookies.Item = "ITEM_NAME_COOKIES";
        PressurePlate plate = Thing<PressurePlate>("PressurePlate", At('X'));
        // The plate's target is set before the jar is deactivated, so the jar appears only once
        // the plate enables it.
        plate.toEnable = cookies.gameObject;
        plate.triggeredSprite = new Sprite("plate_down");
        cookies.gameObject.SetActive(false);
        Container chest = Thing<Container>("Chest", At('C'));
        chest.Item = "ITEM_NAME_KEY";
        foreach (Container c in new[] { cookies, chest })
        {
            // The closed sprite is the one Thing gave, named after the object.
            c.ClosedSprite = c.rend.sprite;
            c.OpenedSprite = new Sprite("opened");
        }
        Door door = Thing<Door>("Door", At('D'));
        // This is the same item name the chest holds, so that key opens this door.
        door.KeyName = "ITEM_NAME_KEY";
        door.Description = "DOOR_LOCKED";
        door.OpenMessage = "DOOR_OPENED";

        RetroAnimator lamp = Animator("Lamp", At('o'));
        lamp.GetComponent<SpriteRenderer>().sprite = new Sprite("lamp", 48, 48);
        lamp.gameObject.AddComponent<CircleLight>();
        lamp.gameObject.AddComponent<FlickerScale>();
        // The lamp starts lit only in a light house.
        lamp.gameObject.SetActive(!dark);
        LightSwitch lightSwitch = Thing<LightSwitch>("LightSwitch", At('L'));
        lightSwitch.OnSprite = new Sprite("switch_on");
        lightSwitch.OffSprite = new Sprite("switch_off");
        lightSwitch.Light = lamp.gameObject;
        // In a dark house the switch has no lighting effect to change, only the lamp object.
        lightSwitch.PostProcessLight = dark ? null : info.Lighting;
        RetroAnimator window = Animator("Window", At('w'));
        window.GetComponent<SpriteRenderer>().sprite = new Sprite("window", 16, 32);
        window.gameObject.AddComponent<RectLight>();

        Sleeper sleeper = Thing<Sleeper>("Sleeper", At('S'));
        // Thing was given no clips here, so the animator is added now with the sleep and alert
        // clips.
        sleeper.anim = sleeper.gameObject.AddComponent<RetroAnimator>();
        sleeper.anim.Animations = Clips("sleep", "_alert");
        foreach (Vector2 gift in Tiles('g'))
            Thing<GiftTarget>("Gift", gift).PresentSprites = new[] { new Sprite("present") };

        Patrol guard = Thing<Patrol>("Guard", At('G'), EntityClips);
        // The guard waits 3 seconds facing down at its start (200,120). It then walks two tiles
        // (32 units) down to (200,88) and faces up for 1 second.
        guard.Actions = new List<Action>
        {
            new Action { MoveTo = At('G'), Facing = Action.facingDirection.down, Pause = 3 },
            new Action { MoveTo = At('G') + new Vector2(0, -32), Facing = Action.facingDirection.up, Pause = 1 }
        };
        LineOfSight sight = Make("LineOfSight", guard.transform, typeof(MeshFilter), typeof(MeshRenderer)).AddComponent<LineOfSight>();
        sight.owner = guard;
        sight.apertureAngle = 40;
        // 48 units is three tiles.
        sight.maxSightDistance = 48;
        sight.iterations = 4;
        Thing<NoiseMaker>("NoiseMaker", At('N'));
        RetroAnimator puppy = Animator("Puppy", At('u'), "sleep", "yawn");
        // The puppy gets the animator built with its clips.
        puppy.gameObject.AddComponent<Puppy>().anim = puppy;
    }

    static void Outro()
    {
        Common(SoundManager.MusicTrack.theme);
        // The outro starts behind an opaque fader.
        ui.fader.image.color = new Color(0, 0, 0, 1);
        // (40,56) is the centre of tile (2,3).
        Player player = Player(new Vector2(40, 56));
        OutroSequence outro = Add<OutroSequence>("Outro");
        outro.player = player;
        outro.fire = Make("Fire", null, typeof(SpriteRenderer));
        outro.Balrog = Animator("Balrog", new Vector2(0, 160), "idle", "fall", "land", "die");
        outro.ThankYou = Text("ThankYou", ui.transform, "THANK_YOU");
        // The thank-you text starts fully transparent.
        outro.ThankYou.color = new Color(1, 1, 1, 0);
        outro.credits = Text("Credits", ui.transform, "CREDITS");
        outro.JenkaFace = Make("JenkaFace", ui.textbox.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        // The face image is hidden at start.
        outro.JenkaFace.enabled = false;
        // The outro writes into the shared textbox text.
        outro.text = ui.textboxText;
        outro.Jenka = Animator("Jenka", new Vector2(8, 88), "idle", "turnpage", "laugh");
        outro.JenkaMouth = Animator("JenkaMouth", new Vector2(8, 96), "idle", "talk");
        outro.Kids = new[] { Animator("Kid1", new Vector2(72, 40), "idle", "surprise"), Animator("Kid2", new Vector2(88, 40), "idle", "surprise") };
    }
}
