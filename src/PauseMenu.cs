using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public GameObject pauseMenu; // Pause menu panel
    public GameObject settingsPanel; // Settings panel

    /// <summary>
    /// This is static so Shooting can read it without a reference. It outlives scene loads, which
    /// is why GoToMainMenu clears it.
    /// </summary>
    public static bool isPaused = false;

    private void Start()
    {
        pauseMenu.SetActive(false);
        settingsPanel.SetActive(false);
    }
    private void Update()
    {
        // Check for ESC key only once
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPaused)
            {
                ResumeGame();
            }
            else
            {
                PauseGame();
            }
        }
    }
    public void ResumeGame()
    {
        // Hide pause menu and settings menu
        pauseMenu.SetActive(false);
        settingsPanel.SetActive(false);

        // Unfreeze time
        Time.timeScale = 1f;
        isPaused = false;
    }

    public void PauseGame()
    {
        // Show pause menu
        pauseMenu.SetActive(true);

        // Freeze time
        Time.timeScale = 0f;
        isPaused = true;
    }

    /// <summary>
    /// This only swaps the panels. Time stays frozen and isPaused stays true while settings are
    /// open.
    /// </summary>
    public void GoToSettingsMenu()
    {
        // Hide pause menu
        pauseMenu.SetActive(false);

        // Show settings menu
        settingsPanel.SetActive(true);
    }

    /// <summary>
    /// Time.timeScale and isPaused both persist across scene loads, so they are reset before
    /// loading or the menu would start frozen.
    /// </summary>
    public void GoToMainMenu()
    {
        // Remove pause menu
        Time.timeScale = 1f;
        isPaused = false;

        // Go back to main menu
        SceneManager.LoadScene("MainMenu");
    }
    public void QuitGame()
    {
        Application.Quit();
    }
}
