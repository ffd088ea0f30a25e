// The host's part for this game: builds in code what the Game scene holds, runs the frames, turns
// typed commands into touches, keys and button presses, and tells what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Start must run first: Screen reads SceneManager.scenes, which Start fills, and every command
/// acts on what Build made.
/// </summary>
public static class GameScene
{
    // the scenes in build order; the Lobby's code is not in this project
    public static void Start()
    {
        Host.Reset();
        // Index 1 is Game; the Lobby entry builds nothing, so loading it leaves only kept objects.
        SceneManager.scenes = new (string, Action)[] { ("Lobby", () => { }), ("Game", Build) };
        // Builds the scene at once; Start and Update first run in the next Host.Run.
        Host.Load(1);
    }

    /// <summary>
    /// The parent is set before localPosition because the parent setter keeps the world position,
    /// so x and z end up relative to the parent, e.g. z 1 under an unrotated car at z 50 is world z
    /// 51.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, string tag = "Untagged", float x = 0, float z = 0)
    {
        GameObject g = new GameObject(name) { tag = tag };
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, 0, z);
        return g;
    }

    /// <summary>
    /// AddComponent runs Awake at once, before the fields below are filled, so an Awake sees them
    /// empty; all are set before Start, which waits for the first frame.
    /// </summary>
    static void Build()
    {
        // prefabs are kept under an inactive object, so they run nothing
        Transform prefabs = Make("Prefabs").transform;
        // Instantiate copies keep the prefab's own activeSelf, true here, so a copy placed outside
        // this holder comes alive.
        prefabs.gameObject.SetActive(false);
        CamFollow cam = Make("Camera").AddComponent<CamFollow>();

        GameObject audio = Make("AudioManager");
        AudioSource music = audio.AddComponent<AudioSource>(), sound = audio.AddComponent<AudioSource>();
        AudioManager am = audio.AddComponent<AudioManager>();
        am.musicSource = music;
        am.soundSource = sound;
        // Lengths are seconds of play: a source that does not loop stops when its time reaches its
        // clip's length, e.g. 40 for track1.
        am.bgClip = Clip("lobby", 60);
        am.LevelMusics = new[] { Clip("track1", 40), Clip("track2", 50), Clip("track3", 45) };
        am.sounds = new[] { "start", "click", "shoot", "sprint", "shield", "magnet", "obstacle", "car" }.Select(n => Clip(n, 1)).ToArray();

        Make("LevelManager").AddComponent<LevelManager>().levelInfo = new LevelInfo { createAIRate = 10 };

        // CarManager stops the lobby music in its Start, before GameUI's Start plays a level track
        CarManager cm = Make("CarManager").AddComponent<CarManager>();
        cm.camFollow = cam;
        cm.startPoint = Make("StartPoint").transform;
        cm.cars = new[] { Car(0, prefabs), Car(1, prefabs), Car(2, prefabs) };

        GameObject ai = Make("AI", prefabs, "AI");
        ai.AddComponent<Collider>().size = new Vector3(0.6f, 1, 2);
        ai.AddComponent<AIController>().carBody = Make("Body", ai.transform).transform;
        Make("AIManager").AddComponent<AIManager>().AIPrefab = ai;

        GameUI ui = Make("GameUI").AddComponent<GameUI>();
        Transform hud = ui.transform;
        // Order matters: GameUI indexes these as 0 sprint, 1 shield, 2 magnet, 3 shoot.
        ui.buttons = new[] { Button("sprint", hud), Button("shield", hud), Button("magnet", hud), Button("shoot", hud) };
        // Three entries, so item indexes 0 to 2 match buttons 0 to 2; shoot has no count.
        ui.itemCounts = new[] { Text("sprintCount", hud), Text("shieldCount", hud), Text("magnetCount", hud) };
        ui.itemFills = new[] { Bar("sprintFill", hud), Bar("shieldFill", hud), Bar("magnetFill", hud) };
        ui.hpBar = Bar("hp", hud);
        ui.energyText = Text("energy", hud);
        ui.distanceText = Text("distance", hud);
        Button("pause", hud).onClick.AddListener(cm.GamePause);
        // Panels start inactive, so their texts and buttons stay out of Screen and click until
        // GameUI shows them.
        ui.pausePanel = Panel("PausePanel", hud);
        Button("resume", ui.pausePanel.transform).onClick.AddListener(cm.GameResume);
        ui.revivalPanel = Panel("RevivalPanel", hud);
        ui.revivalTimeText = Text("countdown", ui.revivalPanel.transform);
        Button oil = Button("oil", ui.revivalPanel.transform);
        oil.onClick.AddListener(cm.GameRevivalByOil);
        ui.oilCardRevival = oil.gameObject;
        Button("free", ui.revivalPanel.transform).onClick.AddListener(cm.GameRevivalFree);
        ui.gameOverPanel = Panel("GameOverPanel", hud);
        ui.gameOverDistance = Text("runDistance", ui.gameOverPanel.transform);
        ui.gameOverBestDistance = Text("bestDistance", ui.gameOverPanel.transform);
        ui.gameOverOilCount = Text("oilCards", ui.gameOverPanel.transform);
        Button("retry", ui.gameOverPanel.transform).onClick.AddListener(cm.GameRetry);
        Button("lobby", ui.gameOverPanel.transform).onClick.AddListener(cm.BackLobby);

        Make("ADManager").AddComponent<ADManager>().IsAutoManageBanner = true;
        Make("Set60Fps").AddComponent<Set60Fps>();
        Road("Road").AddComponent<ColorChanger>();
        Road("RoadEdge").AddComponent<ColorChangerVertex>();

        // notes down the middle lane, a NotesB every third, notes on the right, obstacles on the left
        for (int z = 10; z <= 1000; z += 5)
        {
            // z 15, 30, 45 and so on get NotesB, the rest NotesA; 199 notes from z 10 to 1000.
            Note(z % 15 == 0 ? "NotesB" : "NotesA", 0, z);
        }
        for (int z = 15; z <= 1000; z += 10)
        {
            // x 0.8 is the right lane, TraceId 1 times 0.8; 99 notes from z 15 to 995.
            Note("NotesA", 0.8f, z);
        }
        for (int z = 20; z <= 1000; z += 20)
        {
            // x -0.8 is the left lane; 50 obstacles at z 20, 40 up to 1000.
            Make("Obstacle", null, "Obstacle", -0.8f, z).AddComponent<Collider>().size = new Vector3(0.6f, 1, 0.5f);
        }
    }

    static GameObject Car(int carId, Transform prefabs)
    {
        // FindWithTag returns the first active object with a tag, so the inactive cars are skipped
        // until one is turned on.
        GameObject car = Make("Car" + carId, null, "Player");
        car.AddComponent<Collider>().size = new Vector3(0.6f, 1, 2);
        CarController cc = car.AddComponent<CarController>();
        cc.carId = carId;
        cc.speed = 10;
        cc.carBody = Make("Body", car.transform).transform;
        cc.firePos = cc.particlePosition = cc.noteParticleTr = Make("FirePoint", car.transform, z: 1).transform;
        cc.sprintEffect = Make("SprintEffect", car.transform);
        cc.goShield = Make("Shield", car.transform);
        cc.goMagnet = Make("Magnet", car.transform);
        cc.particle = Make("Landing", prefabs);
        GameObject bullet = Make("Bullet", prefabs, "Bullet");
        bullet.AddComponent<Collider>().size = Vector3.one * 0.2f;
        bullet.AddComponent<Rigidbody>();
        cc.bulletPrefab = bullet;
        cc.bottomEffectPrefabs = new[] { Effect(1, prefabs), Effect(2, prefabs) };
        // Inactive, so this car runs no Awake, Start or Update until it is activated.
        car.SetActive(false);
        return car;
    }

    static GameObject Effect(int typeId, Transform prefabs)
    {
        GameObject g = Make("BottomEffect" + typeId, prefabs);
        BottomEffect e = g.AddComponent<BottomEffect>();
        e.typeId = typeId;
        e.shixin = Make("Solid", g.transform);
        e.kongxin = Make("Hollow", g.transform);
        return g;
    }

    static void Note(string tag, float x, float z)
    {
        GameObject g = Make(tag, null, tag, x, z);
        // This box against a car's 0.6 by 1 by 2 box overlaps when |dx| < 0.5 and |dz| < 1.2, so a
        // note at x 0.8 never touches a car at x 0.
        g.AddComponent<Collider>().size = Vector3.one * 0.4f;
        g.AddComponent<NotesAnim>();
    }

    static GameObject Road(string name)
    {
        GameObject g = Make(name);
        // Corners from x -1.2 to 1.2 and z 0 to 1000, spanning the lanes at -0.8, 0 and 0.8.
        g.AddComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(-1.2f, 0, 0), new Vector3(1.2f, 0, 0), new Vector3(-1.2f, 0, 1000), new Vector3(1.2f, 0, 1000) } };
        return g;
    }

    static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };
    static Text Text(string name, Transform parent) => Make(name, parent).AddComponent<Text>();
    static Image Bar(string name, Transform parent) => Make(name, parent).AddComponent<Image>();

    static Button Button(string name, Transform parent)
    {
        GameObject g = Make(name, parent);
        g.AddComponent<BtnSound>();
        return g.AddComponent<Button>();
    }

    static GameObject Panel(string name, Transform parent)
    {
        GameObject g = Make(name, parent);
        g.SetActive(false);
        return g;
    }

    // a swipe: press, move, release, one frame each
    static void Swipe(float dx, float dy)
    {
        // Input flags clear at each frame's end, so each Run(0), one frame, sees one step;
        // mousePosition is never reset, so swipes add up, e.g. left then right returns it to its
        // start.
        Input.mouseDown = true;
        Host.Run(0);
        Input.mousePosition += new Vector3(dx, dy, 0);
        Host.Run(0);
        Input.mouseUp = true;
        Host.Run(0);
    }

    // runs one typed command and tells what the screen shows then
    public static string Run(string command)
    {
        string[] w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w.Length == 0 ? "" : w[0])
        {
            // A failed guard skips the case and default answers, so "wait -1", "wait x" or "left
            // now" are unknown.
            case "wait" when w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) && seconds >= 0:
                // With targetFrameRate 60, wait 1.5 runs 90 frames; unset, the host uses 30,
                // giving 45.
                Host.Run(seconds);
                break;
            case "left" when w.Length == 1:
                Swipe(-100, 0);
                break;
            case "right" when w.Length == 1:
                Swipe(100, 0);
                break;
            case "up" when w.Length == 1:
                Swipe(0, 100);
                break;
            case "escape" when w.Length == 1:
                Input.keyDown = KeyCode.Escape;
                Host.Run(0);
                break;
            case "click" when w.Length == 2:
                // Matches the name among active objects in creation order; FirstOrDefault(b => b)
                // skips a match whose GetComponent gives null, so a Text of the same name does not
                // hide the button.
                Button button = Host.objects.Where(g => g.name == w[1] && g.activeInHierarchy).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b);
                if (!button) return "no button " + w[1] + " on the screen";
                // A listener that throws is printed and the rest still run; the extra frame lets a
                // scene load happen before Screen.
                button.onClick.Invoke();
                Host.Run(0);
                break;
            default:
                return "unknown command: " + command.Trim();
        }
        return Screen();
    }

    public static string Screen()
    {
        StringBuilder s = new StringBuilder($"{Time.timeSinceLevelLoad:0.00}s {SceneManager.GetActiveScene().name} {GameGlobal.gameState}");
        GameObject car = GameObject.FindWithTag("Player");
        if (car) s.Append($" | car lane {(int)car.GetComponent<CarController>().traceId} at {car.transform.position}");
        for (int i = 0; AIManager.instance && i < AIManager.instance.transform.childCount; i++)
        {
            Vector3 ai = AIManager.instance.transform.GetChild(i).position;
            // Lane is x over 0.8 rounded: -0.8 gives -1, 0.3 gives 0.375 and so 0.
            s.Append($" | ai lane {(int)Math.Round(ai.x / 0.8f)} at {ai}");
        }
        s.Append("\n ");
        foreach (GameObject g in Host.objects.Where(g => g.activeInHierarchy))
        {
            if (g.GetComponent<Text>()) s.Append($" {g.name} {g.GetComponent<Text>().text} |");
            if (g.GetComponent<Image>()) s.Append($" {g.name} {g.GetComponent<Image>().fillAmount:0.00} |");
        }
        s.Append("\n  buttons:");
        foreach (GameObject g in Host.objects.Where(g => g.activeInHierarchy && g.GetComponent<Button>())) s.Append(" " + g.name);
        return s.ToString();
    }
}
