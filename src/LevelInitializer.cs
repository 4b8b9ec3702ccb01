/*
 * Spawns each configured player's prefab at the spawn point with the same index, parented to this
 * object, so PlayerSpawns needs at least one entry per player.
 */
using UnityEngine;

public class LevelInitializer : MonoBehaviour
{
    [SerializeField]
    private Transform[] PlayerSpawns;

    private void Start() {
        PlayerConfiguration[] playerConfigs = PlayerConfigManager.Instance.GetPlayerConfigs().ToArray();
        for (int i = 0; i < playerConfigs.Length; i++){
            Instantiate(playerConfigs[i].playerPrefab, PlayerSpawns[i].position, PlayerSpawns[i].rotation, gameObject.transform);
        }
    }
}
