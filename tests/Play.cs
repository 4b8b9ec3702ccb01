/*
 * Static helpers that every test class uses to load scenes, advance the engine in fixed steps,
 * join pads, pick cars, place cars, read private fields by reflection and capture console output.
 * Race chains Load, the setup scene, the joins and the picks, so race tests begin on the race's
 * first frame. The helpers share the active scene, the singletons and Console.Out, so test
 * parallelization is turned off for the whole assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes and prefabs frame by frame, without waiting in real time.</summary>
static class Play
{
    /// <summary>
    /// Race gives player i the car at Cars[i], so this list must hold at least as many cars as the
    /// largest player count a test asks for.
    /// </summary>
    static readonly GameObject[] Cars = Game.Cars.Concat(new[]
        { Game.Car("Hover Green", new Vector4(0, 1, 0, 1)), Game.Car("Hover Yellow", new Vector4(1, 1, 0, 1)) }).ToArray();

    public static void Load(int scene)
    {
        // Reset and install run before the scene load. Go then runs one frame, so the scene's
        // startup code has run by the time Load returns.
        Engine.Reset();
        Game.Install();
        Go(scene);
    }

    public static void Go(int scene)
    {
        SceneManager.LoadScene(scene);
        Frames(1);
    }

    public static void Frames(int count, float step = 0.02f)
    {
        // Each call passes count times step of engine time with no real waiting. For example,
        // Frames(84, 0.1f) advances 8.4 s.
        for (int i = 0; i < count; i++) Engine.Frame(step);
    }

    /// <summary>
    /// Returns the first object found and throws IndexOutOfRangeException when none of that type
    /// exists.
    /// </summary>
    public static T Find<T>() where T : Object => Object.FindObjectsOfType<T>()[0];

    /// <summary>
    /// Array.Find returns null for a name no sound has, so reading .source then throws a
    /// NullReferenceException.
    /// </summary>
    public static AudioSource Source(string sound) => Array.Find(AudioManager.GetInstance.sounds, s => s.name == sound).source;

    public static PlayerInput Join(int index)
    {
        // The pad is created with the given player index and passed to the config manager, as a
        // device joining would be.
        PlayerInput pad = PlayerInput.Instantiate(Game.Player, index);
        PlayerConfigManager.Instance.HandlePlayerJoin(pad);
        return pad;
    }

    public static PlayerSetupController Setup(PlayerInput pad) => pad.uiInputModule.GetComponentInParent<PlayerSetupController>();

    /// <summary>From the intro, the setup screen and the picks up to the first frame of the race.</summary>
    public static PlayerInput[] Race(int players, float lastBoostTime = 60f, float switchTime = 60f)
    {
        // The timings are set before the race starts. The 60 s defaults keep the catch-up boost
        // and the index switch from firing in short tests.
        Game.LastBoostTime = lastBoostTime;
        Game.SwitchTime = switchTime;
        Load(0);
        // Build index 5 is the setup scene. The two frames after the last ready let the scene
        // change take effect and let the race scene run its first frame.
        Go(5);
        PlayerInput[] pads = Enumerable.Range(0, players).Select(Join).ToArray();
        for (int i = 0; i < players; i++)
        {
            Setup(pads[i]).SetPlayerPrefab(Cars[i]);
            Setup(pads[i]).ReadyPlayer();
        }
        Frames(2);
        return pads;
    }

    public static PlayerMovement Car(int i) => RaceManager.Instance.GetPlayerByIndex(i).GetComponent<PlayerMovement>();

    /// <summary>Sets the car down at a place, at rest; its colliders get there in the next frame's Update.</summary>
    public static void Put(PlayerMovement car, Vector3 position)
    {
        // The private movement sphere is what moves, so it is placed here rather than the car's
        // transform. Zeroing its velocity keeps it from drifting away from the spot.
        var sphere = Get<Rigidbody>(car, "movementSphere");
        sphere.transform.position = position;
        sphere.velocity = default;
        Frames(2);
    }

    public static void Drive(PlayerInput pad, float x, float y) =>
        pad.GetComponent<PlayerInputHandler>().OnMove(new InputAction.CallbackContext(new Vector2(x, y)));

    public static Vector3 Trigger(string name) => GameObject.Find(name).transform.position;

    /// <summary>
    /// Reads a private instance field by reflection. An unknown field name makes GetField return
    /// null, which throws, and a wrong T makes the cast throw.
    /// </summary>
    public static T Get<T>(object target, string field) =>
        (T)target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);

    /// <summary>
    /// Blocks the thread in real time, for the timers the race tests reach with Wait instead of
    /// Frames.
    /// </summary>
    public static void Wait(float seconds) => Thread.Sleep((int)(seconds * 1000));

    public static string Output(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        // The finally puts the previous writer back even when the action throws, so later tests
        // still write to the real console.
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }
}
