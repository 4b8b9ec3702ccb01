// The host's part that Unity's editor would hold: the build list with every scene, and the prefabs.
// Serialized fields are set here as a scene or prefab file would set them.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.VFX;

public static class Game
{
    /// <summary>
    /// Radius of the circle that OnTrack lays checkpoints, finish and wall on. With 20 the circle's
    /// centre is at (20, 0, 0) and the start line is at the origin.
    /// </summary>
    public const float TrackRadius = 20f;
    /// <summary>
    /// Number of TrackTrigger objects that Race places, spaced 360 / 8 = 45 degrees apart round the
    /// track.
    /// </summary>
    public const int Checkpoints = 8;

    // Serialized on the race scene's RaceManager.
    public static float LastBoostTime = 4f;
    public static float SwitchTime = 5f;

    /// <summary>
    /// AudioManager builds one Sound per name, each with a one-second clip of the same name. Only
    /// the two names ending in Music get a looping sound.
    /// </summary>
    public static readonly string[] SoundNames =
        { "MenuMusic", "RacingMusic", "Switch", "LastPlayerBoost", "Finish", "RoundFinished", "CarBounce" };

    /// <summary>
    /// The EventSystem child carries the menu's UI input module. Program finds each player's
    /// PlayerSetupController by walking up from that module, so the controller must stay on this
    /// root object.
    /// </summary>
    public static readonly GameObject SetupMenu = Engine.Prefab(() =>
    {
        var menu = new GameObject("PlayerSetupMenu");
        menu.AddComponent<PlayerSetupController>();
        Child("EventSystem", menu).AddComponent<InputSystemUIInputModule>();
        return menu;
    });

    /// <summary>What PlayerInputManager spawns for each joining pad.</summary>
    public static readonly GameObject Player = Engine.Prefab(() =>
    {
        var player = new GameObject("PlayerInput");
        var input = player.AddComponent<PlayerInput>();
        player.AddComponent<PlayerInputHandler>();
        var spawn = player.AddComponent<SpawnPlayerSetupMenu>();
        // Instantiate copies this public reference. Because it points inside the copied hierarchy,
        // it is remapped to the clone's own PlayerInput.
        spawn.input = input;
        // The menu prefab lies outside the player's hierarchy, so every clone keeps pointing at
        // this one prefab.
        spawn.playerSetupMenuPrefab = SetupMenu;
        return player;
    });

    /// <summary>
    /// The index in this array is what Program hands to player i's setup, so pad 0 picks the red
    /// car and pad 1 the blue. The colour is RGBA and goes into the car's VisualEffect.
    /// </summary>
    public static readonly GameObject[] Cars =
        { Car("Hover Red", new Vector4(1, 0, 0, 1)), Car("Hover Blue", new Vector4(0, 0, 1, 1)) };

    /// <summary>
    /// One HUD prefab for each player index from 0 to 3, named HUD1 to HUD4.
    /// </summary>
    public static readonly GameObject[] Huds = { Hud(0), Hud(1), Hud(2), Hud(3) };

    /// <summary>
    /// Positions in this list are the build indices: Intro1 is 0, MainMenu 3, PlayerSetup 5, the
    /// race GameLoopSample 6 and Results 7. Program's race loop tests for 6, and loading by name
    /// searches these names, so reordering or renaming must keep both in step.
    /// </summary>
    public static void Install() => SceneManager.buildList = new (string, Action)[]
    {
        ("Intro1", () => { AudioManager(); Intro("Four hover cars, one screen"); }),
        ("Intro2", () => Intro("Checkpoints count, walls boost")),
        ("Intro3", () => Intro("Every few seconds the controls swap")),
        ("MainMenu", () => new GameObject("Menu").AddComponent<Menu>()),
        ("Guide", () => new GameObject("Menu").AddComponent<Menu>()),
        ("PlayerSetup", () =>
        {
            // Program reaches this object through PlayerConfigManager.Instance when pads join, so
            // the PlayerSetup scene must build it.
            new GameObject("PlayerConfigManager").AddComponent<PlayerConfigManager>();
            new GameObject("MainLayout");
        }),
        ("GameLoopSample", Race),
        ("Results", () =>
        {
            var results = new GameObject("Results");
            // Ranks writes its result into this child's Text, which Program prints once the race
            // scene has ended.
            results.AddComponent<Ranks>().ranks = Child("RanksText", results).AddComponent<Text>();
            results.AddComponent<Menu>();
        }),
    };

    /// <summary>A point on the circular track, the given degrees on from the start line; the track turns right.</summary>
    public static Vector3 OnTrack(float degrees)
    {
        float a = degrees * MathF.PI / 180f;
        // The circle is centred at (TrackRadius, 0, 0). 0 degrees gives the origin, 90 gives (20,
        // 0, 20) and 180 gives (40, 0, 0), so a car leaving the start along +z curves toward +x.
        return new Vector3(TrackRadius * (1f - MathF.Cos(a)), 0f, TrackRadius * MathF.Sin(a));
    }

    /// <summary>
    /// Writes an instance field by name, public or private, as the inspector would. A name the type
    /// lacks makes GetField return null, and SetValue then throws. Returning target lets one call
    /// nest inside another.
    /// </summary>
    public static T Set<T>(T target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        return target;
    }

