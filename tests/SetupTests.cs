/*
 * Tests the player setup scene at build index 5. It checks that joining keeps one config per
 * player even when the same pad is handed over twice, and that a pad and its config survive a
 * scene change. It checks that going back does not leave two config managers, and that the race
 * loads only after every player has picked a car and readied.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SetupTests
{
    [Fact]
    public void JoinKeepsOneConfigPerPlayerAndItsInputAcrossScenes()
    {
        Play.Load(5);
        var pad = Play.Join(0);
        // Handing the same pad over again adds no config, so the indices stay 0 and 1.
        PlayerConfigManager.Instance.HandlePlayerJoin(pad);
        Play.Join(1);
        Assert.Equal(new[] { 0, 1 }, PlayerConfigManager.Instance.GetPlayerConfigs().Select(c => c.PlayerIndex));
        Assert.Equal("MainLayout", Play.Setup(pad).transform.parent.gameObject.name);
        Play.Go(3);
        Assert.True(pad);
        Assert.Same(pad, PlayerConfigManager.Instance.GetPlayerConfigs()[0].Input);
        // A pad joining outside the setup scene gets no UI input module.
        Assert.Null(Play.Join(2).uiInputModule);
        Play.Go(5);
        Play.Frames(1);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<PlayerConfigManager>());
    }

    [Fact]
    public void RaceLoadsOnlyWhenEveryPlayerHasPickedAndReadied()
    {
        Play.Load(5);
        var pads = new[] { Play.Join(0), Play.Join(1) };
        Play.Setup(pads[1]).SetPlayerPrefab(Game.Cars[0]);
        // Picking writes the player's index onto the shared car prefab itself and stores that
        // prefab in config 1.
        Assert.Equal(1, Game.Cars[0].GetComponent<PlayerMovement>().PlayerIndex);
        Assert.Same(Game.Cars[0], PlayerConfigManager.Instance.GetPlayerConfigs()[1].playerPrefab);
        Play.Setup(pads[1]).ReadyPlayer();
        Play.Frames(1);
        // With only one of the two players ready, the setup scene stays.
        Assert.Equal(5, SceneManager.GetActiveScene().buildIndex);
        Play.Setup(pads[0]).SetPlayerPrefab(Game.Cars[1]);
        Play.Setup(pads[0]).ReadyPlayer();
        Play.Frames(1);
        // Once both players are ready, one frame loads the race scene.
        Assert.Equal("GameLoopSample", SceneManager.buildList[SceneManager.GetActiveScene().buildIndex].name);
    }
}
