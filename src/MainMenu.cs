using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// The game scene has to be listed directly after this scene in the build settings.
    /// </summary>
    public void PlayGame()
    {
        // Uses build settings to skip the main menu
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
