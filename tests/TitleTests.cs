/*
 * Recreates the title scene with a volume profile holding Bloom, ChromaticAberration and
 * FilmGrain, a SceneController, and a StartController wired to four hidden objects and two clips.
 * It then checks the intro, the start screen, input handling and scene loads. Load registers that
 * builder and steps two frames, so title, scene, profile and the hidden objects are set only after
 * Load, and calling it again rebuilds all of them. Effect reads an effect back from the profile,
 * so tests see the values the controller wrote. The opening test uses an opning component on its
 * own, without Load.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using Xunit;

// The title, and the opening.
public class TitleTests : Scene
{
    StartController title;
    SceneController scene;
    GameObject startText, jap, copyright, endless;
    VolumeProfile profile;

    /// <summary>
    /// Starting these objects inactive lets the tests assert on activeSelf as the controller
    /// reveals each one.
    /// </summary>
    static GameObject Hidden(string name)
    {
        var g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    void Load()
    {
        SceneManager.Register("StartScene", () =>
        {
            Stage.MainCamera();
            GameObject volume = Stage.Obj("Volume", Vector3.zero, typeof(Volume), typeof(AudioSource));
            profile = volume.GetComponent<Volume>().profile;
            profile.Add<Bloom>();
            profile.Add<ChromaticAberration>();
            profile.Add<FilmGrain>();
            scene = new GameObject("Scene").AddComponent<SceneController>();
            GameObject t = Stage.Obj("Title", Vector3.zero, typeof(AudioSource));
            // Anmaku starts fully transparent, and VolumeTornDown later fades it to black.
            Stage.Child(t, "Anmaku", Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().color = Color.clear;
            title = t.AddComponent<StartController>().Set("StartText", startText = Hidden("StartText")).Set("jap", jap = Hidden("jap"))
                .Set("copyright", copyright = Hidden("copyright")).Set("endless", endless = Hidden("endless"))
                .Set("audioClip", new AudioClip("jingle")).Set("radio", new AudioClip("radio")).Set("scene", scene);
        });
        SceneManager.LoadScene("StartScene");
        Engine.Step(Frame);
        Engine.Step(Frame);
    }

    /// <summary>
    /// TryGet leaves effect null when the profile has no component of type T. Load adds only these
    /// three types.
    /// </summary>
    T Effect<T>() where T : VolumeComponent
    {
        profile.TryGet(out T effect);
        return effect;
    }

    [Fact]
    public void IntroThenStartScreenAndMouseTilt()
    {
        SceneController.SpecialRestart = true;
        Load();
        // Loading the title clears SpecialRestart, which was set to true just before.
        Assert.False(SceneController.SpecialRestart);
        Run(10f);
        Assert.False(Effect<ChromaticAberration>().active);
        Assert.False(Effect<FilmGrain>().active);
        // After the 10 s intro, chromatic aberration and film grain are off, bloom intensity is 5,
        // jap is shown, and jingle is the first one-shot on the Volume source. The start text
        // needs another 0.6 s.
        Assert.Equal(5f, Effect<Bloom>().intensity.value);
        Assert.True(jap.activeSelf);
        Assert.Equal("jingle", GameObject.Find("Volume").GetComponent<AudioSource>().oneShots[0].name);
        Assert.False(startText.activeSelf);
        Run(0.6f);
        Assert.True(startText.activeSelf && copyright.activeSelf);
        Assert.False(endless.activeSelf);
        Assert.Equal("radio", title.GetComponent<AudioSource>().clip.name);

        // The title turns about y to 0.3 times the world x of this screen point taken at depth 18,
        // and after 1.2 s it sits exactly on that angle.
        Input.mousePosition = new Vector3(1600f, 540f, 0f);
        Run(1.2f);
        Assert.True(title.transform.rotation == Quaternion.Euler(0f, Camera.main.ScreenToWorldPoint(new Vector3(1600f, 540f, 18f)).x * 0.3f, 0f));
    }

    [Fact]
    public void EndlessButtonShowsOnlyOnceCleared()
    {
        PlayerPrefs.SetInt("clear", 1);
        Load();
        Run(10.6f);
        // With clear saved as 1, endless is shown 10.6 s in. The first test leaves clear unset and
        // sees endless hidden.
        Assert.True(endless.activeSelf);
    }

    [Fact]
    public void HoldingPAndWSavesClearZero()
    {
        PlayerPrefs.SetInt("clear", 1);
        Load();
        // Holding P and W for a single frame sets the saved clear value from 1 back to 0.
        Input.SetKey(KeyCode.P, true);
        Input.SetKey(KeyCode.W, true);
        Engine.Step(Frame);
        PlayerPrefs.SetPath(path);
        Assert.Equal(0, PlayerPrefs.GetInt("clear"));
    }

    [Fact]
    public void ShiftBlendsTheCameraBetweenProjections()
    {
        Load();
        Camera cam = Camera.main;
        Input.SetKey(KeyCode.LeftShift, true);
        // Shift starts a blend: after 0.25 s the camera is still perspective with a field of view
        // between 25 and 35, and after 0.55 s it is orthographic.
        Run(0.25f);
        Assert.False(cam.orthographic);
        Assert.InRange(cam.fieldOfView, 25f, 35f);
        Run(0.3f);
        Assert.True(cam.orthographic);
        Input.SetKey(KeyCode.LeftShift, false);
        Engine.Step(Frame);
        // Releasing Shift and pressing it again turns the blend back at once. After 0.6 s the view
        // is at 60 degrees and the title sits at z -8.5.
        Input.SetKey(KeyCode.LeftShift, true);
        Engine.Step(Frame);
        Assert.False(cam.orthographic);
        Run(0.6f);
        Assert.Equal(60f, cam.fieldOfView);
        Assert.Equal(-8.5f, title.transform.position.z);
    }

    [Fact]
    public void VolumeTornDownFadesToBlack()
    {
        Load();
        title.VolumeTornDown();
        // About halfway through the fade the Anmaku alpha is between 0.4 and 0.6. By 1.1 s it is
        // opaque black, and bloom intensity has risen to 10.
        Run(0.5f);
        Assert.InRange(title.transform.GetChild(0).GetComponent<SpriteRenderer>().color.a, 0.4f, 0.6f);
        Run(0.6f);
        Assert.Equal(Color.black, title.transform.GetChild(0).GetComponent<SpriteRenderer>().color);
        Assert.Equal(10f, Effect<Bloom>().intensity.value);
    }

    [Fact]
    public void StartGameAndStartEndlessLoadAfterTheirDelay()
    {
        Load();
        // StartGame waits for its delay: the scene is still StartScene at 0.9 s of a 1 s delay and
        // TutolialScene by 1.1 s. The second Load rebuilds scene before StartEndless is called.
        scene.StartGame(1f);
        Run(0.9f);
        Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
        Run(0.2f);
        Assert.Equal("TutolialScene", SceneManager.GetActiveScene().name);
        Load();
        scene.StartEndless(0.5f);
        Run(0.6f);
        Assert.Equal("Endless", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void OpeningShowsTheNextPairOfCellsOnEachS()
    {
        var cells = new[] { new Sprite("c0"), new Sprite("c1"), new Sprite("c2") };
        SpriteRenderer yours = Stage.Obj("next", Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        SpriteRenderer mine = Stage.Obj("cell", Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        mine.gameObject.AddComponent<opning>().Set("cells", cells).Set("yourRenderer", yours);
        // After 1.2 s the opening accepts S. Each press puts the current cell on mine and the next
        // cell on yours, and both then fade over the next 0.4 s.
        Run(1.2f);
        Input.SetKey(KeyCode.S, true);
        Engine.Step(Frame);
        Input.SetKey(KeyCode.S, false);
        Assert.Equal(cells[0], mine.sprite);
        Assert.Equal(cells[1], yours.sprite);
        Run(0.4f);
        Assert.InRange(yours.color.a, 0.45f, 0.6f);
        Assert.InRange(mine.color.a, 0.4f, 0.55f);
        Input.SetKey(KeyCode.S, true);
        Engine.Step(Frame);
        Assert.Equal(cells[1], mine.sprite);
        Assert.Equal(cells[2], yours.sprite);
        Input.SetKey(KeyCode.S, false);
        Engine.Step(Frame);
        // Another press on the last pair keeps yours on c2, and the run records no engine errors.
        Input.SetKey(KeyCode.S, true);
        Engine.Step(Frame);
        Assert.Equal(cells[2], yours.sprite);
        Assert.Empty(Engine.Errors);
    }
}
