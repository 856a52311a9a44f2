/*
 * Drives the first boss fight from its intro to its end, and also the older rush controller. Build
 * wires a RushController on a "Rush" object, adds a boss child that has face, body and hit
 * children, sets private fields by name through Set, and steps one frame. The shared rush and boss
 * fields then feed the Rush property and Hits. The tests step frames and check the gauge, enemy
 * counts, view state and time scale at set times. The second test builds its own older rush and
 * cursor instead of calling Build.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The first boss and its rush.
public class BossTests : Scene
{
    GameObject rush;
    BossController boss;

    /// <summary>
    /// Builds an inactive spawn marker with enmSpot and passes it through Engine.Template; the rush
    /// receives the result as its enmSpot.
    /// </summary>
    static GameObject SpotTemplate()
    {
        GameObject spot = Stage.Obj("enmSpot", Vector3.zero);
        spot.AddComponent<enmSpot>();
        spot.SetActive(false);
        return Engine.Template(spot);
    }

    static GameObject BatTemplate() => Engine.Template(Stage.Bat(null, Vector3.zero).gameObject);

    void Build()
    {
        Stage.Build0();
        GameObject bar = Stage.Obj("bossHp", Vector3.zero, typeof(RectTransform));
        Stage.UiImage("fill", bar);
        rush = Stage.Obj("Rush", new Vector3(0f, 0f, 0.25f));
        // Each enmData entry gives the spawn x and y of one enemy, and the first one (2,1) is
        // checked later. enmProgress ties each entry to a progress step, so one enemy belongs to
        // step 0 and two belong to step 1.
        rush.AddComponent<RushController>().Set("enmSpot", SpotTemplate()).Set("maxEnemyDagrass", 3).Set("enemys", new[] { BatTemplate() })
            .Set("enmData", new[] { new Vector4(2f, 1f, 0f, 0f), new Vector4(3f, 2f, 0f, 0f), new Vector4(-3f, 2f, 0f, 0f) })
            .Set("enmProgress", new[] { 0, 1, 1 });
        // The face, body and hit children are added in that order, so hit is child 2 of the boss,
        // which the test reads through GetChild(2).
        GameObject b = Stage.Child(rush, "boss", Vector3.zero, typeof(AudioSource), typeof(Animator));
        Stage.Child(b, "face", Vector3.zero);
        Stage.Child(b, "body", Vector3.zero);
        GameObject hit = Stage.Child(b, "hit", Vector3.zero, typeof(BoxCollider));
        hit.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 40f);
        hit.SetActive(false);
        boss = b.AddComponent<BossController>().Set("damage", new AudioClip("bossDamage"));
        foreach (string n in new[] { "star01", "star02", "bossPar01", "bossPart02" })
        {
            GameObject p = Stage.Obj(n, Vector3.zero, typeof(ParticleSystem));
            // A conditional expression needs one type, and Transform and GameObject share none
            // here, so the cast to object lets star names get the Transform while the others get
            // the GameObject.
            boss.Set(n, n.StartsWith("star") ? (object)p.transform : p);
        }
        Engine.Step(Frame);
    }

    RushController Rush => rush.GetComponent<RushController>();

    /// <summary>
    /// All n calls land before a single frame, so the phase checks see the total. The three calls
    /// (249, 250 and 250) add up to 749, the MyHp left after the mouse hit.
    /// </summary>
    void Hits(int n)
    {
        for (int i = 0; i < n; i++)
        {
            boss.BossHpDecreased();
        }
        Engine.Step(Frame);
    }

    [Fact]
    public void IntroRushTiltAndThreePhasesEndTheBoss()
    {
        Build();
        Image gauge = GameObject.Find("bossHp").transform.GetChild(0).GetComponent<Image>();
        // At 1.5 s the intro has filled the gauge about halfway and one enemy is out. At 2.1 s the
        // second enemy stands near (2,1), the first enmData entry.
        Run(1.5f);
        Assert.InRange(gauge.fillAmount, 0.45f, 0.55f);
        Assert.Equal(1, BattleSystem.Enemy2DCount);
        Run(0.6f);
        Assert.Equal(2, BattleSystem.Enemy2DCount);
        Assert.True(Vector3.Distance(new Vector3(2f, 1f, 0f), rush.transform.GetChild(4).localPosition) < 0.2f);
        Run(1f);
        Assert.Equal(1f, gauge.fillAmount);
        Assert.True(GameObject.Find("bossPar01").GetComponent<ParticleSystem>().isPlaying);

        // Killing the first enemy moves progress to 1 and brings out the two step-1 enemies, for a
        // count of 3.
        rush.transform.GetChild(4).GetComponent<EnemyHp>().myHp = 0;
        Run(2.2f);
        Assert.Equal(1, Rush.progressCount);
        Assert.Equal(3, BattleSystem.Enemy2DCount);
        // Two enemies gone in one frame are two steps.
        rush.transform.GetChild(4).GetComponent<EnemyHp>().myHp = 0;
        rush.transform.GetChild(5).GetComponent<EnemyHp>().myHp = 0;
        Run(0.1f);
        Assert.Equal(3, Rush.progressCount);

        // Setting progress straight to 7 skips the rest of the rush. The boss then turns 3D and
        // tilts 30° down about x (the quaternion has half-angle 15°), and its hit child shows.
        Rush.progressCount = 7;
        Run(1.2f);
        Assert.False(BattleSystem.Is2Dor3D);
        Assert.True(boss.transform.rotation == new Quaternion(-0.258819f, 0f, 0f, 0.9659259f));
        Assert.True(boss.transform.GetChild(2).gameObject.activeSelf);
        Assert.True(GameObject.Find("star01").GetComponent<ParticleSystem>().isPlaying);

        // One frame of left click on the hit child's screen point takes one point off MyHp.
        Vector3 aim = Camera.main.WorldToScreenPoint(boss.transform.GetChild(2).position);
        Input.mousePosition = new Vector3(aim.x, aim.y, 0f);
        Input.SetMouseButton(0, true);
        Engine.Step(Frame);
        Input.SetMouseButton(0, false);
        Assert.Equal(749, boss.Get<int>("MyHp"));

        Hits(249);
        Assert.Equal(8, Rush.progressCount);
        Assert.Equal(1.25f, Time.timeScale);
        Assert.False(boss.transform.GetChild(2).gameObject.activeSelf);
        Assert.Equal("bossDamage", boss.GetComponent<AudioSource>().oneShots[0].name);
        Hits(250);
        Assert.Equal(1.75f, Time.timeScale);
        Hits(250);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Rush.enabled);
        // Assert.False on a GameObject uses Unity's bool conversion, which is false once the
        // object is destroyed.
        Assert.False(GameObject.Find("bossHp"));
        Assert.Equal("boss_end", boss.GetComponent<Animator>().state);
        Assert.True(GameObject.Find("GameController").GetComponent<FrameSystem>().Get<bool>("IsvolRegulate"));
        // The count is taken here so that the boss's removal 2.1 s later shows up as exactly one
        // fewer 2D enemy.
        int count = BattleSystem.Enemy2DCount;
        Run(2.1f);
        Assert.True(boss == null);
        Assert.Equal(count - 1, BattleSystem.Enemy2DCount);
    }

    [Fact]
    public void OlderRushSpawnsTheSameWayAndSwitchesTheViewAtSeven()
    {
        Camera cam = Stage.MainCamera();
        GameObject cursor = OldCursor();
        Stage.HpPool(4);
        // The boss is disabled, yet the test still expects its moveDelta to reach about 0.5 later.
        BossController oldBoss = Stage.Obj("boss", Vector3.zero).AddComponent<BossController>();
        oldBoss.enabled = false;
        rush = Stage.Obj("Rush", Vector3.zero);
        // Two enemies belong to step 0 and the third belongs to step 7.
        EnmRushController old = rush.AddComponent<EnmRushController>().Set("enmSpot", SpotTemplate()).Set("enemys", new[] { BatTemplate() })
            .Set("enmData", new[] { new Vector4(2f, 1f, 0f, 0f), new Vector4(-2f, 1f, 0f, 0f), new Vector4(3f, 1f, 0f, 0f) })
            .Set("enmProgress", new[] { 0, 0, 7 });
        Run(2.2f);
        Assert.Equal(7, rush.transform.childCount);
        // With progress at 5, losing children 5 and 6 in one frame adds two steps and reaches 7.
        // That hides the cursor and takes the camera out of orthographic mode.
        old.progressCount = 5;
        rush.transform.GetChild(5).GetComponent<EnemyHp>().myHp = 0;
        rush.transform.GetChild(6).GetComponent<EnemyHp>().myHp = 0;
        Run(0.1f);
        Assert.Equal(7, old.progressCount);
        Assert.False(cursor.GetComponent<SpriteRenderer>().enabled);
        Assert.False(cam.orthographic);
        // The change ends at field of view 1, and the cursor still follows the mouse.
        Run(0.4f);
        Assert.True(cursor.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(-450f, cam.transform.position.z, 1);
        Vector3 mouse = cam.WorldToScreenPoint(new Vector3(1f, 2f, 0f));
        Input.mousePosition = new Vector3(mouse.x, mouse.y, 0f);
        Engine.Step(Frame);
        Assert.True(Vector3.Distance(new Vector3(1f, 2f, 0f), cursor.transform.position) < 0.01f);
        Assert.InRange(oldBoss.moveDelta, 0.4f, 0.6f);
        Run(2f);
        Assert.Equal(6, rush.transform.childCount);
    }
}
