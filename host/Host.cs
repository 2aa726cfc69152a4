// The host: plays Unity's part for the game. It builds the scenes that the scripts load, boots
// through LoadOnActivate, runs the frame loop and turns typed lines into gamepad input and clicks.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using LichOff;
using LichOff.Agent;
using LichOff.Effects;
using LichOff.ScriptableObjects;
using LichOff.System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host {
    static Text timerText, gameOverText;
    static Slider playerOneHP, playerTwoHP;
    static GameObject gameOverScreen;

    public static void Main() {
        Boot();
        string line;
        while (!Application.Quitted && (line = Console.ReadLine()) != null)
            Command(line);
    }

    // As a first scene would: an object with LoadOnActivate, which loads "menu".
    public static void Boot() {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        SceneManager.builders["menu"] = () => new GameObject("Menu").AddComponent<MainMenuController>();
        SceneManager.builders["main"] = BuildMain;
        SceneManager.builders["LichOff_Arena"] = BuildArena;
        new GameObject("Boot").AddComponent<LoadOnActivate>();
    }

    public static void Command(string line) {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try {
            if (w.Length == 1 && w[0] == "join") {
                var input = Object.FindObjectOfType<PlayerInputManager>().JoinPlayer();
                input.gameObject.name = "Player " + (input.playerIndex + 1);
            }
            else if (w.Length == 2 && w[0] == "click")
                Click(w[1]);
            else if (w.Length == 2 && w[0] == "wait") {
                for (int i = (int)Math.Round(float.Parse(w[1]) * 60); i > 0; i--)
                    Engine.Frame(1 / 60f);
                Console.WriteLine(Status());
            }
            else if (w.Length == 4 && (w[1] == "Move" || w[1] == "Aim"))
                Player(w[0]).Perform(w[1], new Vector2(float.Parse(w[2]), float.Parse(w[3])));
            else if (w.Length == 3 && (w[1] == "Cast" || w[1] == "Push"))
                Player(w[0]).Perform(w[1], float.Parse(w[2]));
            else
                Console.WriteLine("cannot read: " + line);
        }
        catch (Exception e) {
            Console.WriteLine($"cannot do: {line} ({e.GetType().Name}: {e.Message})");
        }
    }

    static PlayerInput Player(string number) =>
        Object.FindObjectsOfType<PlayerInput>().First(p => p.playerIndex + 1 == int.Parse(number));

    static void Click(string button) {
        var hud = Object.FindObjectOfType<HUDController>();
        Action press = button switch {
            "Start" => Object.FindObjectOfType<MainMenuController>().StartPressed,
            "Restart" => hud.RestartPressed,
            "Continue" => hud.ContinuePressed,
            "Exit" => hud.ExitPressed,
            _ => throw new FormatException()
        };
        press();
    }

    public static string Status() {
        var s = $"t={Time.time:F2} scenes=" + string.Join(",", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name));
        if (timerText)
            s += $" timer={timerText.text} hp={playerOneHP.value:F2},{playerTwoHP.value:F2}";
        foreach (var p in Object.FindObjectsOfType<Player>().OrderBy(p => p.PlayerNumber)) {
            var v = p.transform.position;
            s += $" P{p.PlayerNumber}=({v.x:F2},{v.y:F2},{v.z:F2})";
        }
        if (gameOverScreen && gameOverScreen.activeSelf)
            s += " gameover=" + gameOverText.text;
        return s;
    }

    // Sets fields, private [SerializeField] ones too, as Unity reads them from a scene.
    public static T Set<T>(T target, params (string field, object value)[] fields) {
        foreach (var (field, value) in fields) {
            FieldInfo f = null;
            for (var type = target.GetType(); f == null; type = type.BaseType)
                f = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            f.SetValue(target, value);
        }
        return target;
    }

    static GameObject Make(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null, bool active = true) {
        var o = new GameObject(name);
        o.transform.parent = parent?.transform;
        o.transform.localPosition = new Vector3(x, y, z);
        o.SetActive(active);
        return o;
    }

    static AudioClip Clip(string name) => new AudioClip {name = name};

    static void BuildMain() {
        var camera = Make("Camera", 0, 12, -12);
        camera.transform.rotation = Quaternion.LookRotation(new Vector3(0, -1, 1), Vector3.up);
        timerText = Make("Timer").AddComponent<Text>();
        playerOneHP = Make("Player One HP").AddComponent<Slider>();
        playerTwoHP = Make("Player Two HP").AddComponent<Slider>();
        playerOneHP.value = playerTwoHP.value = 1;
        gameOverScreen = Make("Game Over", active: false);
        gameOverText = Make("Game Over Text", parent: gameOverScreen).AddComponent<Text>();

        var players = Make("Players");
        var playerManager = players.AddComponent<PlayerManager>();
        var inputManager = players.AddComponent<PlayerInputManager>();
        inputManager.playerPrefab = MakePriest();
        Set(playerManager, ("playerPrefab", inputManager.playerPrefab), ("inputManager", inputManager), ("lichifyRate", 30f),
            ("playerMaterials", new[] {new Material {name = "Red"}, new Material {name = "Blue"}}),
            ("playerSpawn", new[] {Make("Spawn 1", -3), Make("Spawn 2", 3)}), ("lichPrefab", MakeLich()));

        var hud = Make("HUD").AddComponent<HUDController>();
        Set(hud, ("timerText", timerText), ("playerOneHP", playerOneHP), ("playerTwoHP", playerTwoHP),
            ("faderObject", Make("Fader", active: false)), ("pauseObject", Make("Pause", active: false)),
            ("gameOverScreen", gameOverScreen), ("gameOverText", gameOverText),
            ("camera", camera.AddComponent<Camera>()), ("playerManager", playerManager));
        Set(Make("Round").AddComponent<RoundManager>(), ("hudController", hud), ("roundDurationSeconds", 60), ("playerManager", playerManager));
    }

    static GameObject MakeLich() {
        var lich = Make("Lich", active: false);
        var audio = lich.AddComponent<AudioSource>();
        audio.clip = Clip("lich rises");
        audio.playOnAwake = true;
        return lich;
    }

    // The priest prefab: inactive, copied by PlayerInputManager.JoinPlayer.
    static GameObject MakePriest() {
        var priest = Make("Priest", active: false);
        priest.tag = "Player";
        priest.layer = LayerMask.NameToLayer("Player");
        var audio = priest.AddComponent<AudioSource>();
        var renderer = priest.AddComponent<SkinnedMeshRenderer>();
        Set(priest.AddComponent<Player>(), ("_playerMeshRenderer", renderer), ("audioSource", audio),
            ("healingEffectPrefab", Make("Healing Effect", active: false)), ("healingClip", Clip("healing")),
            ("gruntClips", new[] {Clip("grunt")}.ToList()), ("sentToMakerClip", Clip("sent to maker")));
        var controller = priest.AddComponent<PlayerController>();
        var body = priest.GetComponent<Rigidbody>();
        body.drag = 5;
        var beam = Make("Beam", active: false);
        Make("Beam Line", parent: beam).AddComponent<LineRenderer>();
        Set(controller, ("_movementSettings", Set(new PlayerMovement(), ("_maxMoveSpeed", 6f))), ("PushForce", 500f),
            ("_target", body), ("animator", priest.GetComponent<Animator>()), ("audioSource", audio),
            ("footstepClips", new[] {Clip("step 1"), Clip("step 2")}.ToList()), ("beamSpawn", Make("Beam Spawn", 0, 0.5f, 0.3f, priest)),
            ("beamPrefab", beam), ("beamLayerMask", (LayerMask)LayerMask.GetMask("Player")));
        priest.AddComponent<CapsuleCollider>();
        priest.AddComponent<PlayerInput>();
        return priest;
    }

    static void BuildArena() {
        var floor = Make("Floor", 0, -1);
        floor.layer = LayerMask.NameToLayer("Floor");
        floor.AddComponent<BoxCollider>().size = new Vector3(30, 1, 30);
        var flames = Trap("Flamez", 4).AddComponent<Flamez>();
        Set(flames, ("DealtPain", 10f), ("audioSource", flames.gameObject.AddComponent<AudioSource>()), ("trapClip", Clip("flames")),
            ("particles", flames.gameObject.AddComponent<ParticleSystem>()));
        var spikes = Trap("TrapTrigger", -4).AddComponent<TrapTrigger>();
        Set(spikes, ("DealtPain", 10f), ("audioSource", spikes.gameObject.AddComponent<AudioSource>()), ("trapClip", Clip("spikes")),
            ("animator", spikes.gameObject.AddComponent<Animator>()));
        var heal = Make("Heal Zone", -7, 3).AddComponent<AOEHeal>().GetComponent<SphereCollider>();
        heal.isTrigger = true;
        heal.radius = 1.5f;
        var burn = Make("Burn Zone", 7).AddComponent<Tickdamage>().GetComponent<CapsuleCollider>();
        burn.isTrigger = true;
        burn.radius = 1.5f;
    }

    static GameObject Trap(string name, float z) {
        var trap = Make(name, 0, 0, z);
        trap.tag = "Pain";
        var box = trap.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(2, 2, 2);
        return trap;
    }
}
