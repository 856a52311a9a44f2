/*
 * Checks the second boss, whose attack changes each time one of its four clasps is lost. Build
 * puts BossHPSystem, Both_attack and both on one object, gives the attack laser and drone
 * templates, adds four clasps with EnemyHp and a Both_tomegane tied to the boss, and runs half a
 * second. Active and Drones read the attack's private laser list and camera array. Lose zeroes one
 * clasp and checks that progress counts it. Other tests drive a single laser, a single drone and
 * the boss bar by hand.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The second boss.
public class SecondBossTests : Scene
{
    /// <summary>
    /// The laser and drone tests read index 0 as "aim" and index 1 as "shot".
    /// </summary>
    static readonly Material[] Mats = { new Material("aim"), new Material("shot") };
    Both_attack attack;
    both boss;
    List<EnemyHp> clasps = new List<EnemyHp>();

    GameObject Laser()
    {
        GameObject g = Stage.Obj("Laser", Vector3.zero, typeof(LineRenderer), typeof(BoxCollider));
        g.AddComponent<Both_Line>().Set("shot_mat", Mats).Set("shot_clip", new AudioClip("beam"));
        g.SetActive(false);
        return g;
    }

    static GameObject Drone()
    {
        // Hierarchy: Camera_hacked holds cam, and cam holds hit (collider off) and lens. Both_Cam
        // sits on cam, which the drone test reaches as child 0.
        GameObject g = Stage.Obj("Camera_hacked", Vector3.zero);
        GameObject cam = Stage.Child(g, "cam", Vector3.zero, typeof(LineRenderer));
        Stage.Child(cam, "hit", Vector3.zero, typeof(BoxCollider)).GetComponent<BoxCollider>().enabled = false;
        Stage.Child(cam, "lens", Vector3.zero);
        cam.AddComponent<Both_Cam>().Set("materials", Mats).Set("shotClip", new AudioClip("shot")).Set("aimClip", new AudioClip("aim"));
        return g;
    }

    void Build()
    {
        Stage.MainCamera();
        Stage.Player(new Vector3(-3f, -1f, 0.25f)).GetComponent<Rigidbody>().useGravity = false;
        Stage.HpPool(6);
        GameObject bar = Stage.Obj("bossHp", Vector3.zero, typeof(RectTransform));
        Stage.UiImage("fill", bar);
        GameObject g = Stage.Obj("both", new Vector3(0f, 3f, 0.25f), typeof(AudioSource));
        g.AddComponent<BossHPSystem>();
        attack = g.AddComponent<Both_attack>().Set("MaxLasers", 40).Set("Laser", Engine.Template(Laser()))
            .Set("Camera_hacked", Engine.Template(Drone())).Set("aimClip", new AudioClip("aim"));
        boss = g.AddComponent<both>();
        for (int i = 0; i < 4; i++)
        {
            // Clasps sit at x -4, -2, 0 and 2. Each moves between its spot and one unit above it.
            GameObject clasp = Stage.Obj("clasp" + i, new Vector3(-4f + 2f * i, 2f, 0.25f), typeof(LineRenderer), typeof(BoxCollider));
            clasps.Add(clasp.AddComponent<EnemyHp>());
            Both_tomegane t = clasp.AddComponent<Both_tomegane>();
            t.both_Tra = g.transform;
            t.movePoint = new List<Vector3> { clasp.transform.position, clasp.transform.position + Vector3.up };
        }
        Run(0.5f);
    }

    List<Both_Line> Active() => attack.Get<List<Both_Line>>("lasers_line").Where(l => l.gameObject.activeSelf).ToList();

    /// <summary>
    /// Counting non-null entries relies on Unity's equality, which treats destroyed drones as null.
    /// </summary>
    int Drones() => attack.Get<GameObject[]>("Cameras").Count(c => c != null);

    void Lose(int clasp)
    {
        clasps[clasp].myHp = 0;
        Run(0.1f);
        // The check assumes clasps are lost in index order, one per call.
        Assert.Equal(clasp + 1, boss.progress);
    }

    [Fact]
    public void EachClaspLostMovesTheAttackToItsNextPhase()
    {
        Build();
        // The pool holds all 40 lasers, 12 are live in the first phase, and all four clasps count
        // as 2D enemies.
        Assert.Equal(40, attack.Get<List<Both_Line>>("lasers_line").Count);
        Assert.Equal(12, Active().Count);
        Assert.Equal(4, BattleSystem.Enemy2DCount);

        // Losing clasp 0 clears the lasers. Within a second five drones are out, and the first
        // one's InfoAboutMine is (5,0,-1.5,1).
        Lose(0);
        Assert.Empty(Active());
        Run(1f);
        Assert.Equal(5, Drones());
        Assert.Equal(new Vector4(5f, 0f, -1.5f, 1f), GameObject.Find("cam").GetComponent<Both_Cam>().InfoAboutMine);

        Lose(1);
        Run(1.9f);
        Assert.Equal(12, Active().Count);

        // Losing clasp 2 removes the drones in the same step, and 1.2 s later a single laser with
        // Details.z 1 is live.
        Lose(2);
        Assert.Equal(0, Drones());
        Run(1.2f);
        Both_Line aimed = Assert.Single(Active());
        Assert.Equal(1f, aimed.Details.z);

        // After the last clasp, two lasers with Details.z 0.15 remain and no 2D enemies are left.
        Lose(3);
        Run(1.05f);
        Assert.Equal(2, Active().Count);
        Assert.All(Active(), l => Assert.Equal(0.15f, l.Details.z));
        Assert.Equal(0, BattleSystem.Enemy2DCount);
    }

    [Fact]
    public void LaserWarnsThenFiresOnceASecondUntilItsShotsAreUsed()
    {
        Build();
        attack.IsAttackOk = false;
        Both_Line line = attack.Get<List<Both_Line>>("lasers_line").First(l => !l.gameObject.activeSelf);
        // Details x and y place the laser at (2,1) at the layer's z 0.25. With UseRandam.w at 2,
        // the laser warns for 0.75 s, fires, goes back to aim, and turns off after its second shot
        // about a second later.
        line.Details = new Vector4(2f, 1f, 0.5f, 0f);
        line.UseRandam = new Vector4(0f, 0f, 0f, 2f);
        line.gameObject.SetActive(true);
        LineRenderer lr = line.GetComponent<LineRenderer>();
        Assert.True(line.transform.position == new Vector3(2f, 1f, 0.25f));
        Assert.False(line.GetComponent<BoxCollider>().enabled);
        Run(0.75f);
        Assert.True(line.GetComponent<BoxCollider>().enabled);
        Assert.Equal("shot", lr.material.name);
        Run(0.3f);
        Assert.Equal("aim", lr.material.name);
        Assert.True(line.gameObject.activeSelf);
        Run(1f);
        Assert.False(line.gameObject.activeSelf);
    }

    [Fact]
    public void DroneAimsFiresItsShotsAndGoesWithItsParent()
    {
        Build();
        attack.IsAttackOk = false;
        GameObject drone = Object.Instantiate(attack.Get<GameObject>("Camera_hacked"), Vector3.zero, Quaternion.identity);
        Both_Cam cam = drone.transform.GetChild(0).GetComponent<Both_Cam>();
        // With InfoAboutMine (3,1,0,2), the drone sits at local (3,1,10) and aims its line at the
        // player. It then sweeps to 30 along its forward direction, fires, and is destroyed by 6.6
        // s.
        cam.InfoAboutMine = new Vector4(3f, 1f, 0f, 2f);
        Run(1.1f);
        Assert.True(cam.transform.localPosition == new Vector3(3f, 1f, 10f));
        Assert.True(cam.GetComponent<LineRenderer>().GetPosition(1) == GameObject.Find("Player").transform.position);
        Run(1f);
        Assert.True(Vector3.Distance(cam.transform.localPosition + cam.transform.forward * 30f, cam.GetComponent<LineRenderer>().GetPosition(1)) < 0.01f);
        Run(1f);
        Assert.True(cam.transform.GetChild(0).GetComponent<BoxCollider>().enabled);
        Assert.Equal("shot", Camera.main.GetComponent<AudioSource>().oneShots.Last().name);
        Run(3.5f);
        Assert.True(drone == null);
    }

    [Fact]
    public void BossBarSlidesInAndLosesAPointAHit()
    {
        Build();
        Run(0.6f);
        RectTransform bar = (RectTransform)GameObject.Find("bossHp").transform;
        Assert.True(bar.anchoredPosition.y < 0.01f);
        BossHPSystem hp = boss.GetComponent<BossHPSystem>();
        // Two Damage calls leave 4998 of 5000 points, so the bar's fill is 0.9996.
        hp.Damage();
        hp.Damage();
        Assert.Equal(4998f, hp.HitPoint);
        Assert.Equal(4998f / 5000f, bar.GetChild(0).GetComponent<Image>().fillAmount, 5);
    }
}
