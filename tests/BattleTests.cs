using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;

// Job 7: view switch and effects.
public class BattleTests : Scene
{
    [Fact]
    public void LastTwoDEnemyGoneWithThreeDAliveTurnsTheCameraToTheOtherView()
    {
        Camera cam = Stage.MainCamera();
        GameObject gc = Stage.Controller(typeof(BattleSystem));
        Stage.Cursor();
        Stage.Player(new Vector3(-3f, 0f, 0.25f));
        Stage.HpPool(4);
        EnemyHp bat = Stage.Bat(null, new Vector3(3f, 1f, 0.25f));
        GameObject antena = Stage.Obj("antena", new Vector3(0f, 2f, 2f), typeof(EnemyHp));
        Stage.Child(antena, "head", Vector3.zero);
        antena.AddComponent<Enm_antena>();
        antena.GetComponent<EnemyHp>().Set("Is3D", true);
        Run(0.5f);
        Assert.Equal(1, BattleSystem.Enemy2DCount);
        Assert.True(BattleSystem.Is2Dor3D);

        bat.myHp = 0;
        Run(0.1f);
        Assert.Equal(0, BattleSystem.Enemy2DCount);
        Assert.True(bat == null);
        Assert.False(BattleSystem.Is2Dor3D);
        Assert.True(cam.GetComponent<AudioLowPassFilter>().enabled);
        Assert.False(cam.orthographic);
        Assert.True(cam.fieldOfView < 60f && cam.transform.position.z < -7.5f);
        gc.GetComponent<Volume>().profile.TryGet(out LensDistortion lens);
        Assert.True(lens.active);

        Run(0.5f);
        Assert.True(cam.orthographic);
        Assert.Equal(-7.5f, cam.transform.position.z);
        Assert.True(GameObject.Find("Target_cursor").GetComponent<SpriteRenderer>().enabled);
    }
}
