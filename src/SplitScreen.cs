/*
 * Gives each player camera a viewport rectangle based on the number of player configurations: full
 * screen for one, left and right halves for two, and quarters otherwise. The rectangle is picked
 * once in Start from the PlayerIndex of the parent PlayerMovement.
 */
using UnityEngine;

public class SplitScreen : MonoBehaviour
{
    private Camera currCamera;
    private Rect firstScreen;
    private Rect secondScreen;
    private Rect thirdScreen;
    private Rect fourthScreen;

    void Start()
    {
        currCamera = gameObject.GetComponent<Camera>();

        int screens = PlayerConfigManager.Instance.GetPlayerConfigs().Count;
        // With three players the quarter layout is used, and indices 0 to 2 leave the bottom-right
        // quarter empty.
        switch (screens)
        {
            case 1:
                firstScreen = new Rect(0f, 0f, 1f, 1f);
                break;
            case 2:
                firstScreen = new Rect(0f, 0f, 0.5f, 1f);
                secondScreen = new Rect(0.5f, 0f, 0.5f, 1f);
                break;
            default:
                firstScreen = new Rect(0f, 0.5f, 0.5f, 0.5f);
                secondScreen = new Rect(0.5f, 0.5f, 0.5f, 0.5f);
                thirdScreen = new Rect(0f, 0f, 0.5f, 0.5f);
                fourthScreen = new Rect(0.5f, 0f, 0.5f, 0.5f);
                break;
        }
        SetScreens();
    }

    void SetScreens()
    {
        // An index above 3 keeps the camera's current rect, and PlayerIndex changes made later by
        // RaceManager do not move the camera.
        switch (gameObject.GetComponentInParent<PlayerMovement>().PlayerIndex)
        {
            case 0:
                currCamera.rect = firstScreen;
                break;
            case 1:
                currCamera.rect = secondScreen;
                break;
            case 2:
                currCamera.rect = thirdScreen;
                break;
            case 3:
                currCamera.rect = fourthScreen;
                break;
            default:
                break;
        }
    }
}
