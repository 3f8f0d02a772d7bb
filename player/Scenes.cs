// The game's scenes, built in code as the editor would wire them. Art is blank placeholders; prefabs stay
// out of the scene until they are instantiated.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using norletia.unity;
using norletia.unity.bakuro;
using norletia.unity.facebook;
using norletia.unity.morejargon;
using norletia.unity.sessionm;
using norletia.unity.x;

public static class Scenes
{
    /// <summary>Home first, as the player loads scene 0 at its start.</summary>
    public static void Register()
    {
        Host.AddScene("Home", Home);
        Host.AddScene("L1Easy", () => Level(Model.Level.EASY, 3, 4, 60, false, false));
        Host.AddScene("L2Medium", () => Level(Model.Level.MEDIUM, 4, 4, 45, false, true));
        Host.AddScene("L3Hard", () => Level(Model.Level.HARD, 4, 5, 30, true, false));
        Host.AddScene("NetworkError", NetworkError);
        Host.AddScene("MFJ", MoreGames);
    }

    static void Home()
    {
        foreach (Type manager in new[] { typeof(Configuration), typeof(SKUManager), typeof(AnalyticsManager), typeof(SessionMManager), typeof(FBManager), typeof(AdManager), typeof(SessionM) })
            new GameObject(manager.Name).AddComponent(manager);

        GameObject scene = Root();
        Home home = Add<Home>(Node("Home", scene));
        home.playDlg = Node("PlayDialog", scene);
        foreach (string level in new[] { "L1Easy", "L2Medium", "L3Hard", "PlayDlgClose" }) Button(level, home.playDlg);
        home.playDlg.SetActive(false);

        OptionMenu options = Add<OptionMenu>(Node("OptionsDialog", scene));
        options.optionsui = Node("optionsui", options.gameObject);
        options.soundOn = Sprite("soundOn", options.optionsui);
        options.soundOff = Sprite("soundOff", options.optionsui);
        options.musicOn = Sprite("musicOn", options.optionsui);
        options.musicOff = Sprite("musicOff", options.optionsui);
        options.sessionMOptin = Node("sessionMOptin", options.optionsui);
        options.optOn = Sprite("optOn", options.sessionMOptin);
        options.optOff = Sprite("optOff", options.sessionMOptin);
        Button("OptToggle", options.sessionMOptin);
        foreach (string button in new[] { "SoundToggle", "MusicToggle", "DialogClose" }) Button(button, options.optionsui);
        options.onSel = Blank("on-selected");
        options.offSel = Blank("off-selected");
        options.onNor = Blank("on");
        options.offNor = Blank("off");
        options.optionsui.SetActive(false);
        home.optionsDlg = options;

        home.sessionMButton = Button("SessionMPortal", scene);
        SessionMBadgeButton badge = Add<SessionMBadgeButton>(home.sessionMButton);
        badge.badgeMesh = Text("badge", home.sessionMButton, string.Empty);
        badge.badgeIcon = Sprite("badgeIcon", home.sessionMButton);

        SessionMWelcomeView welcome = Add<SessionMWelcomeView>(Node("SessionMIntro", scene));
        welcome.DUI = Dialog(welcome.gameObject, "Welcome to SessionM: earn rewards as you play");
        Button("DialogClose", welcome.DUI);
        home.sessionMIntro = welcome;
        SessionMAchievementView achievement = Add<SessionMAchievementView>(Node("SessionMAchievement", scene));
        achievement.DUI = Dialog(achievement.gameObject, "Achievement unlocked");
        achievement.nameMesh = Text("achievement", achievement.DUI, string.Empty);
        achievement.pointsMesh = Text("points", achievement.DUI, string.Empty);
        Button("claimAchievement", achievement.DUI);
        achievement.welcome = welcome;

        foreach (string button in new[] { "Start", "Options", "MoreFromNorletia" })
        {
            GameObject go = Button(button, scene);
            Animate(go, "HomeAnimButtonIdle").controller.clipLength = 2f;
            go.GetComponent<Animator>().controller.clipEvent = "animFinish";
            Add<HomeAnimButton>(go);
        }
        Button("Leaderboard", scene);
        Leaderboard(scene, Model.Level.ALL, 30);

        GameObject neuron = Node("Neuron", scene);
        Animator neuronAnimator = Animate(neuron, "NeuronIdle");
        neuronAnimator.controller.clipLength = 3f;
        neuronAnimator.controller.clipEvent = "NeuronAnimFinish";
        HomeNeuronAnim neuronAnim = Add<HomeNeuronAnim>(neuron);
        neuronAnim.spark = Node("Spark", neuron);
        Animation spark = Add<Animation>(neuronAnim.spark);
        spark.AddClip(new AnimationClip { name = "SparkOut" }, "SparkOut");
        spark.AddClip(new AnimationClip { name = "SparkIn" }, "SparkIn");
        neuronAnim.spark.SetActive(false);
    }

