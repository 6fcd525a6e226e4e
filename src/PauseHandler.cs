using UnityEngine;

/// <summary>
/// Escape pauses the game by setting timeScale to 0; Unpause restores it to 1.
/// </summary>
public class PauseHandler : MonoBehaviour
{
    [SerializeField] GameObject pauseMenu;

    bool paused;

    // Start is called before the first frame update
    void Start()
    {
        pauseMenu.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Escape only pauses; unpausing is done through Unpause.
        if (Input.GetKeyDown(KeyCode.Escape)) { Pause(); }
    }

    public void Pause()
    {
        pauseMenu.SetActive(true);
        Time.timeScale = 0f;
    }

    public void Unpause()
    {
        pauseMenu.SetActive(false);
        Time.timeScale = 1f;
    }

    public void Quit()
    {
        Application.Quit();
    }
}
