/*
 * Checks EnemyHp against the pooled gauges from Stage.HpPool. A live enemy takes a bar, damage
 * shrinks it, and zero hit points destroy the enemy, lower the 2D or 3D count and free the bar.
 * Enemy makes a 2D or 3D enemy by setting the private Is3D field, and Gauge reads pool child i.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Enemy hit points and their gauges.
public class EnemyHpTests : Scene
{
    ObjectPool pool;

    void Build()
    {
        Stage.MainCamera();
        Stage.Player(new Vector3(-3f, 0f, 0.25f)).GetComponent<Rigidbody>().useGravity = false;
        pool = Stage.HpPool(2);
    }

    EnemyHp Enemy(bool is3D)
    {
        GameObject g = Stage.Obj(is3D ? "enemy3D" : "enemy2D", new Vector3(2f, 1f, 0.25f), typeof(BoxCollider));
        return g.AddComponent<EnemyHp>().Set("Is3D", is3D);
    }

    Transform Gauge(int i) => pool.transform.GetChild(i);

    [Fact]
    public void DamageShrinksThePooledBarAndZeroDestroysTheEnemy()
    {
        Build();
        EnemyHp enemy = Enemy(false);
        BattleSystem.Enemy2DCount = 1;
        Run(0.1f);
        Assert.True(Gauge(0).gameObject.activeSelf);
        Assert.Equal(enemy.transform, Gauge(0).GetComponent<enemyHpGauge>().tagetTra);
        // At 10 hit points the bar is 20 wide. Two damage leaves 8 points, so the bar is 16 wide
        // and centred at -2, which keeps its left edge at -10.
        Assert.Equal(new Vector2(20f, 10f), ((RectTransform)Gauge(0).GetChild(0)).sizeDelta);

        enemy.HpDecreased(2);
        Run(0.1f);
        Assert.Equal(new Vector2(16f, 10f), ((RectTransform)Gauge(0).GetChild(0)).sizeDelta);
        Assert.Equal(-2f, Gauge(0).GetChild(0).localPosition.x);

        enemy.HpDecreased(8);
        Run(0.1f);
        Assert.True(enemy == null);
        Assert.Equal(0, BattleSystem.Enemy2DCount);
        Assert.False(Gauge(0).gameObject.activeSelf);
    }

    [Fact]
    public void ViewtifulIgnoresDamageAndGreysTheBar()
    {
        Build();
        EnemyHp enemy = Enemy(false);
        Run(0.1f);
        // While IsViewtiful is set, damage leaves myHp at 10 and the bar turns grey.
        enemy.IsViewtiful = true;
        enemy.HpDecreased(4);
        Run(0.1f);
        Assert.Equal(10, enemy.myHp);
        Assert.Equal(Color.gray, Gauge(0).GetChild(0).GetComponent<Image>().color);
    }

    [Fact]
    public void ThreeDEnemyTakesAGaugeOnlyWhenTheViewTurns()
    {
        Build();
        EnemyHp enemy2D = Enemy(false);
        // This 3D enemy takes no bar because UseHpGauge is false. The other 3D enemy gets bar 1
        // only after Is2Dor3D turns false.
        Enemy(true).Set("UseHpGauge", false);
        EnemyHp enemy = Enemy(true);
        BattleSystem.Enemy3DCount = 1;
        Run(0.1f);
        Assert.False(Gauge(1).gameObject.activeSelf);
        BattleSystem.Is2Dor3D = false;
        Run(0.1f);
        Assert.Equal(enemy2D.transform, Gauge(0).GetComponent<enemyHpGauge>().tagetTra);
        Assert.Equal(enemy.transform, Gauge(1).GetComponent<enemyHpGauge>().tagetTra);
        enemy.myHp = 0;
        Run(0.1f);
        Assert.Equal(0, BattleSystem.Enemy3DCount);
    }
}
