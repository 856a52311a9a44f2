/*
 * Builds 2D enemy scenes on a ground, with the player at x -3, and steps simulated time to check
 * each enemy's movement, attacks and the shared Enemy2DCount. Build must run first: it calls
 * Stage.HpPool with 12 and steps 0.1 s. The bomb and the elec bat child are built inactive and
 * passed as templates. The hand power and the boss bat make copies of them, and the bomb test
 * instantiates one directly. The line shooter and the fireball get no EnemyHp here.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The 2D enemies.
public class TwoDEnemyTests : Scene
{
    Transform player;

    void Build()
    {
        Stage.MainCamera();
        Stage.Ground();
        player = Stage.Player(new Vector3(-3f, -0.5f, 0.25f)).transform;
        Stage.HpPool(12);
        Run(0.1f);
    }

    static GameObject Bomb()
    {
        GameObject b = Stage.Obj("bomb", Vector3.zero, typeof(SpriteRenderer), typeof(SphereCollider), typeof(CapsuleCollider), typeof(ParticleSystem));
        // The sphere collider starts disabled and is switched on only once the bomb lands.
        b.GetComponent<SphereCollider>().enabled = false;
        b.AddComponent<BombBallet>();
        b.SetActive(false);
        return Engine.Template(b);
    }

    EnmElecBat ElecBat(Vector3 pos)
    {
        GameObject child = Stage.Obj("elec", Vector3.zero, typeof(BoxCollider));
        child.AddComponent<EnmElecBat>();
        // Children skip the HP gauge. The boss flag makes this EnmElecBat spawn copies of child.
        child.AddComponent<EnemyHp>().Set("UseHpGauge", false);
        GameObject boss = Stage.Obj("elecBoss", pos, typeof(BoxCollider));
        boss.AddComponent<EnemyHp>();
        return boss.AddComponent<EnmElecBat>().Set("IsBoss", true).Set("child", Engine.Template(child));
    }

    static line_shoter Line()
    {
        GameObject g = Stage.Obj("line", Vector3.zero, typeof(LineRenderer), typeof(BoxCollider));
        g.GetComponent<BoxCollider>().enabled = false;
        return g.AddComponent<line_shoter>().Set("shot_mat", new[] { new Material("aim"), new Material("shot") }).Set("shot_clip", new AudioClip("line"));
    }

    [Fact]
    public void EachMovesAttacksAndKeepsTheTwoDCount()
    {
        Build();
        EnemyHp bat = Stage.Bat(null, new Vector3(3f, 2f, 0.25f));
        ElecBat(new Vector3(4f, 2f, 0.25f));
        GameObject power = Stage.Obj("handPower", new Vector3(-3f, 3f, 0.25f), typeof(BoxCollider));
        for (int i = 0; i < 4; i++)
        {
            Stage.Child(power, "wing" + i, Vector3.zero);
        }
        power.AddComponent<EnemyHp>();
        power.AddComponent<Enm_handPower>().Set("ballet", Bomb());
        GameObject fire = Stage.Obj("fireball", new Vector3(3f, -0.5f, 0.25f));
        fire.AddComponent<enm2d_fireballMove>();
        Line();
        Run(0.05f);
        // The count is 6 after 0.05 s and 7 after 2.6 s more, with one more enemy present.
        Assert.Equal(6, BattleSystem.Enemy2DCount);
        float batDistance = Vector3.Distance(bat.transform.position, player.position);

        Run(2.6f);
        Assert.Equal(7, BattleSystem.Enemy2DCount);
        Assert.True(Vector3.Distance(bat.transform.position, player.position) < batDistance - 0.5f);
        // Children 4 and 5 come after the four wings, so whichever of them is active was added
        // during the run.
        Assert.True(power.transform.GetChild(4).gameObject.activeSelf || power.transform.GetChild(5).gameObject.activeSelf);
        Assert.Contains(Camera.main.GetComponent<AudioSource>().oneShots, c => c.name == "line");
        Run(3f);
        Assert.True(fire.transform.position.x < 2.5f);
        // The fireball has moved left past x 2.5 and is turned 180 degrees about y.
        Assert.True(fire.transform.rotation == new Quaternion(0f, 1f, 0f, 0f));
    }

    [Fact]
    public void ElecBatBossSpawnsSevenAndTakesThemWithIt()
    {
        Build();
        EnmElecBat boss = ElecBat(new Vector3(4f, 2f, 0.25f));
        // Over 11 s the boss has seven children and the count is 8. Destroying the boss drops the
        // count to 1 within 0.1 s.
        Run(11f);
        Assert.Equal(8, BattleSystem.Enemy2DCount);
        Assert.Equal(7, boss.Get<System.Collections.Generic.List<GameObject>>("children").Count);
        Object.Destroy(boss.gameObject);
        Run(0.1f);
        Assert.Equal(1, BattleSystem.Enemy2DCount);
    }

    [Fact]
    public void BombArcsToThePlayerExplodesAndRests()
    {
        Build();
        GameObject bomb = Object.Instantiate(Bomb(), new Vector3(3f, 3f, 0.25f), Quaternion.identity);
        bomb.SetActive(true);
        // The bomb aims at the player's position at activation. At 0.5 s it is 0.2 to 5 units
        // away. By 1.1 s it is exactly there, with its collider on, its sprite hidden and
        // particles playing.
        Vector3 target = player.position;
        Run(0.5f);
        Assert.InRange(Vector3.Distance(bomb.transform.position, target), 0.2f, 5f);
        Run(0.6f);
        Assert.True(bomb.transform.position == target);
        Assert.True(bomb.GetComponent<SphereCollider>().enabled);
        Assert.False(bomb.GetComponent<SpriteRenderer>().enabled);
        Assert.True(bomb.GetComponent<ParticleSystem>().isPlaying);
        Run(1.5f);
        Assert.False(bomb.GetComponent<SphereCollider>().enabled);
        // Its collider is off 1.5 s after landing. After 0.5 s more the bomb is inactive and back
        // at its start, (3, 3, 0.25).
        Run(0.5f);
        Assert.False(bomb.activeSelf);
        Assert.True(bomb.transform.position == new Vector3(3f, 3f, 0.25f));
    }

    [Fact]
    public void LineShooterBeamsOnceACycleAtANewHeight()
    {
        Build();
        line_shoter line = Line();
        // One cycle: at 0.5 s the line is somewhere between y -3 and 3.5 with its hitbox off. At
        // 0.9 s it fires with the shot material. By 1.2 s the hitbox is off again and the height
        // has changed.
        Run(0.5f);
        BoxCollider hit = line.GetComponent<BoxCollider>();
        Assert.False(hit.enabled);
        float y = line.transform.position.y;
        Assert.InRange(y, -3f, 3.5f);
        Run(0.4f);
        Assert.True(hit.enabled);
        Assert.Equal("shot", line.GetComponent<LineRenderer>().material.name);
        Run(0.3f);
        Assert.False(hit.enabled);
        Assert.NotEqual(y, line.transform.position.y);
    }
}
