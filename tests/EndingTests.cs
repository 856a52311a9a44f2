/*
 * Checks the ending timeline and the links between scenes by building each scene's objects,
 * running timed frames and reading sprites, sounds, PlayerPrefs and the active scene name. In the
 * timeline test, Pla_end is wired to a gate, the main camera and an End_text that starts disabled,
 * and the test expects the words to turn on near 29 s. Other tests cover the looping SimpleAnim,
 * the coloured frames from Round_and_Round, the connect scene that leads to Stage1, and the
 * stage-opening camera.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The ending and the links between scenes.
public class EndingTests : Scene
{
    /// <summary>
    /// SimpleAnimLoopsItsCells expects c1 at 0.25 s and c0 again at 0.67 s, so the third cell is
    /// followed by the first.
    /// </summary>
    static readonly Sprite[] Cells = { new Sprite("c0"), new Sprite("c1"), new Sprite("c2") };

    [Fact]
    public void EndingTimelineShowsItsWordsAndButtonAndSavesTheClear()
    {
        // "aaa" is set to 7 beforehand so the test can see the ending reset it to 0 while it
        // writes clear as 1.
        PlayerPrefs.SetInt("aaa", 7);
        Stage.MainCamera();
        var scene = new GameObject("Scene").AddComponent<SceneController>();
        var button = new GameObject("Button");
        button.SetActive(false);
        Text text = Stage.Obj("Words", Vector3.zero, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        End_text words = text.gameObject.AddComponent<End_text>().Set("Words", Enumerable.Range(1, 10).Select(i => "w" + i).ToArray())
            .Set("button", button).Set("span", 0.5f).Set("scene", scene);
        // The words start disabled; the test expects the timeline to enable them by about 29 s.
        words.enabled = false;
        GameObject gate = new GameObject("Gate");
        GameObject pla = Stage.Obj("Pla_end", Vector3.zero, typeof(SpriteRenderer), typeof(ParticleSystem), typeof(AudioSource));
        Stage.Child(pla, "gun", Vector3.zero);
        // SimpleAnim is also off at the start; the test expects it on by 24.4 s, along with the
        // music clip.
        pla.AddComponent<SimpleAnim>().Set("cells", Cells).enabled = false;
        pla.AddComponent<Pla_end>().Set("GateTra", gate.transform).Set("CamTra", Camera.main.transform).Set("Shot", new AudioClip("shot"))
            .Set("music", new AudioClip("music")).Set("a", new Sprite("a")).Set("b", new Sprite("b")).Set("end_Text", words);
        // Cumulative times: scale x is mid-size at 11.6 s, sprite a and the shot sound come at
        // 16.2 s, and sprite b and a closed gate come at 17.4 s.
        Run(11.6f);
        Assert.InRange(pla.transform.localScale.x, 0.4f, 0.8f);
        Run(4.6f);
        Assert.Equal("a", pla.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("shot", pla.GetComponent<AudioSource>().oneShots[0].name);
        Run(1.2f);
        Assert.Equal("b", pla.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(0f, gate.transform.localScale.x);
        Run(7f);
        Assert.True(pla.GetComponent<SimpleAnim>().enabled);
        Assert.Equal("music", pla.GetComponent<AudioSource>().clip.name);
        Run(2f);
        Assert.Equal(0.6f, pla.GetComponent<SimpleAnim>().span);
        Run(2.6f);
        Assert.True(words.enabled);
        Run(0.3f);
        PlayerPrefs.SetPath(path);
        Assert.Equal(1, PlayerPrefs.GetInt("clear"));
        Assert.Equal(0, PlayerPrefs.GetInt("aaa"));
        // With span 0.5, the nine steps from w1 to w10 take 4.5 s, which fits inside the next 4.6
        // s run.
        Assert.Equal("w1", text.text);
        Assert.False(button.activeSelf);
        Run(4.6f);
        Assert.Equal("w10", text.text);
        Assert.True(button.activeSelf);
    }

    [Fact]
    public void SimpleAnimLoopsItsCells()
    {
        SpriteRenderer r = Stage.Obj("anim", Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        r.gameObject.AddComponent<SimpleAnim>().Set("cells", Cells);
        Run(0.25f);
        Assert.Equal("c1", r.sprite.name);
        Run(0.42f);
        Assert.Equal("c0", r.sprite.name);
    }

    [Fact]
    public void ColouredFramesFlyInDuringTheirWindow()
    {
        GameObject frame = Stage.Obj("Frame", Vector3.zero, typeof(SpriteRenderer));
        frame.AddComponent<FrameRunner>();
        // No frame exists until after 16.4 s. The first one is yellow, moves into z 10–30 and half
        // fades within 0.5 s, and is gone by 1.1 s. No other frame comes in the next 7 s.
        new GameObject("Round").AddComponent<Round_and_Round>().Set("Frame", Engine.Template(frame));
        Run(16.4f);
        Assert.False(GameObject.Find("Frame"));
        Run(0.2f);
        GameObject first = GameObject.Find("Frame");
        Color c = first.GetComponent<SpriteRenderer>().color;
        Assert.Equal((1f, 1f, 0f), (c.r, c.g, c.b));
        Run(0.5f);
        Assert.InRange(first.transform.position.z, 10f, 30f);
        Assert.InRange(first.GetComponent<SpriteRenderer>().color.a, 0.4f, 0.8f);
        Run(0.6f);
        Assert.True(first == null);
        Run(7f);
        Assert.False(GameObject.Find("Frame"));
    }

    [Fact]
    public void ConnectSceneFadesThenLoadsTheNextStage()
    {
        // The flag is set before the connect scene loads; the test expects it cleared and the fade
        // half done by 19 s, with Stage1 active by 21.1 s.
        SceneController.SpecialRestart = true;
        SceneManager.Register("Connect01", () =>
        {
            GameObject g = new GameObject("Connect");
            Stage.Child(g, "fade", Vector3.zero, typeof(SpriteRenderer));
            g.AddComponent<SceneController>();
            g.AddComponent<ConnectScene>();
        });
        SceneManager.LoadScene("Connect01");
        Run(19f);
        Assert.False(SceneController.SpecialRestart);
        Assert.InRange(GameObject.Find("fade").GetComponent<SpriteRenderer>().color.a, 0.4f, 0.6f);
        Run(2.1f);
        Assert.Equal("Stage1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void StageOpeningFadesInAndFreesThePlayer()
    {
        Camera cam = Stage.MainCamera();
        Stage.Child(cam.gameObject, "lens", Vector3.zero);
        GameObject cover = Stage.Child(cam.gameObject, "anmaku", Vector3.zero, typeof(SpriteRenderer));
        BoxCollider target = Stage.Obj("target", Vector3.zero, typeof(BoxCollider)).GetComponent<BoxCollider>();
        // The target collider starts off; the opening must enable it when it frees the player.
        target.enabled = false;
        Stage.Player(new Vector3(0f, 0f, 0.25f)).GetComponent<Rigidbody>().useGravity = false;
        cam.gameObject.AddComponent<gamestartCam>().Set("targetCollider", target);
        // At 1 s the player is still held, the low-pass cutoff sits near 5000 and the cover is
        // half faded. By 2.1 s the cutoff is 690, and both the cover and gamestartCam are gone.
        Run(1f);
        Assert.False(PlayerMove.player_CanMove);
        Assert.InRange(cam.GetComponent<AudioLowPassFilter>().cutoffFrequency, 4000f, 6000f);
        Assert.InRange(cover.GetComponent<SpriteRenderer>().color.a, 0.4f, 0.6f);
        Run(1.1f);
        Assert.True(PlayerMove.player_CanMove);
        Assert.True(target.enabled);
        Assert.Equal(690f, cam.GetComponent<AudioLowPassFilter>().cutoffFrequency);
        Assert.True(cover == null);
        Assert.Null(cam.GetComponent<gamestartCam>());
    }
}
