/*
 * Button handlers for the menu scenes. Start plays the menu music through the shared AudioManager,
 * and the other methods load scenes by build index or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    AudioManager audioManager;

    // Start is called before the first frame update
    void Start()
    {
        audioManager = AudioManager.GetInstance;
        audioManager.Play("MenuMusic");
    }

    public void PlayGame()
    {
        SceneManager.LoadScene(5);
    }

    public void NextScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void GetBackToMenu()
    {
        SceneManager.LoadScene(3);
    }

    public void GuideButton()
    {
        SceneManager.LoadScene(4);
    }

    public void TriggerSound(string soundName)
    {
        // Passing false makes the sound restart even when it is already playing.
        audioManager.Play(soundName, false);
    }
}
