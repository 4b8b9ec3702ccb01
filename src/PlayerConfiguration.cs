/*
 * Holds one joined player's PlayerInput and index, both taken at construction, plus the ready flag
 * and car prefab that are set later.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerConfiguration
{
    public PlayerConfiguration(PlayerInput pi) {
        PlayerIndex = pi.playerIndex;
        Input = pi;
    }
    public PlayerInput Input { get; private set; }
    public int PlayerIndex { get; private set; }
    public bool isReady { get; set; }
    public GameObject playerPrefab { get; set; }
}
