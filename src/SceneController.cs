/*
 * Handles scene switching and the restart state shared through static fields. Start records which
 * scene a restart should reload: the build index, or 2 for the tutorial scene. The game over scene
 * leaves that record unchanged. The load methods switch scenes directly or after a delay through
 * Invoke, and GotoGame reloads the recorded scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour
{
    public static int activeSceneNumber;
    public static bool SpecialRestart;
    public int IsClear;
    void Start()
    {
        IsClear = PlayerPrefs.GetInt("clear");
        // The game over scene is skipped so that activeSceneNumber still names the scene the
        // player just left.
        if (SceneManager.GetActiveScene().name != "GameOverScene")
        {
            if (SceneManager.GetActiveScene().name != "TutolialScene")
            {
                activeSceneNumber = SceneManager.GetActiveScene().buildIndex;
            }
            else
            {
                activeSceneNumber = 2;
            }
        }
        // Returning to build index 0 clears SpecialRestart.
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            SpecialRestart = false;
        }
        // Endless keeps whatever time scale was set before it loaded; every other scene resets it
        // to 1.
        if (SceneManager.GetActiveScene().name != "Endless")
        {
            Time.timeScale = 1f;
        }
    }
    public void ClearSave()
    {
        IsClear = 1;
        PlayerPrefs.SetInt("clear", IsClear);
        PlayerPrefs.SetInt("aaa", 0);
        PlayerPrefs.Save();
    }
    public void GameOver()
    {
        SceneManager.LoadScene("GameOverScene");
    }
    public void Clear()
    {
        SceneManager.LoadScene("End");
    }
    public void GotoNextStage()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
    public void Quit()
    {
        SceneManager.LoadScene("StartScene");
    }
    public void StartGame(float time)
    {
        // Invoke finds the method by its string name, so renaming LoadGameScene or the other
        // invoked methods stops these calls from reaching them.
        Invoke("LoadGameScene", time);
    }
    public void StartEndless(float time)
    {
        Invoke("LoadEndless", time);
    }
    void LoadEndless()
    {
        SceneManager.LoadScene("Endless");
    }
    void LoadGameScene()
    {
        SceneManager.LoadScene("TutolialScene");
    }
    public void RestartSpecial(bool special)
    {
        SpecialRestart = special;
        // Unlike Restart, this reloads at once with no delay.
        GotoGame();
    }
    public void Restart(float time)
    {
        Invoke("GotoGame", time);
    }
    public void InvokeQuit(float time)
    {
        Invoke("Quit", time);
    }
    void GotoGame()
    {
        SceneManager.LoadScene(activeSceneNumber);
    }
}
