/*
 * Drives the aiming cursor through simulated frames: Hold uses cam to turn a world point into a
 * screen position, keeps mouse button 0 down for a span of game time and then releases it. The
 * results are read off the scene: hit points on EnemyHp or BossHPSystem, the special gauge, the
 * cursor's position and the one-shot sounds its AudioSource has played, which the tests count as
 * shots. Build must run first unless a test sets cam itself, as the older-cursor and tutorial
 * tests do.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Aim and shoot.
public class AimTests : Scene
{
    Camera cam;
    I_shot_the_sheriff cursor;

    void Build()
    {
        cam = Stage.MainCamera();
        Stage.Ground();
        Stage.Player(new Vector3(-3f, -0.5f, 0.25f));
        cursor = Stage.Cursor();
        Run(0.5f);
    }

    /// <summary>
    /// The chained assignment sets myHp and maxHp to the same hp, so each target starts full; with
    /// the default of 10, the first test's 4 remaining points mean 6 points lost.
    /// </summary>
    EnemyHp Target(Vector3 pos, int hp = 10)
    {
        GameObject g = Stage.Obj("target", pos, typeof(BoxCollider));
        g.GetComponent<BoxCollider>().size = new Vector3(1f, 1f, 4f);
        EnemyHp e = g.AddComponent<EnemyHp>().Set("UseHpGauge", false);
        e.maxHp = e.myHp = hp;
        return e;
    }

    /// <summary>
    /// The screen position keeps z at 0, and the button stays down through every frame of Run.
    /// </summary>
    void Hold(Vector3 aim, float seconds)
    {
        Vector3 mouse = cam.WorldToScreenPoint(aim);
        Input.mousePosition = new Vector3(mouse.x, mouse.y, 0f);
        Input.SetMouseButton(0, true);
        Run(seconds);
        Input.SetMouseButton(0, false);
    }

    /// <summary>
    /// Counts all one-shot clips played so far, misses included, so the difference between two
    /// calls gives the shots fired in between.
    /// </summary>
    int Shots() => cursor.GetComponent<AudioSource>().oneShots.Count;

    [Fact]
    public void HoldingOnATargetShootsItEveryFifthOfASecond()
    {
        Build();
        EnemyHp target = Target(new Vector3(2f, 1f, 0.25f));
        Hold(target.transform.position, 0.5f);
        Assert.Equal(4, target.myHp);
        Assert.Equal(0.03f, cursor.Get<Image>("specialGauge").fillAmount, 3);
        Assert.Equal(1.45f, cursor.transform.position.z, 3);
        Assert.True(cursor.transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void CursorFollowsTheMouseInTheOtherView()
    {
        Build();
        BattleSystem.Is2Dor3D = false;
        Input.mousePosition = new Vector3(1200f, 700f, 0f);
        Run(0.1f);
        // A z of 7.5 matches a point 15 units away, the depth given to ScreenToWorldPoint, in
        // front of a camera at z -7.5 looking along +z.
        Assert.True(Vector3.Distance(cursor.transform.position, cam.ScreenToWorldPoint(new Vector3(1200f, 700f, 15f))) < 0.01f);
        Assert.Equal(7.5f, cursor.transform.position.z, 3);
    }

    [Fact]
    public void ShotsGoToEnemyHpBossBarOrNothing()
    {
        Build();
        GameObject bar = Stage.Obj("bossHp", Vector3.zero, typeof(RectTransform));
        Stage.UiImage("fill", bar);
        GameObject boss = Stage.Obj("boss", new Vector3(2f, 1f, 0.25f));
        BossHPSystem bossHp = boss.AddComponent<BossHPSystem>();
        // The collider sits on a child, yet the hit must reach the BossHPSystem on its parent: 0.1
        // s should cost one point, leaving 4999 and a fill of 0.9998.
        GameObject part = Stage.Child(boss, "part", Vector3.zero, typeof(BoxCollider));
        part.GetComponent<BoxCollider>().size = new Vector3(1f, 1f, 4f);
        Hold(boss.transform.position, 0.1f);
        Assert.Equal(4999f, bossHp.HitPoint);
        Assert.Equal(4999f / 5000f, bar.transform.GetChild(0).GetComponent<Image>().fillAmount, 5);

        Destroy(boss);
        GameObject wall = Stage.Solid("wall", new Vector3(2f, 1f, 0.25f), new Vector3(1f, 1f, 4f), 0);
        Hold(wall.transform.position, 0.1f);
        Assert.Equal("noDamage", cursor.GetComponent<AudioSource>().oneShots[^1].name);
    }

    /// <summary>
    /// One frame is stepped after Destroy so the boss is gone before the wall takes its place.
    /// </summary>
    static void Destroy(GameObject g)
    {
        Object.Destroy(g);
        Engine.Step(Frame);
    }

    [Fact]
    public void ShiftAtHalfAGaugeSpeedsShotsAndSpecialBreakEmptiesIt()
    {
        Build();
        EnemyHp target = Target(new Vector3(2f, 1f, 0.25f), 100000);
        Image gauge = cursor.Get<Image>("specialGauge");
        Hold(target.transform.position, 9.7f);
        Assert.True(gauge.fillAmount < 0.5f);
        Input.SetKey(KeyCode.LeftShift, true);
        // Shift is down for a single frame so GetKeyDown reports one press; below half a gauge it
        // changes nothing, so only two or three shots follow.
        Engine.Step(Frame);
        Input.SetKey(KeyCode.LeftShift, false);
        int before = Shots();
        Hold(target.transform.position, 0.5f);
        Assert.InRange(Shots() - before, 2, 3);

        // This brings the hits to 10.2 s in all, which takes the gauge to half or more.
        Hold(target.transform.position, 0.5f);
        Assert.True(gauge.fillAmount >= 0.5f);
        Assert.Equal(new Color(0f, 1f, 0.53f), gauge.color);
        Input.SetKey(KeyCode.LeftShift, true);
        Engine.Step(Frame);
        Input.SetKey(KeyCode.LeftShift, false);
        before = Shots();
        Hold(target.transform.position, 0.5f);
        Assert.True(Shots() - before >= 12);
        // Firing on adds nothing, so the drain ends special mode.
        Hold(target.transform.position, 2f);
        before = Shots();
        Hold(target.transform.position, 0.5f);
        Assert.InRange(Shots() - before, 2, 3);

        cursor.SpecialBreak();
        Assert.Equal(0f, gauge.fillAmount);
    }

    [Fact]
    public void TargetMoveShootsEnemiesOnTheOlderCursor()
    {
        cam = Stage.MainCamera();
        cam.orthographic = true;
        GameObject g = OldCursor();
        EnemyHp target = Target(new Vector3(2f, 1f, 0.25f));
        target.GetComponent<BoxCollider>().size = new Vector3(1f, 1f, 20f);
        Run(0.1f);
        Hold(target.transform.position, 0.3f);
        Assert.Equal(6, target.myHp);
        Assert.True(Vector3.Distance(new Vector3(2f, 1f, 0f), g.transform.position) < 0.01f);
        // Raised so the target outlasts the 10.3 + 3 + 0.5 = 13.8 s of firing in SpecialEnds.
        target.myHp = 100000;
        Assert.True(SpecialEnds(g, target.gameObject));
    }

    // Fills at least half a gauge, starts special mode and fires on: true when shots are back to
    // every fifth of a second.
    bool SpecialEnds(GameObject g, GameObject target)
    {
        // This is longer than the 10.2 s that filled half the gauge in the main cursor test.
        Hold(target.transform.position, 10.3f);
        Input.SetKey(KeyCode.LeftShift, true);
        Engine.Step(Frame);
        Input.SetKey(KeyCode.LeftShift, false);
        Hold(target.transform.position, 3f);
        int before = g.GetComponent<AudioSource>().oneShots.Count;
        Hold(target.transform.position, 0.5f);
        return g.GetComponent<AudioSource>().oneShots.Count - before <= 3;
    }

    [Fact]
    public void TutorialTargetFillsItsGaugeSprite()
    {
        cam = Stage.MainCamera();
        Stage.Player(new Vector3(-3f, 0f, 0.25f)).GetComponent<Rigidbody>().useGravity = false;
        SpriteRenderer special = Stage.Obj("special", Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        GameObject g = Stage.Obj("Target_cursor", Vector3.zero, typeof(LineRenderer), typeof(AudioSource));
        Stage.Child(g, "hit", Vector3.zero, typeof(ParticleSystem));
        // The gauge here is a SpriteRenderer; its size.x should be 0.4 after 0.3 s of firing.
        g.AddComponent<tutorialTarget>().Set("special", special);
        Stage.Solid("target", new Vector3(0f, 0f, 0.25f), new Vector3(1f, 1f, 20f), 0);
        Run(0.1f);
        Hold(new Vector3(0f, 0f, 0.25f), 0.3f);
        Assert.Equal(0.4f, special.size.x, 3);
        Assert.Equal(0.5f, g.transform.position.z, 3);
        Assert.True(SpecialEnds(g, GameObject.Find("target")));
    }
}
