/*
 * Switches the game between playing and paused: pausing stops scaled time, frees and shows the
 * cursor, swaps the UI holder for the pause panel and pauses the music, and resuming undoes each
 * of these steps. GameManager.isPaused records the state, and OnPressEscape toggles it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class PauseMenu : MonoBehaviour
{
    public static PauseMenu instance;

    public GameObject pauseMenuPanel;
    public GameObject UIHolder;

    private void Awake()
    {
        // A second copy logs an error and is not registered, so instance keeps pointing at the
        // first copy.
        if (instance != null)
        {
            Debug.LogError("More than 1 PauseMenu in scene!");
            return;
        }
        instance = this;
    }

    public void OnPressEscape()
    {
        // The flag is flipped first and then read, so each press picks the opposite branch from
        // the last one.
        GameManager.instance.isPaused = !GameManager.instance.isPaused;
        if (GameManager.instance.isPaused) PauseGame();
        else ResumeGame();
    }

    public void ResumeGame()
    {
        Time.timeScale = 1f;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        UIHolder.SetActive(true);
        pauseMenuPanel.SetActive(false);
        MusicController.instance.UnpauseCurrentTrack();
        GameManager.instance.isPaused = false;
    }
    public void PauseGame()
    {
        Time.timeScale = 0f;
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        UIHolder.SetActive(false);
        pauseMenuPanel.SetActive(true);
        MusicController.instance.PauseCurrentTrack();
        GameManager.instance.isPaused = true;
    }

    public void QuitGame()
    {
        GameManager.instance.QuitApplication();
    }

    public void GoToMainMenu()
    {
        // Scaled time is restored before leaving, because a pause leaves timeScale at 0.
        Time.timeScale = 1f;
        GameManager.instance.GoToMainMenu();
    }
}
