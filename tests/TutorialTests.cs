/*
 * Builds a tutorial stage with a follow camera, a long floor, a RushController checkpoint at x 40,
 * and the dammy camera and system objects. It then checks starting, the camera lock, the low-pass
 * filter and falling. Build wires the camera's AudioLowPassFilter into tutolialController and ends
 * with a 0.2 s step, during which the player stays locked until F is pressed. Fall builds a
 * separate scene, used both for the tutorial restart and for End. Its end flag decides whether the
 * overlay starts active and where the fall leads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The tutorial.
public class TutorialTests : Scene
{
    Camera cam;
    Rigidbody player;
    GameObject titles, message;
    RushController rush;

    void Build()
    {
        cam = Stage.MainCamera();
        cam.transform.position = new Vector3(0f, 5f, -10f);
        Stage.Solid("Floor", new Vector3(30f, -1.5f, 0.25f), new Vector3(100f, 1f, 4f), 2);
        player = Stage.Player(new Vector3(0f, -0.5f, 0.25f)).GetComponent<Rigidbody>();
        player.gameObject.AddComponent<tutolialController>().Set("passFilter", cam.GetComponent<AudioLowPassFilter>());
        Stage.HpPool(4);
        GameObject spot = Stage.Obj("enmSpot", Vector3.zero);
        spot.AddComponent<enmSpot>();
        spot.SetActive(false);
        // Three enmData entries and three enmProgress entries go with a maxEnemyDagrass of 3.
        // Spawns are copies of the bat template, and the test kills three of them to raise
        // progressCount from 1 to 4.
        rush = Stage.Obj("Rush", new Vector3(40f, 0f, 0.25f)).AddComponent<RushController>().Set("enmSpot", Engine.Template(spot))
            .Set("maxEnemyDagrass", 3).Set("enemys", new[] { Engine.Template(Stage.Bat(null, Vector3.zero).gameObject) })
            .Set("enmData", new[] { new Vector4(2f, 3f, 0f, 0f), new Vector4(4f, 3f, 0f, 0f), new Vector4(6f, 3f, 0f, 0f) })
            .Set("enmProgress", new[] { 1, 1, 1 });
        message = new GameObject("massage03");
        message.SetActive(false);
        cam.gameObject.AddComponent<dammyCamera>().Set("massage03", message).Set("rushController", rush);
        titles = new GameObject("titles");
        new GameObject("System").AddComponent<dammySystem>().Set("titles", titles.transform);
        Run(0.2f);
    }

    [Fact]
    public void FStartsThenTheCheckpointLocksTheCameraUntilProgressFour()
    {
        Build();
        Assert.False(PlayerMove.player_CanMove);
        Input.SetKey(KeyCode.F, true);
        Engine.Step(Frame);
        // One frame with F held destroys titles, frees the player and starts the camera's music.
        Assert.True(titles == null);
        Assert.True(PlayerMove.player_CanMove);
        Assert.True(cam.GetComponent<AudioSource>().isPlaying);
        Run(1.1f);
        // Outside the checkpoint the camera follows the player at an offset of (2, 2.15, -10).
        Assert.True(cam.transform.position == player.position + new Vector3(2f, 2.15f, -10f));

        player.position = new Vector3(40.5f, -0.5f, 0.25f);
        Run(0.1f);
        // At x 40.5 the player is inside the checkpoint. The camera moves to the fixed point (42,
        // 8.57, -10), progressCount becomes 1 and massage03 is shown.
        Assert.True(cam.transform.position == new Vector3(42f, 8.57f, -10f));
        Assert.Equal(1, rush.progressCount);
        Assert.True(message.activeSelf);
        Run(2.2f);
        Assert.True(rush.transform.GetChild(3).position.x > 40f);
        for (int i = 0; i < 3; i++)
        {
            // Each pass zeroes the hp of whatever is child 3 at that moment. After three passes
            // progressCount is 4, which hides the message and lets the camera follow the player
            // again.
            rush.transform.GetChild(3).GetComponent<EnemyHp>().myHp = 0;
            Run(0.1f);
        }
        Assert.Equal(4, rush.progressCount);
        Assert.False(message.activeSelf);
        Run(1.1f);
        Assert.True(cam.transform.position == player.position + new Vector3(2f, 2.15f, -10f));
    }

    [Fact]
    public void LowPassCutoffFollowsX()
    {
        Build();
        player.position = new Vector3(15f, -0.5f, 0.25f);
        Run(0.1f);
        // At x 15 on the floor the cutoff is 10250. Dropping the player to y -10 brings it to 500
        // within 0.05 s.
        Assert.Equal(10250f, cam.GetComponent<AudioLowPassFilter>().cutoffFrequency);
        player.position = new Vector3(15f, -10f, 0.25f);
        Run(0.05f);
        Assert.Equal(500f, cam.GetComponent<AudioLowPassFilter>().cutoffFrequency);
    }

    TutorialcamMove Fall(bool end)
    {
        // The main camera loses its tag here. The scene gets a Finish collider that starts
        // disabled, an overlay that is active only when end is true, and a SceneController passed
        // to TutorialcamMove.
        Stage.MainCamera().tag = "Untagged";
        Stage.Player(new Vector3(3f, -0.5f, 0.25f));
        var finish = new GameObject("Finish", typeof(BoxCollider)) { tag = "Finish" };
        finish.GetComponent<BoxCollider>().enabled = false;
        GameObject g = Stage.Obj("TutorialCamera", Vector3.zero, typeof(AudioSource));
        Stage.Child(g, "overlay", Vector3.zero, typeof(SpriteRenderer)).SetActive(end);
        SceneController scene = new GameObject("Scene").AddComponent<SceneController>();
        return g.AddComponent<TutorialcamMove>().Set("scene", scene).Set("IsEnd", end).Set("myClip", new AudioClip("fall"));
    }

    [Fact]
    public void FallingLocksThePlayerDropsTheCameraAndRestartsTheTutorial()
    {
        SceneManager.Register("TutolialScene", () => Fall(false));
        SceneManager.LoadScene("TutolialScene");
        Run(0.5f);
        Rigidbody body = GameObject.Find("Player").GetComponent<Rigidbody>();
        // Dropping to y -17.5 starts the fall: movement is locked and mass becomes 10. The body
        // ends at x 7 once it is below y -30.
        body.position = new Vector3(3f, -17.5f, 0.25f);
        Run(0.1f);
        Assert.False(PlayerMove.player_CanMove);
        Assert.Equal(10f, body.mass);
        RunUntil(() => body.position.y < -30f);
        Assert.Equal(7f, body.position.x);
        // The overlay appears after the fall clip is played. It stays up 3.9 s more and is gone
        // within 0.2 s, with TutolialScene active again.
        RunUntil(() => GameObject.Find("overlay"), 10f);
        Assert.Equal("fall", body.GetComponent<AudioSource>().oneShots[^1].name);
        Run(3.9f);
        Assert.True(GameObject.Find("overlay"));
        RunUntil(() => !GameObject.Find("overlay"), 0.2f);
        Assert.Equal("TutolialScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AtTheEndTheFallQuitsToTheTitle()
    {
        SceneManager.Register("End", () => Fall(true));
        SceneManager.LoadScene("End");
        Run(0.5f);
        // In the End variant the player is locked at first and freed by 6.1 s, with Finish
        // enabled. Falling to y -80 then returns to StartScene within 5 s.
        Assert.False(PlayerMove.player_CanMove);
        Run(5.6f);
        Assert.True(PlayerMove.player_CanMove);
        Assert.True(GameObject.Find("Finish").GetComponent<BoxCollider>().enabled);
        GameObject.Find("Player").GetComponent<Rigidbody>().position = new Vector3(3f, -80f, 0.25f);
        RunUntil(() => SceneManager.GetActiveScene().name == "StartScene", 5f);
    }
}
