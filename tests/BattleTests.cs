/*
 * Builds a battle scene around a controller that carries BattleSystem, volumeController and a
 * Volume, with one 2D bat and one 3D antenna enemy, then steps game time and checks the switch
 * between the 2D view and the other one. The asserts read BattleSystem's static state, the main
 * camera's projection, field of view, position and low-pass filter, and the post-processing
 * effects that Effect takes from the controller's Volume profile. The last test builds its own two
 * sprites instead.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;

// View switch and effects.
public class BattleTests : Scene
{
    Camera cam;
    GameObject gc;
    BattleSystem battle;
    EnemyHp bat;

    void Build()
    {
        cam = Stage.MainCamera();
        gc = Stage.Controller(typeof(BattleSystem));
        battle = gc.GetComponent<BattleSystem>();
        gc.GetComponent<volumeController>().Set("color2D", Color.white).Set("color3D", Color.cyan);
        Stage.Cursor();
        Stage.Player(new Vector3(-3f, 0f, 0.25f));
        Stage.HpPool(4);
        bat = Stage.Bat(null, new Vector3(3f, 1f, 0.25f));
        // Is3D makes the antenna a 3D enemy, so only the bat counts in Enemy2DCount and a 3D enemy
        // is still alive when the bat dies.
        GameObject antena = Stage.Obj("antena", new Vector3(0f, 2f, 2f), typeof(EnemyHp));
        Stage.Child(antena, "head", Vector3.zero);
        antena.AddComponent<Enm_antena>();
        antena.GetComponent<EnemyHp>().Set("Is3D", true);
        Run(0.5f);
    }

    /// <summary>
    /// Returns null when the profile holds no T, since TryGet then sets its out value to null.
    /// </summary>
    T Effect<T>() where T : VolumeComponent
    {
        gc.GetComponent<Volume>().profile.TryGet(out T effect);
        return effect;
    }

    [Fact]
    public void LastTwoDEnemyGoneWithThreeDAliveTurnsTheCameraToTheOtherView()
    {
        Build();
        Assert.Equal(1, BattleSystem.Enemy2DCount);
        Assert.True(BattleSystem.Is2Dor3D);
        // Past the opening bloom fade, which overrides the intensity while it runs.
        Run(0.6f);

        // The bat is the only 2D enemy, so its death alone starts the switch to the other view.
        bat.myHp = 0;
        Run(0.1f);
        Assert.Equal(0, BattleSystem.Enemy2DCount);
        Assert.True(bat == null);
        Assert.False(BattleSystem.Is2Dor3D);
        Assert.True(cam.GetComponent<AudioLowPassFilter>().enabled);
        Assert.False(cam.orthographic);
        Assert.True(cam.fieldOfView < 60f && cam.transform.position.z < -7.5f);
        Assert.True(Effect<LensDistortion>().active);

        Run(0.5f);
        Assert.True(cam.orthographic);
        Assert.Equal(-7.5f, cam.transform.position.z);
        Assert.True(GameObject.Find("Target_cursor").GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(Color.cyan, Effect<Bloom>().tint.value);
        Assert.Equal(2f, Effect<Bloom>().intensity.value);
    }

    [Fact]
    public void CameraOffHomeEasesBackFirstAndTheNextSwitchReturnsToTwoD()
    {
        Build();
        // Off its home spot, the camera eases back before the view changes: at 0.2 s x lies
        // between its start of 1 and its home of 0, and the flip comes within the next 0.2 s.
        cam.transform.position = new Vector3(1f, 1f, -6f);
        battle.ChangeOrthographic();
        Run(0.2f);
        Assert.True(BattleSystem.Is2Dor3D);
        Assert.InRange(cam.transform.position.x, 0.01f, 0.99f);
        Run(0.2f);
        Assert.False(BattleSystem.Is2Dor3D);
        Run(0.5f);
        Assert.True(cam.orthographic);

        // The switch back to 2D takes one frame and starts from a nearly closed field of view that
        // opens to 60 within half a second.
        battle.ChangeOrthographic();
        Engine.Step(Frame);
        Assert.True(BattleSystem.Is2Dor3D);
        Assert.False(cam.GetComponent<AudioLowPassFilter>().enabled);
        Assert.False(cam.orthographic);
        Assert.True(cam.fieldOfView < 5f);
        Run(0.5f);
        Assert.Equal(60f, cam.fieldOfView);
        Assert.Equal(-7.5f, cam.transform.position.z);
    }

    [Fact]
    public void SpriteUpdateTogglesTheCursorSprite()
    {
        Build();
        SpriteRenderer cursor = GameObject.Find("Target_cursor").GetComponent<SpriteRenderer>();
        // Two calls come back to Stage.Blank, so each call flips the sprite between none and that
        // one.
        battle.SpriteUpdate();
        Assert.Null(cursor.sprite);
        battle.SpriteUpdate();
        Assert.Equal(Stage.Blank, cursor.sprite);
    }

    [Fact]
    public void VolumeRampsFadeInBloomAndRunDamageAndKrafty()
    {
        Build();
        volumeController volume = gc.GetComponent<volumeController>();
        // Build ran 0.5 s, so the opening bloom fade is still under way at this point.
        Assert.InRange(Effect<Bloom>().intensity.value, 0.45f, 0.55f);

        volume.GetDamage();
        Assert.True(Effect<FilmGrain>().active);
        Run(0.5f);
        Assert.Equal(1f, Effect<Bloom>().intensity.value, 3);
        Assert.InRange(Effect<ChromaticAberration>().intensity.value, 0.4f, 0.6f);
        Assert.True(cam.backgroundColor.r > 0.1f);
        Run(0.6f);
        Assert.False(Effect<FilmGrain>().active);
        Assert.Equal(Color.black, cam.backgroundColor);

        volume.Krafty();
        Run(2f);
        Assert.InRange(Effect<DepthOfField>().focusDistance.value, 7f, 8f);
        Run(2.1f);
        Assert.False(Effect<DepthOfField>().active);
    }

    [Fact]
    public void ChangeShaderColorGivesOnlyItsRendererTheColour()
    {
        var shared = new Material("shared");
        GameObject a = Stage.Obj("a", Vector3.zero, typeof(SpriteRenderer));
        GameObject b = Stage.Obj("b", Vector3.zero, typeof(SpriteRenderer));
        a.GetComponent<SpriteRenderer>().sharedMaterial = shared;
        b.GetComponent<SpriteRenderer>().sharedMaterial = shared;
        a.AddComponent<Change_shader_color>().Set("shader_color", Color.red);
        Run(0.1f);
        // Reading material gives a its own copy, as Unity's Renderer.material does, so the red
        // stays off the shared material that b still uses.
        Assert.Equal(Color.red, a.GetComponent<Renderer>().material.color);
        Assert.Equal(Color.white, b.GetComponent<SpriteRenderer>().sharedMaterial.color);
    }
}
