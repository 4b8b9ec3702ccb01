/*
 * Tests the race that Play.Race sets up. It covers spawn spots, split-screen camera rects and the
 * HUD set for each player count, the order of track triggers, and that each pad drives its own
 * car. It also covers the track force's heading correction, boosts from wall contact, live ranks
 * shown on the HUD, the catch-up boost, index switching, and the finish order that leads to the
 * results screen. Cars are moved with Play.Put, and time is passed with Frames, or with Wait for
 * real-time timers. Private fields are read with Play.Get and set with Game.Set.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.VFX;
using Xunit;
using Object = UnityEngine.Object;

public class RaceTests
{
    static readonly Vector4 Red = new Vector4(1, 0, 0, 1), Blue = new Vector4(0, 0, 1, 1);

    /// <summary>
    /// The speed is taken from the movement sphere's velocity, since the sphere is the body that
    /// moves.
    /// </summary>
    static float Speed(PlayerMovement car) => Vector3.Magnitude(Play.Get<Rigidbody>(car, "movementSphere").velocity);

    static Vector4 Colour(PlayerMovement car) => car.GetComponentInChildren<VisualEffect>().GetVector4("Color");

    /// <summary>
    /// Texts come in FindObjectsOfType order, which the expected arrays in the rank test follow.
    /// </summary>
    static string[] Hud() => Object.FindObjectsOfType<Text>().Select(t => t.text).ToArray();

    [Fact]
    public void LevelSpawnsCarsAndTakesTheHudSetMusicAndScreenPartsForThePlayerCount()
    {
        // Each case pairs a player count with the camera rect each car should get: the full
        // screen, the left and right halves, or quarters with the top row first.
        foreach (var (players, screens) in new[]
        {
            (1, new[] { new Rect(0f, 0f, 1f, 1f) }),
            (2, new[] { new Rect(0f, 0f, 0.5f, 1f), new Rect(0.5f, 0f, 0.5f, 1f) }),
            (4, new[] { new Rect(0f, 0.5f, 0.5f, 0.5f), new Rect(0.5f, 0.5f, 0.5f, 0.5f), new Rect(0f, 0f, 0.5f, 0.5f), new Rect(0.5f, 0f, 0.5f, 0.5f) }),
        })
        {
            Play.Race(players);
            Transform[] spawns = Play.Get<Transform[]>(Play.Find<LevelInitializer>(), "PlayerSpawns");
            for (int i = 0; i < players; i++)
            {
                Assert.Equal(spawns[i].position.x, Play.Car(i).transform.position.x);
                Assert.Equal(screens[i], Play.Car(i).GetComponentInChildren<Camera>().rect);
            }
            // The HUD set in use must be the very array named for the player count, for example
            // huds2Player for two players.
            Assert.Same(Play.Get<GameObject[]>(RaceManager.Instance, $"huds{players}Player"), Play.Get<GameObject[]>(RaceManager.Instance, "hudsInGame"));
            Assert.Equal(players, Object.FindObjectsOfType<HUDValueSetter>().Length);
        }
        // The music is checked after the loop, which ends on the four-player race.
        Assert.True(Play.Source("RacingMusic").isPlaying);
        Assert.False(Play.Source("MenuMusic").isPlaying);
    }

    [Fact]
    public void TrackTriggersRunInDescendingNumberOrderAndCloseTheLoopOnce()
    {
        var named = new[] { "TrackTrigger (2)", "TrackTrigger", "TrackTrigger (10)", "TrackTrigger (9)" }.Select(n => new GameObject(n)).ToArray();
        // The comparer orders names by the number in brackets, highest first, so (10) comes before
        // (9), which plain string order would not give. A name with no number goes last.
        Array.Sort(named, new GameObjectNameComparer());
        Assert.Equal(new[] { "TrackTrigger (10)", "TrackTrigger (9)", "TrackTrigger (2)", "TrackTrigger" }, named.Select(g => g.name));

        Play.Race(1);
        // The race's list runs from 8 down to 1 and repeats 8 once at the end to close the loop.
        Assert.Equal(new[] { 8, 7, 6, 5, 4, 3, 2, 1, 8 }.Select(n => $"TrackTrigger ({n})"), RaceManager.Instance.GetTrackTriggers().Select(t => t.name));
    }

    [Fact]
    public void PadsDriveTheirOwnCarsAndTrackForceCountsCheckpointsAndTurnsBack()
    {
        PlayerInput[] pads = Play.Race(2);
        PlayerMovement red = Play.Car(0), blue = Play.Car(1);
        Play.Drive(pads[0], 0f, -1f);
        Play.Drive(pads[1], 0f, 0f);
        Play.Frames(5);
        // Full reverse on pad 0 gives the same speed as no input on pad 1.
        Assert.Equal(Speed(blue), Speed(red));
        Play.Drive(pads[0], 0f, 1f);
        Play.Drive(pads[1], 1f, 0f);
        Play.Frames(5);
        Assert.True(Speed(red) > Speed(blue));
        Assert.Equal(0f, red.transform.forward.x);
        Assert.True(blue.transform.forward.x > 0f);

        TrackForce track = red.GetComponent<TrackForce>();
        Play.Drive(pads[0], 0f, 0f);
        // Passing trigger (1) and then trigger (8) counts two triggers, and the next target
        // becomes (7), following the descending list.
        Play.Put(red, Play.Trigger("TrackTrigger (1)"));
        Play.Put(red, Play.Trigger("TrackTrigger (8)"));
        Assert.Equal(2, track.PassedTrackTriggers);
        Assert.Equal("TrackTrigger (7)", track.GetNextTrigger().name);
        Vector3 segment = Play.Trigger("TrackTrigger (7)") - Play.Trigger("TrackTrigger (8)");
        float along = Vector3.Angle(Vector3.forward, segment);
        // A heading 50° off the segment stays as it is over two frames, while 70° off is turned
        // back to 67°. So only headings past some limit get corrected.
        for (int i = 0; i < 2; i++)
        {
            red.transform.rotation = Quaternion.Euler(0f, along + 50f, 0f);
            Play.Frames(1);
        }
        Assert.Equal(50f, Vector3.Angle(red.transform.forward, segment), 0.01f);
        red.transform.rotation = Quaternion.Euler(0f, along + 70f, 0f);
        Play.Frames(2);
        Assert.Equal(67f, Vector3.Angle(red.transform.forward, segment), 0.01f);
    }

    [Fact]
    public void WallContactsStackTheBoostUpToItsCapThenItResets()
    {
        Play.Race(1);
        PlayerMovement car = Play.Car(0);
        TrackForce track = car.GetComponent<TrackForce>();
        // The boost is shortened to 0.3 s so that the 0.4 s wait below outlasts it.
        Game.Set(car, "boostDuration", 0.3f);
        Vector3 wall = GameObject.FindGameObjectsWithTag("Track")[0].transform.position;
        // Moving the car 10 units away before each return makes each return a new wall contact.
        // Each contact adds 0.25 to the booster up to 1.75 and halves the offset, 30, 15, then
        // 7.5. The fourth contact leaves both at their caps.
        foreach (var (booster, offset) in new[] { (1.25f, 30f), (1.5f, 15f), (1.75f, 7.5f), (1.75f, 7.5f) })
        {
            Play.Put(car, wall + new Vector3(10f, 0f, 0f));
            Play.Put(car, wall);
            Assert.Equal(booster, Play.Get<float>(car, "booster"));
            Assert.Equal(offset, track.RotationOffset);
        }
        // Once the 0.3 s boost has run out, one frame puts the booster back to 1 and the offset
        // back to 60.
        Play.Wait(0.4f);
        Play.Frames(1);
        Assert.Equal(1f, Play.Get<float>(car, "booster"));
        Assert.Equal(60f, track.RotationOffset);
    }

    [Fact]
    public void RanksGoByCheckpointsThenByNearnessToTheNextAndTheHudShowsThem()
    {
        Play.Race(2);
        PlayerMovement red = Play.Car(0), blue = Play.Car(1);
        Play.Put(blue, Play.Trigger("TrackTrigger (1)"));
        // Each HUD shows a rank and a round. With blue on trigger (1), the first HUD reads 2. and
        // the second reads 1., yet player 0 is still the red car.
        Assert.Equal(new[] { "2.", "0 / 1", "1.", "0 / 1" }, Hud());
        Assert.Same(red.gameObject, RaceManager.Instance.GetPlayerByIndex(0));
        Play.Put(blue, Play.Trigger("TrackTrigger (1)") + new Vector3(-10f, 0f, 0f));
        Play.Put(red, Play.Trigger("TrackTrigger (1)"));
        // With blue moved 10 units back and red on the trigger, red now leads.
        Assert.Equal(new[] { "1.", "0 / 1", "2.", "0 / 1" }, Hud());
        Play.Put(blue, Play.Trigger("TrackTrigger (1)") + new Vector3(4f, 0f, 9f));
        // Blue's new spot, offset from the same trigger, puts it in front again.
        Assert.Equal(new[] { "2.", "0 / 1", "1.", "0 / 1" }, Hud());
    }

    [Fact]
    public void EveryLastBoostTimeTheLastCarGetsTheCatchUpBoost()
    {
        Play.Race(2, lastBoostTime: 0.5f);
        PlayerMovement red = Play.Car(0), blue = Play.Car(1);
        // Putting red on the trigger leaves blue last. After 0.6 s, which is past the 0.5 s
        // interval, one frame logs the boost and gives blue a booster of 2 and an offset of 1,
        // while red keeps 1.
        Play.Put(red, Play.Trigger("TrackTrigger (1)"));
        Play.Wait(0.6f);
        Assert.Contains("LastPlayerBoost", Play.Output(() => Play.Frames(1)));
        Assert.Equal(2f, Play.Get<float>(blue, "booster"));
        Assert.Equal(1f, blue.GetComponent<TrackForce>().RotationOffset);
        Assert.Equal(1f, Play.Get<float>(red, "booster"));
    }

    [Fact]
    public void SwitchRotatesIndicesColoursFollowAndEachPadDrivesTheCarHoldingItsIndex()
    {
        PlayerInput[] pads = Play.Race(2, switchTime: 0.5f);
        PlayerMovement red = Play.Car(0), blue = Play.Car(1);
        Play.Put(blue, Play.Trigger("TrackTrigger (1)"));
        Play.Wait(0.6f);
        Play.Frames(1);
        // Pushing the timer back to 60 s after the first switch stops a second switch during the
        // driving check.
        Game.Set(RaceManager.Instance, "switchTime", 60f);
        Assert.Equal((1, 0), (red.PlayerIndex, blue.PlayerIndex));
        // After the switch the indices are swapped and the colours follow them, so the red car now
        // shows blue.
        Assert.Equal((Blue, Red), (Colour(red), Colour(blue)));
        Play.Frames(1);
        Vector3 redHeading = red.transform.forward, blueHeading = blue.transform.forward;
        for (int i = 0; i < 4; i++)
        {
            Play.Drive(pads[0], 1f, 0f);
            Play.Drive(pads[1], 0f, 0f);
            Play.Frames(1);
        }
        Assert.Equal(redHeading, red.transform.forward);
        Assert.NotEqual(blueHeading, blue.transform.forward);
    }

    [Fact]
    public void FinishOrderIsRecordedAndTheResultsShowItOnceEveryCarHasFinished()
    {
        Play.Race(2);
        PlayerMovement red = Play.Car(0), blue = Play.Car(1);
        // Putting red onto blue's spot makes the cars collide, which plays the bounce sound.
        Play.Put(red, blue.transform.position);
        Assert.True(Play.Source("CarBounce").isPlaying);
        Vector3 finish = Play.Trigger("Finish"), away = finish + new Vector3(-10f, 0f, 0f);
        // Blue finishes first. The first pass over the finish counts round 1 and keeps the race
        // scene at index 6. Driving away and back finishes the car, and after both cars finish,
        // the results show blue in first place.
        foreach (PlayerMovement car in new[] { blue, red })
        {
            Play.Put(car, finish);
            Assert.Equal(1, car.GetComponent<Racer>().CurrentRound);
            Assert.Equal(6, SceneManager.GetActiveScene().buildIndex);
            Play.Put(car, away);
            Play.Put(car, finish);
        }
        Assert.Equal("Results", SceneManager.buildList[SceneManager.GetActiveScene().buildIndex].name);
        Assert.Equal("Ranks: \n1. place => Hover Blue\n2. place => Hover Red\n", Play.Find<Ranks>().ranks.text);
        Play.Frames(1);
        // One more frame after the results load, the race manager is gone, so Unity's bool check
        // on it gives false.
        Assert.False(RaceManager.Instance);
    }
}
