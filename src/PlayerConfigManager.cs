/*
 * Keeps one persistent list of joined players. HandlePlayerJoin adds a configuration for each new
 * PlayerInput index, SetPlayerPrefab assigns each player's car, and ReadyPlayer loads the race
 * scene once every listed player is ready. The index arguments are list positions, which match
 * player indices only when players join in index order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class PlayerConfigManager : MonoBehaviour
{
    public static PlayerConfigManager Instance { get; private set; }
    private List<PlayerConfiguration> playerConfigs;

    private void Awake() {
        // A second instance destroys itself, so the first one and its config list stay in charge.
        if(Instance != null) {
            Debug.Log("[Singleton] Trying to instantiate a seccond instance of a singleton class.");
            Destroy(gameObject);
            return;
        }
        else {
            Instance = this;
            DontDestroyOnLoad(Instance);
            playerConfigs = new List<PlayerConfiguration>();
        }
    }

    public void HandlePlayerJoin(PlayerInput pi) {
        Debug.Log("player joined " + pi.playerIndex);
        // Parenting the PlayerInput under this persistent object carries it across scene loads.
        pi.transform.SetParent(transform);
        if (!playerConfigs.Any(p => p.PlayerIndex == pi.playerIndex)) {
            playerConfigs.Add(new PlayerConfiguration(pi));
        }
    }

    public List<PlayerConfiguration> GetPlayerConfigs() {
        return playerConfigs;
    }

    public void SetPlayerPrefab(int index, GameObject prefab) {
        playerConfigs[index].playerPrefab = prefab;
        // This writes the index onto the prefab's PlayerMovement, so cars spawned from that prefab
        // start with it.
        playerConfigs[index].playerPrefab.GetComponent<PlayerMovement>().PlayerIndex = index;
    }

    public void ReadyPlayer(int index){
        playerConfigs[index].isReady = true;
        if (playerConfigs.All(p => p.isReady)) {
            SceneManager.LoadScene("GameLoopSample");
        }
    }
}
