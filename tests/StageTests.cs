/*
 * Drives stage 0 through a registered scene builder and steps simulated time to check gate,
 * countdown, wave and scene-change behaviour. Load registers the builder, loads the scene and then
 * caches the game controller's FrameSystem, the player body and the gate, so every test must call
 * Load before it uses those fields. The optional tweak runs inside the builder after Stage.Build0
 * and before the first Engine.Step, so it can preset Progress, StageNumber or EnemyNumber.
 * PassGate and KillWave are the two moves that advance a stage.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Stage flow, on the example's stage 0.
public class StageTests : Scene
{
    FrameSystem frame;
    Rigidbody player;
    GateController gate;

    void Load(Action<FrameSystem> tweak = null)
    {
        // The builder is registered again on every call, so a second Load, as in
        // SpecialRestartStartsAtThirtyOneOrForty, reruns Build0 with the new tweak.
        SceneManager.Register("Stage0", () =>
        {
            Stage.Build0();
            tweak?.Invoke(GameObject.Find("GameController").GetComponent<FrameSystem>());
        });
        SceneManager.LoadScene("Stage0");
        // The lookups happen after one frame has run, and the second step gives the cached objects
        // one more frame before the test body starts.
        Engine.Step(Frame);
        frame = GameObject.Find("GameController").GetComponent<FrameSystem>();
        player = GameObject.Find("Player").GetComponent<Rigidbody>();
        // The gate is reached through the controller's gateTra entry, not by its name.
        gate = frame.Get<Transform>("gateTra").GetComponent<GateController>();
        Engine.Step(Frame);
    }

    void PassGate()
    {
        int progress = frame.Progress;
        Enter(gate);
        // Stops when progress rises above its value before entering, or when the active scene is
        // no longer Stage0, because the last gates of a stage load another scene instead of
        // raising progress.
        RunUntil(() => frame.Progress > progress || SceneManager.GetActiveScene().name != "Stage0");
    }

    void KillWave() => Kill(frame.Get<GameObject>("enemyGroup"));

    NumberCount Countdown => frame.Get<NumberCount>("numberCount");

    [Fact]
    public void GateOpensWithTheCountdownAndTouchingItBringsTheNextWave()
    {
        Load();
        Run(2.5f);
        Assert.False(gate.gameObject.activeSelf);
        RunUntil(() => Open(gate), 1.5f);
        // Without a tweak the countdown reads 99 once the gate opens, and the first child's
        // sprite, named "9", shows the first digit.
        Assert.Equal(99, Countdown.Count);
        Assert.Equal("9", Countdown.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);

        player.position = new Vector3(0f, -0.5f, 0.25f);
        Run(0.1f);
        Assert.False(PlayerMove.player_CanMove);
        Run(2.3f);
        Assert.Equal(1, frame.Progress);
        Assert.True(PlayerMove.player_CanMove);
        Assert.Equal(1, BattleSystem.Enemy2DCount);
        // The wave is kept so the test can check later that it was destroyed, because Unity's
        // overloaded == makes a destroyed object equal null.
        GameObject wave = frame.Get<GameObject>("enemyGroup");
        RunUntil(() => !gate.gameObject.activeSelf, 2f);

        KillWave();
        Assert.True(frame.CanMove);
        RunUntil(() => Open(gate), 4f);
        Assert.True(wave == null);
        Assert.Equal(98, Countdown.Count);
    }

    [Fact]
    public void ProgressFourSpeedsUpRestoresHeartsAndLengthensThePassage()
    {
        Load(f => f.Progress = 4);
        RunUntil(() => Open(gate));
        Assert.Equal("speed", Countdown.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite.name);
        SomebodyToLove.playerHitPoint = 3;
        player.position = new Vector3(0f, -0.5f, 0.25f);
        Run(0.1f);
        // At progress 4, touching the gate raises the time scale to 1.2, the music pitch to 1.1
        // and the particle speed on "left" to 2.5, and it sets hit points from 3 to 5.
        Assert.Equal(1.2f, Time.timeScale, 3);
        Assert.Equal(1.1f, Camera.main.GetComponent<AudioSource>().pitch, 3);
        Assert.Equal(2.5f, GameObject.Find("left").GetComponent<ParticleSystem>().main.simulationSpeed);
        Assert.Equal(5, SomebodyToLove.playerHitPoint);
        Run(3f);
        // Progress stays at 4 for more than three seconds and then reaches 5 within two more,
        // which is longer than the 2.4 seconds seen at progress 1.
        Assert.Equal(4, frame.Progress);
        RunUntil(() => frame.Progress == 5, 2f);
    }

    [Fact]
    public void StageZeroBringsTheBossAtThirtyThreeAndMovesOnAfterIt()
    {
        Load(f =>
        {
            f.Progress = 31;
            f.Set("EnemyNumber", new int[40]);
        });
        PassGate();
        Assert.False(GameObject.Find("left"));
        KillWave();
        PassGate();
        // Two gate passes from 31 reach 33. At that point child 1 of Frames is hidden,
        // SpecialRestart is set and the boss clip plays. One more kill and gate pass moves to
        // Connect01.
        Assert.False(GameObject.Find("Frames").transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal(33, frame.Progress);
        Assert.True(SceneController.SpecialRestart);
        AudioSource music = Camera.main.GetComponent<AudioSource>();
        Assert.Equal("boss", music.clip.name);
        Assert.True(music.isPlaying);
        KillWave();
        PassGate();
        Assert.Equal("Connect01", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void StageTwoLoadsTheEndAtFortyTwo()
    {
        Load(f =>
        {
            f.StageNumber = 2;
            f.Progress = 42;
            f.Set("EnemyNumber", new int[50]);
        });
        RunUntil(() => Open(gate));
        // At stage 2, progress 42, the music volume is 0 once the gate opens, and passing the gate
        // loads End.
        Assert.Equal(0f, Camera.main.GetComponent<AudioSource>().volume);
        PassGate();
        Assert.Equal("End", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SpecialRestartStartsAtThirtyOneOrForty()
    {
        SceneController.SpecialRestart = true;
        Load();
        // SpecialRestart has to be set again before each Load. Stage 0 then starts at 31 with a
        // countdown of 0, and stage 2 starts at 40.
        Assert.Equal(31, frame.Progress);
        Assert.Equal(0, Countdown.Count);
        SceneController.SpecialRestart = true;
        Load(f => f.StageNumber = 2);
        Assert.Equal(40, frame.Progress);
    }

    [Fact]
    public void TheCountdownPastMinusTenShowsNoDigits()
    {
        SceneController.SpecialRestart = true;
        Load();
        // Eleven single decrements from 0 reach -11. At that count both digit sprites are null,
        // while child 2 still shows the speed sprite.
        for (int i = 0; i < 11; i++)
        {
            Countdown.CountDown(1);
        }
        Assert.Equal(-11, Countdown.Count);
        Assert.Null(Countdown.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
        Assert.Null(Countdown.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite);
        Assert.Equal("speed", Countdown.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite.name);
    }
}
