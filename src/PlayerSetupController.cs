using UnityEngine;

/// <summary>
/// One player's setup menu. Its buttons pick a car and ready the player it was spawned for.
/// </summary>
public class PlayerSetupController : MonoBehaviour
{
    private int playerIndex;

    public void SetPlayerIndex(int pi)
    {
        playerIndex = pi;
    }

    public void SetPlayerPrefab(GameObject prefab)
    {
        PlayerConfigManager.Instance.SetPlayerPrefab(playerIndex, prefab);
    }

    public void ReadyPlayer()
    {
        PlayerConfigManager.Instance.ReadyPlayer(playerIndex);
    }
}
