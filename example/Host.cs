// The host's part, which the engine does in Unity: it builds the Game scene in code from the game's own
// classes (scenes are not written as files), registers it under "Game", and runs frames while it reads
// typed commands from standard input. Missing art is a blank placeholder: every sprite, mesh and clip
// is an empty stand-in with a name.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    // Where TestWWW reads the house ad list: the ad server stand-in on this machine.
    public static string adServer = "http://127.0.0.1:8765/lv1/road/";

    public static UICtrl ui;
    public static TestWWW houseAd;

    public static void Main(string[] args)
    {
        if (args.Length > 0) adServer = args[0];
        Load();
        Transform man = GameObject.FindWithTag("Man").transform;
        Console.WriteLine("> " + man.name + " is playing, with " + string.Join(", ", Enumerable.Range(0, man.childCount).Select(i => man.GetChild(i).name)));
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Command(line);
            man = GameObject.FindWithTag("Man").transform;
            Console.WriteLine("> player " + man.position + " yaw " + (int)man.localEulerAngles.y + " score " + Digits(ui.pos1)
                + (ui.overPanle.activeSelf ? " over " + Digits(ui.pos_1) + " best " + Digits(ui.pos_2) : "") + " camera " + Camera.main.transform.position);
        }
    }

    public static void Load()
    {
        Engine.RegisterScene("Game", BuildGame);
        SceneManager.LoadScene("Game");
        Frames(0.5f);
    }

    // One typed command, then half a second of frames.
    public static void Command(string line)
    {
        string[] word = line.Trim().Split(' ');
        switch (word[0])
        {
            case "go": Click(ui.goBtn); break;
            case "rate": Click(ui.rateBtn); break;
            case "top": Click(ui.topBtn); break;
            case "ad": Click(houseAd.img); break;
            case "close": Click(houseAd.close); break;
            case "tap": Swipe(0, 0); break;
            case "swipe":
                int i = Array.IndexOf(new[] { "right", "left", "up", "down" }, word[1]);
                Swipe(new[] { 100, -100, 0, 0 }[i], new[] { 0, 0, 100, -100 }[i]);
                break;
            case "wait": Frames(float.Parse(word[1])); break;
        }
        Frames(0.5f);
    }

    public static void Frames(float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds / Time.deltaTime); i++) Engine.Frame();
    }

    // Mouse button 0 pressed, moved by (dx, dy) while held, then released.
    static void Swipe(float dx, float dy)
    {
        Input.mousePosition = new Vector3(400, 400, 0);
        Input.mouseHeld = true;
        Engine.Frame();
        Input.mousePosition = new Vector3(400 + dx, 400 + dy, 0);
        Engine.Frame();
        Input.mouseHeld = false;
        Engine.Frame();
    }

    static void Click(Button b)
    {
        if (b && b.gameObject.activeInHierarchy) b.onClick.Invoke();
    }

    // The digits of the tiles under a score position, left to right.
    public static string Digits(Transform pos)
    {
        return string.Concat(Enumerable.Range(0, pos.childCount).Select(pos.GetChild).OrderBy(t => t.localPosition.x).Select(t => t.name[0]));
    }

    static GameObject Make(string name, Object parent = null, string tag = "Untagged", bool prefab = false)
    {
        GameObject g = new GameObject(name) { tag = tag, prefab = prefab };
        g.transform.parent = parent is GameObject ? ((GameObject)parent).transform : (Transform)parent;
        return g;
    }

    static GameObject Box(string name, Object parent, string tag, Vector3 position, Vector3 size, bool trigger, float bottom = 0)
    {
        GameObject g = Make(name, parent, tag, parent == null);
        g.transform.localPosition = position;
        Collider c = g.AddComponent<Collider>();
        c.size = size;
        c.center = new Vector3(0, bottom + size.y / 2, 0);
        c.isTrigger = trigger;
        return g;
    }

    static GameObject Pickup(string name, string tag)
    {
        GameObject g = Box(name, null, tag, Vector3.zero, Vector3.one, true, -0.5f);
        g.AddComponent<RoateProp>();
        return g;
    }

    static GameObject Section(string name, float depth)
    {
        GameObject s = Make(name, null, "Untagged", true);
        s.AddComponent<MeshRenderer>().size = new Vector3(60, 0.1f, depth);
        s.AddComponent<BodySize>();
        return s;
    }

    // Every public field of the type T gets a blank stand-in named after the field.
    static void Blank<T>(object target, Func<string, T> make)
    {
        foreach (FieldInfo f in target.GetType().GetFields().Where(f => f.FieldType == typeof(T))) f.SetValue(target, make(f.Name));
    }

    static void BuildGame()
    {
        Make("FingerGestures").AddComponent<FingerGestures>();
        GameObject audio = Make("AudioManager");
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioManager>().clips = new[] { new AudioClip { name = "bg" } };
        Make("ShadowVolumeRenderer").AddComponent<ShadowVolumeRenderer>().Backend = ShadowVolumeBackend.StencilBuffer;

        GameObject cam = Make("Main Camera", null, "MainCamera");
        cam.transform.position = new Vector3(4, 8, -10);
        cam.AddComponent<Camera>();
        SmoothFollow follow = cam.AddComponent<SmoothFollow>();

        // The UI.
        GameObject canvas = Make("Canvas");
        ui = Make("UI", canvas).AddComponent<UICtrl>();
        ui.goBtn = Make("go", canvas).AddComponent<Button>();
        ui.rateBtn = Make("rate", canvas).AddComponent<Button>();
        ui.topBtn = Make("top", canvas).AddComponent<Button>();
        ui.logoImg = Make("logo", canvas).AddComponent<Image>();
        ui.scorePanle = Make("scorePanel", canvas);
        ui.pos1 = Make("pos1", ui.scorePanle).transform;
        ui.dtxt = Make("dtxt", canvas).AddComponent<Text>();
        ui.overPanle = Make("overPanel", canvas);
        ui.overPanle.AddComponent<OverP>().ui = ui;
        Animator overAni = ui.overPanle.AddComponent<Animator>();
        overAni.eventName = "aniOver";
        overAni.eventTime = 0.5f;
        ui.overPanle.SetActive(false);
        ui.pos_1 = Make("pos_1", ui.overPanle).transform;
        ui.pos_2 = Make("pos_2", ui.overPanle).transform;
        ui.numList = Enumerable.Range(0, 10).Select(n => Make(n.ToString(), null, "Untagged", true)).ToArray();
        foreach (GameObject n in ui.numList) n.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(40, 60);
        ui.clickClip = new AudioClip { name = "click" };
        ui.selfadUI = Make("selfad", canvas);
        ui.selfadUI.SetActive(false);
        houseAd = Make("houseAd", canvas).AddComponent<TestWWW>();
        houseAd.img = Make("adImage", ui.selfadUI).AddComponent<Button>();
        houseAd.img.gameObject.AddComponent<Image>();
        houseAd.close = Make("adClose", ui.selfadUI).AddComponent<Button>();
        houseAd.ui = ui;
        houseAd.fileUrl = adServer;

        // The road sections: roads[0] is the plain start.
        GameObject road = Section("road", 20);
        foreach (float z in new[] { -8f, -4f, 4f, 8f }) Make("lane", road, "CarPos").transform.localPosition = new Vector3(0, 0, z);
        GameObject river = Section("river", 4);
        Box("water", river, "Water", Vector3.zero, new Vector3(80, 1, 4), false, -1);
        CarNpc log = Box("log", river, "Wood", Vector3.zero, new Vector3(8, 0.9f, 3), false).AddComponent<CarNpc>();
        log.speed = 3;
        log.dir = 3;
        log.init_x = -30;
        log.end_x = 30;
        GameObject grass = Section("grass", 12);
        foreach (Vector3 p in new[] { new Vector3(-4, 0, -4), new Vector3(8, 0, 0), new Vector3(16, 0, 4) }) Box("tree", grass, "Tree", p, new Vector3(2, 3, 2), false);

        // The characters: RandomPlayer activates one of them.
        GameObject man = Make("man", null, "Man");
        man.SetActive(false);
        man.transform.position = new Vector3(4, 0, 0);
        man.AddComponent<CharacterController>();
        man.AddComponent<Animator>();
        GameObject body = Make("body", man);
        Shader[] shaders = { new Shader { name = "normal" }, new Shader { name = "super" } };
        body.AddComponent<SkinnedMeshRenderer>().material = new Material(shaders[0]);
        ShadowVolume shadow = man.AddComponent<ShadowVolume>();
        shadow.ShadowMesh = new Mesh { name = "shadowMesh" };
        Blank(shadow, n => new Material(null) { name = n });
        man.AddComponent<ShadowComponentToGO>();
        GameCtrl game = man.AddComponent<GameCtrl>();
        Blank(game, n => new AudioClip { name = n });
        Blank(game, n => Make(n, null, "Untagged", true));
        // lastRoad is the game's own state, not a prefab.
        game.lastRoad = null;
        game.starPrefab = Pickup("star", "Star");
        game.superPrefab = Pickup("super", "Super");
        game.coinPrefabList = new[] { Pickup("coin", "Coin"), Pickup("coin2", "Coin") };
        game.roads = new[] { Section("start", 28), road, river, grass };
        string[] cars = { "car", "taxi", "van", "jeep", "mini", "coupe", "pickup", "bus", "truck", "tram", "lorry", "police", "racer" };
        game.carList = cars.Select(n => Box(n, null, "Car", Vector3.zero, new Vector3(3, 1.5f, 1.5f), true)).ToArray();
        game.shaderList = shaders;
        game.ui = ui;
        GameObject woman = Object.Instantiate(man);
        woman.name = "woman";

        RandomPlayer players = Make("RandomPlayer").AddComponent<RandomPlayer>();
        players.players = new[] { man, woman };
        players.follow = follow;
    }
}