    /// <summary>
    /// Makes a named, tagged object under parent when one is given. Only a positive radius adds a
    /// sphere collider, which is a trigger if isTrigger is set.
    /// </summary>
    private static GameObject Child(string name, GameObject parent, string tag = "Untagged", float radius = 0f, bool isTrigger = false)
    {
        var child = new GameObject(name) { tag = tag };
        child.transform.SetParent(parent?.transform);
        if (radius > 0f)
        {
            Collider collider = child.AddComponent<Collider>();
            collider.radius = radius;
            collider.isTrigger = isTrigger;
        }
        return child;
    }

    private static void AudioManager()
    {
        var audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        audio.sounds = Array.ConvertAll(SoundNames, n => new Sound
        {
            name = n,
            clip = new AudioClip { name = n, length = 1f },
            volumn = 1f,
            pitch = 1f,
            loop = n.EndsWith("Music"),
        });
    }

    private static void Intro(string text)
    {
        // The text starts inactive. Program runs frame after frame until something sets it active,
        // and only then goes on.
        var textObj = new GameObject("IntroText");
        textObj.AddComponent<Text>().text = text;
        textObj.SetActive(false);
        var intro = new GameObject("Intro");
        // Program's clicks press this Menu to leave the intro scenes.
        intro.AddComponent<Menu>();
        intro.AddComponent<AppearText>().TextObj = textObj;
    }

    // Checkpoints are named so that GameObjectNameComparer's descending order is the driving order.
    private static void Race()
    {
        // Four spawn points sit 4 units behind the start line, at x = -1.5, 1.5, -4.5 and 4.5. Set
        // hands the array of their transforms to LevelInitializer.
        Set(new GameObject("LevelInitializer").AddComponent<LevelInitializer>(), "PlayerSpawns", Array.ConvertAll(
            new[] { -1.5f, 1.5f, -4.5f, 4.5f }, x => { var s = Child("Spawn", null); s.transform.position = new Vector3(x, 0f, -4f); return s.transform; }));
        var race = new GameObject("RaceManager").AddComponent<RaceManager>();
        Set(race, "rounds", 1);
        Set(race, "lastBoostTime", LastBoostTime);
        Set(race, "switchTime", SwitchTime);
        // Range slicing copies the first one or two HUD prefabs into new arrays. A one-player race
        // gets HUD1, and a two-player race gets HUD1 and HUD2.
        Set(race, "huds1Player", Huds[..1]);
        Set(race, "huds2Player", Huds[..2]);
        Set(race, "huds4Player", Huds);
        for (int n = 1; n <= Checkpoints; n++)
            Child($"TrackTrigger ({n})", null, "TrackTrigger", 3f, true).transform.position = OnTrack((Checkpoints - n + 1) * 360f / Checkpoints);
        // The finish sits 8 degrees past the start, at about (0.19, 0, 2.78). The static triggers
        // near it never signal each other, because neither has a Rigidbody.
        Child("Finish", null, "Finish", 3f, true).transform.position = OnTrack(8f);
        // A solid, non-trigger obstacle tagged Track, midway between the 90 and 135 degree
        // checkpoints.
        Child("Wall", null, "Track", 2.5f).transform.position = OnTrack(112.5f);
    }

    public static GameObject Car(string name, Vector4 colour) => Engine.Prefab(() =>
    {
        // GetComponentInParent finds the root's Rigidbody from the HoverPad and Body colliders as
        // well, so the car's own colliders never report touching one another.
        var car = Child(name, null, "Player", 1f);
        car.AddComponent<Rigidbody>();
        var movement = car.AddComponent<PlayerMovement>();
        car.AddComponent<Racer>();
        car.AddComponent<TrackForce>();
        var sphere = Child("MovementSphere", car).AddComponent<Rigidbody>();
        // With the 0.02 s step that Program uses, drag 2 scales the sphere's velocity by 1 - 2 *
        // 0.02 = 0.96 every frame.
        sphere.drag = 2f;
        Set(movement, "movementSphere", sphere);
        Set(Child("HoverPad", car, radius: 1f).AddComponent<WallBoost>(), "movement", movement);
        Child("Body", car, "Car", 1f);
        // Program reads this Color back to print the colour each car shows.
        Child("Particle", car, "Particle").AddComponent<VisualEffect>().SetVector4("Color", colour);
        var camera = Child("Camera", car);
        camera.AddComponent<Camera>();
        camera.AddComponent<SplitScreen>();
        return car;
    });

    private static GameObject Hud(int playerIndex) => Engine.Prefab(() =>
    {
        // playerIndex 0 gives HUD1. The same index goes into the setter's private playerIndex
        // field.
        var hud = new GameObject($"HUD{playerIndex + 1}");
        var setter = hud.AddComponent<HUDValueSetter>();
        Set(setter, "playerIndex", playerIndex);
        Set(setter, "rankText", Child("Rank", hud).AddComponent<Text>());
        Set(setter, "roundText", Child("Round", hud).AddComponent<Text>());
        return hud;
    });
}
