// The host's part at run time: plays one session from scene 0 in real time, as the engine,
// PlayerInputManager and two players' pads would.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.VFX;
using Object = UnityEngine.Object;

// Fixed frame length of 0.02 s, which is 50 frames per second of game time.
const float Step = 0.02f;
var clock = Stopwatch.StartNew();
bool quit = false;
// Records whether Application.quitting fired; the result is printed at the end, after QuitGame.
Application.quitting += () => quit = true;

Game.Install();
// The load is only queued. The Frame that follows builds scene 0.
SceneManager.LoadScene(0);
Frame();

AppearText intro = Object.FindObjectsOfType<AppearText>()[0];
while (!intro.TextObj.activeSelf) Frame();
Console.WriteLine($"{Time.time:0.0}s intro text: {intro.TextObj.GetComponent<Text>().text}");
for (int i = 0; i < 3; i++) Click(m => m.NextScene());
Click(m => m.PlayGame());

var pads = new PlayerInput[2];
for (int i = 0; i < pads.Length; i++)
{
    // Instantiate stores the index for the clone's PlayerInput to read in Awake, and then the
    // config manager is told of the join. The frame after each join lets the spawned objects run
    // Start.
    pads[i] = PlayerInput.Instantiate(Game.Player, i);
    PlayerConfigManager.Instance.HandlePlayerJoin(pads[i]);
    Frame();
}
for (int i = 0; i < pads.Length; i++)
{
    var setup = pads[i].uiInputModule.GetComponentInParent<PlayerSetupController>();
    setup.SetPlayerPrefab(Game.Cars[i]);
    setup.ReadyPlayer();
    Frame();
}

float nextPrint = 0f;
// Drives both pads every frame while the race scene, build index 6, is active. A HUD line is
// printed once per second of game time.
while (SceneManager.GetActiveScene().buildIndex == 6)
{
    foreach (PlayerInput pad in pads)
        pad.GetComponent<PlayerInputHandler>().OnMove(new InputAction.CallbackContext(new Vector2(Steer(pad), 1f)));
    Frame();
    if (Time.time < nextPrint) continue;
    nextPrint = Time.time + 1f;
    Console.WriteLine($"{Time.time,5:0.0}s HUD " + string.Join(" | ", Object.FindObjectsOfType<Text>().Select(t => t.text))
        + "   " + string.Join(", ", Object.FindObjectsOfType<PlayerMovement>().Select(car =>
            $"{car.gameObject.name} pad {car.PlayerIndex} colour {car.GetComponentInChildren<VisualEffect>().GetVector4("Color")}")));
}
Console.WriteLine(Object.FindObjectsOfType<Ranks>()[0].ranks.text);
Click(m => m.GetBackToMenu());
Click(m => m.QuitGame());
Console.WriteLine(quit ? "quit" : "still running");

// As a pad would: steer toward the next checkpoint of the car this pad drives now.
float Steer(PlayerInput pad)
{
    PlayerMovement car = Object.FindObjectsOfType<PlayerMovement>().FirstOrDefault(m => m.PlayerIndex == pad.playerIndex);
    TrackForce track = car?.GetComponent<TrackForce>();
    // Returns 0, straight ahead, while the pad has no car or its car has not yet passed a
    // checkpoint.
    if (track == null || track.PassedTrackTriggers == 0) return 0f;
    Vector3 to = track.GetNextTrigger().transform.position - car.transform.position;
    // The cross product's y is positive when the target lies to the right of forward. Divided by
    // the distance, it is the sine of the angle between them; times 3, about 19.5 degrees off
    // already gives full lock. For example, 10 degrees right gives 3 * 0.17 = 0.52.
    return Math.Clamp(3f * Vector3.Cross(car.transform.forward, to).y / Vector3.Magnitude(to), -1f, 1f);
}

void Click(Action<Menu> button)
{
    // Lets half a second of game time, 25 frames, pass before the press. One frame after the press
    // lets any scene load it queued take effect.
    for (float end = Time.time + 0.5f; Time.time < end;) Frame();
    button(Object.FindObjectsOfType<Menu>()[0]);
    Frame();
}

void Frame()
{
    Engine.Frame(Step);
    // Sleeps until the wall clock catches up with game time, so the session plays in real time.
    // When frames run slow, it does not sleep at all.
    Thread.Sleep(Math.Max(0, (int)(Time.time * 1000f - clock.ElapsedMilliseconds)));
}
