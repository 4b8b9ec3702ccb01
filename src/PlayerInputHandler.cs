using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerInputHandler : MonoBehaviour
{
    private PlayerMovement movement;
    private int index;

    void Awake()
    {
        // -1 means no movement has been bound yet.
        index = -1;
        SetMovementByIndex();
    }

    private void Update() {
        // Re-resolves every frame because movement objects only exist after the race scene spawns
        // them.
        SetMovementByIndex();
    }

    public void OnMove(InputAction.CallbackContext context) {
        if(movement != null){
            movement.SetInputVector(context.ReadValue<Vector2>());
        }
    }

    private void SetMovementByIndex() {
        PlayerInput input = GetComponent<PlayerInput>();
        PlayerMovement[] playerMovements = FindObjectsOfType<PlayerMovement>();
        if (playerMovements.Length != 0) {
            // The first binding uses playerIndex and stores it on the movement. Later lookups pick
            // the movement that holds that index, which changes car when Switch rotates indices.
            if (index == -1) {
                movement = playerMovements[input.playerIndex];
                movement.PlayerIndex = input.playerIndex;
            }
            else {
                movement = System.Array.Find(playerMovements, m => m.PlayerIndex == index);
            }
            index = movement.PlayerIndex;
        }
    }
}
