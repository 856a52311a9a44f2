using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one shared world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world and runs frames of 1/60 s.
/// </summary>
public abstract class Scene : IDisposable
{
    protected const float Frame = 1f / 60f;
    protected readonly string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tests-playerprefs-" + Guid.NewGuid() + ".txt");

    protected Scene()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        PlayerPrefs.SetPath(path);
        SceneManager.SetBuildOrder(Stage.Scenes);
        // The game's statics, as a new run of the game has them.
        BattleSystem.Is2Dor3D = true;
        BattleSystem.Enemy2DCount = BattleSystem.Enemy3DCount = 0;
        PlayerMove.player_CanMove = true;
        SomebodyToLove.playerHitPoint = 5;
        SceneController.SpecialRestart = false;
        SceneController.activeSceneNumber = 0;
    }

    protected static void Run(float seconds)
    {
        for (float t = 0f; t < seconds; t += Frame)
        {
            Engine.Step(Frame);
        }
    }

    // Runs frames until the condition holds, failing after the given time.
    protected static void RunUntil(Func<bool> done, float seconds = 30f)
    {
        for (float t = 0f; !done(); t += Frame)
        {
            Assert.True(t < seconds, "timed out");
            Engine.Step(Frame);
        }
    }

    // The older cursor, TargetMove, with what its Start looks up.
    protected static GameObject OldCursor()
    {
        Stage.Controller();
        Stage.UiImage("specialGauge");
        Stage.Player(new Vector3(-3f, 0f, 0.25f)).GetComponent<Rigidbody>().useGravity = false;
        GameObject g = Stage.Obj("Target_cursor", Vector3.zero, typeof(LineRenderer), typeof(AudioSource), typeof(SpriteRenderer));
        Stage.Child(g, "hit", Vector3.zero, typeof(ParticleSystem));
        Stage.Child(g, "ring", Vector3.zero, typeof(SpriteRenderer));
        g.AddComponent<TargetMove>();
        return g;
    }

    protected static bool Open(GateController gate) => gate.gameObject.activeSelf && gate.GetComponent<CapsuleCollider>().enabled && !gate.IsShrink;

    // Waits for the gate to open and puts the player in it.
    protected static void Enter(GateController gate)
    {
        RunUntil(() => Open(gate));
        GameObject.Find("Player").GetComponent<Rigidbody>().position = new Vector3(0f, -0.5f, 0.25f);
    }

    // Takes every enemy of a wave to 0 hit points.
    protected static void Kill(GameObject wave)
    {
        Run(0.1f);
        for (int i = 0; i < wave.transform.childCount; i++)
        {
            wave.transform.GetChild(i).GetComponent<EnemyHp>().myHp = 0;
        }
        Run(0.1f);
    }

    public void Dispose()
    {
        System.IO.File.Delete(path);
        Assert.Empty(Engine.Errors);
    }
}
