/*
 * Checks the heart display, the game-over path, and SceneController's restart, special restart and
 * quit. Load registers a builder under a scene name, loads it and steps two frames. BuildStage
 * adds a controller, a player and the hearts UI wired to that scene's SceneController. Heart reads
 * the sprite name of heart i, and most tests assert on the active scene name and SceneController's
 * statics.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Hearts, game over and the scene loads behind them.
public class HeartsTests : Scene
{
    SomebodyToLove hearts;
    SceneController scene;

    void Load(string name, System.Action build)
    {
        SceneManager.Register(name, build);
        SceneManager.LoadScene(name);
        Engine.Step(Frame);
        Engine.Step(Frame);
    }

    void BuildStage()
    {
        Stage.MainCamera();
        scene = Stage.Controller().GetComponent<SceneController>();
        Stage.Player(new Vector3(0f, 0f, 0.25f)).GetComponent<Rigidbody>().useGravity = false;
        hearts = Stage.Hearts(scene);
    }

    string Heart(int i) => hearts.transform.GetChild(i).GetComponent<Image>().sprite.name;

    [Fact]
    public void HitsDimHeartsMuteTheMusicAndZeroLoadsGameOver()
    {
        Load("Stage0", BuildStage);
        AudioSource music = Camera.main.GetComponent<AudioSource>();
        // Dropping from 5 to 3 hit points shows three "on" hearts and two "no" hearts, plays
        // damage, turns on film grain and nearly mutes the music for about a second.
        SomebodyToLove.playerHitPoint = 3;
        Engine.Step(Frame);
        Assert.Equal(new[] { "on", "on", "on", "no", "no" }, new[] { Heart(0), Heart(1), Heart(2), Heart(3), Heart(4) });
        Assert.Equal("damage", GameObject.Find("Player").GetComponent<AudioSource>().oneShots[0].name);
        GameObject.Find("GameController").GetComponent<Volume>().profile.TryGet(out FilmGrain grain);
        Assert.True(grain.active);
        Assert.True(music.volume < 0.1f);
        Run(1.1f);
        Assert.Equal(1f, music.volume);

        // At zero, time stops at once. The game-over scene is expected between 0.1 s and 0.3 s
        // later, with time scale back to 1 and activeSceneNumber 3.
        SomebodyToLove.playerHitPoint = 0;
        Engine.Step(Frame);
        Assert.Equal(0f, Time.timeScale);
        Run(0.1f);
        Assert.Equal("Stage0", SceneManager.GetActiveScene().name);
        Run(0.2f);
        Assert.Equal("GameOverScene", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(3, SceneController.activeSceneNumber);
    }

    [Fact]
    public void GameOverShowsTheSpecialRestartOnlyAfterTheBoss()
    {
        GameObject button = null;
        // The builder runs on each load and makes a fresh button, which the test reads again after
        // the second load.
        System.Action build = () =>
        {
            button = new GameObject("SpecialRestart");
            button.SetActive(false);
            new GameObject("GameOver").AddComponent<GameOverSystem>().Set("specialRestartButton", button);
        };
        Load("GameOverScene", build);
        Assert.False(button.activeSelf);
        SceneController.SpecialRestart = true;
        Load("GameOverScene", build);
        Assert.True(button.activeSelf);
    }

    [Fact]
    public void RestartRestartSpecialAndQuitLoadTheirScenes()
    {
        Load("TutolialScene", () => scene = new GameObject("Scene").AddComponent<SceneController>());
        // Loading GameOverScene leaves activeSceneNumber at 2, so Restart(1f) goes back to
        // TutolialScene after about one second, not at once.
        Assert.Equal(2, SceneController.activeSceneNumber);
        Load("GameOverScene", () => scene = new GameObject("Scene").AddComponent<SceneController>());
        Assert.Equal(2, SceneController.activeSceneNumber);
        scene.Restart(1f);
        Run(0.9f);
        Assert.Equal("GameOverScene", SceneManager.GetActiveScene().name);
        Run(0.2f);
        Assert.Equal("TutolialScene", SceneManager.GetActiveScene().name);

        Load("GameOverScene", () => scene = new GameObject("Scene").AddComponent<SceneController>());
        // RestartSpecial(true) sets the flag and loads TutolialScene within one frame.
        scene.RestartSpecial(true);
        Engine.Step(Frame);
        Assert.True(SceneController.SpecialRestart);
        Assert.Equal("TutolialScene", SceneManager.GetActiveScene().name);

        Load("GameOverScene", () => scene = new GameObject("Scene").AddComponent<SceneController>());
        scene.Quit();
        Engine.Step(Frame);
        Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
    }
}