    static void Level(Model.Level difficulty, int rows, int columns, int seconds, bool falling, bool fallingRandom)
    {
        GameObject scene = Root();
        Level level = Add<Level>(Node("Level", scene));
        level.center = Node("center", scene);
        level.timeAllotted = seconds;
        level.fallingTiles = falling;
        level.fallingTilesRandom = fallingRandom;
        Add<Game>(Node("Game", scene));
        GameObject controller = Node("GameController", scene);
        Animator states = Animate(controller, "Base Layer.GameControllerIdle");
        foreach (string state in new[] { "Idle", "Configure", "FetchStatus", "FetchPuzzle", "FetchSubject", "AcquirePack", "Prepare", "Play", "Match", "Wildcard", "GameOver" })
            states.controller.On(char.ToLower(state[0]) + state.Substring(1), "Base Layer.GameController" + state);
        Add<GameController>(controller);
        Add<GameClient>(Node("GameClient", scene));
        Add<Inventory>(Node("Inventory", scene));
        Add<Judge>(Node("Judge", scene));

        VFX vfx = Add<VFX>(Node("VFX", scene));
        foreach (FieldInfo f in typeof(VFX).GetFields().Where(f => f.FieldType == typeof(GameObject))) f.SetValue(vfx, Host.Prefab(f.Name));
        Wildcards wildcards = Add<Wildcards>(Node("Wildcards", scene));
        wildcards.demon = Wildcard<Demon>();
        wildcards.joker = Wildcard<Joker>();
        wildcards.keys = Wildcard<Keys>();
        wildcards.popcorn = Wildcard<Popcorn>();
        wildcards.sneaker = Wildcard<Sneaker>();
        wildcards.gravity = Wildcard<Gravity>();
        wildcards.padlock = Blank("padlock");

        Timer timer = Add<Timer>(Node("Timer", scene));
        timer.D0 = Mesh("D0", timer.gameObject).transform;
        timer.D1 = Mesh("D1", timer.gameObject).transform;
        timer.digits = Enumerable.Range(0, 10).Select(d => new Texture2D(8, 8) { name = d.ToString() }).ToArray();

        GameObject board = Node("Board", scene);
        Animate(board, "BoardIdle").controller.On("idle", "BoardIdle").On("spin360", "BoardSpin360");
        Add<Board>(board);
        Sprite lockSprite = Blank("lock");
        for (int r = 0; r < rows; r++)
            for (int c = 0; c < columns; c++)
            {
                GameObject tile = Node((char)('A' + r) + (c + 1).ToString(), board);
                tile.transform.localPosition = new Vector3(c * 1.1f, -r * 1.1f, 0);
                Add<Rigidbody>(tile);
                Cell cell = Add<Cell>(Node("Cell", tile));
                GameObject face = Mesh("Tile", cell.gameObject);
                Animate(face, "TileAnimationIdle");
                cell.tile = Add<Tile>(face);
                cell.tile.tileN = new Texture2D(8, 8) { name = "tileN" };
                cell.tile.tileX = new Texture2D(8, 8) { name = "tileX" };
                GameObject icon = Sprite("Icon", cell.gameObject).gameObject;
                Animate(icon, "IconAnimationIdle");
                cell.icon = Add<Icon>(icon);
                cell.decoration = Add<Decoration>(Sprite("Decoration", cell.gameObject).gameObject);
                cell.lockSprite = lockSprite;
                Add<Block>(tile).cell = cell;
            }

        Add<Loading>(Text("Loading", scene, "loading...").gameObject);
        Add<Title>(Text("Title", scene, string.Empty).gameObject).maxLength = 24;
        Add<Display>(Mesh("Display", scene));
        GameObject youtube = Button("GoYouTube", scene);
        Animate(youtube, "GoYouTubeIdle").controller.On("idle", "GoYouTubeIdle").On("show", "GoYouTubeShow").On("hide", "GoYouTubeHide");
        Add<GoYouTubeButton>(youtube);

        NewHighScoreView score = Add<NewHighScoreView>(Node("NewHighScoreView", scene));
        score.DUI = Node("ScoreDialog", score.gameObject);
        score.myscoreobj = Text("score", score.DUI, string.Empty).gameObject;
        score.usernamemesh = Text("name", score.DUI, string.Empty);
        foreach (string button in new[] { "EnterName", "ScoreSubmit", "ScoreShare" }) Button(button, score.DUI);
        score.spinner = Text("spinner", score.gameObject, "sending...").gameObject;
        score.spinner.SetActive(false);
        score.fbfail = ShareDialog(scene, "FBFail", "Sharing failed");
        score.fbsuccess = ShareDialog(scene, "FBSuccess", "Score shared");
        Leaderboard(scene, difficulty, 10);
        Button("GoHome", scene);
        Button("NextPuzzle", scene);
    }

    static void NetworkError()
    {
        GameObject scene = Root();
        Add<NetworkError>(Text("NetworkError", scene, "Network error: the game could not reach its server").gameObject);
        Button("GoHome", scene);
    }

    static void MoreGames()
    {
        GameObject scene = Root();
        MoreFromNorletia more = Add<MoreFromNorletia>(Node("MoreFromNorletia", scene));
        more.gameSprites = Enumerable.Range(1, 3).Select(i => Sprite("NorletiaGame" + i, scene)).ToArray();
        foreach (SpriteRenderer game in more.gameSprites) Add<Command>(game.gameObject);
        more.goonline = Text("goonline", scene, "Go online to see more games").gameObject;
        foreach (string button in new[] { "MoreBack", "GoHome", "MoreRateThis", "LikeFB", "MoreNorletia" }) Button(button, scene);
    }

    /// <summary>The scene's root: its EventBus broadcasts to everything under it, and its SFX plays the sounds.</summary>
    static GameObject Root()
    {
        var scene = new GameObject("Scene");
        Add<EventBus>(scene).scene = scene;
        GameObject go = Node("SFX", scene);
        SFX sfx = Add<SFX>(go);
        foreach (FieldInfo f in typeof(SFX).GetFields().Where(f => f.FieldType == typeof(AudioSource)))
        {
            AudioSource source = Add<AudioSource>(go);
            source.clip = new AudioClip(f.Name);
            f.SetValue(sfx, source);
        }
        return scene;
    }

    static void Leaderboard(GameObject scene, Model.Level level, int count)
    {
        LeaderboardView view = Add<LeaderboardView>(Node("LeaderboardView", scene));
        view.level = level;
        view.DUI = Node("LeaderboardDialog", view.gameObject);
        view.entries = Enumerable.Range(1, count).Select(i =>
        {
            BoardEntry entry = Add<BoardEntry>(Node("entry" + i, view.DUI));
            entry.entryname = Text("name", entry.gameObject, string.Empty);
            entry.entryscore = Text("score", entry.gameObject, string.Empty);
            return entry;
        }).ToArray();
        view.spinner = Text("spinner", view.DUI, "loading...").gameObject;
        view.goonline = Text("goonline", view.DUI, "Go online to see the leaders").gameObject;
        view.alltimeSR = Sprite("alltimeTab", view.DUI);
        view.todaySR = Sprite("recentTab", view.DUI);
        view.alltimeSel = Blank("alltime-selected");
        view.todaySel = Blank("recent-selected");
        view.alltimeNor = Blank("alltime");
        view.todayNor = Blank("recent");
        Button("ToggleAllTime", view.DUI);
        Button("DialogClose", view.DUI);
    }

    static Dialog ShareDialog(GameObject scene, string name, string text)
    {
        Dialog dialog = Add<Dialog>(Node(name, scene));
        dialog.DUI = Dialog(dialog.gameObject, text);
        Button("DialogClose", dialog.DUI);
        return dialog;
    }

    /// <summary>A dialog's hidden body with its message.</summary>
    static GameObject Dialog(GameObject owner, string text)
    {
        GameObject body = Node(owner.name + "Dialog", owner);
        Text("message", body, text);
        body.SetActive(false);
        return body;
    }

    static T Wildcard<T>() where T : Wildcard
    {
        T wildcard = Add<T>(Host.Prefab(typeof(T).Name));
        wildcard.sprite = Blank(typeof(T).Name);
        return wildcard;
    }

    static Animator Animate(GameObject go, string defaultState)
    {
        Animator animator = Add<Animator>(go);
        animator.controller.defaultState = defaultState;
        return animator;
    }

    static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

    static GameObject Node(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static GameObject Button(string name, GameObject parent)
    {
        GameObject go = Node(name, parent);
        Add<Command>(go);
        return go;
    }

    static GameObject Mesh(string name, GameObject parent)
    {
        GameObject go = Node(name, parent);
        Add<MeshRenderer>(go);
        return go;
    }

    static TextMesh Text(string name, GameObject parent, string text)
    {
        TextMesh mesh = Add<TextMesh>(Node(name, parent));
        mesh.text = text;
        return mesh;
    }

    static SpriteRenderer Sprite(string name, GameObject parent) { return Add<SpriteRenderer>(Node(name, parent)); }

    static Sprite Blank(string name)
    {
        return UnityEngine.Sprite.Create(new Texture2D(8, 8) { name = name }, new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
    }
}
