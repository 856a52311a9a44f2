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

    protected Scene()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        PlayerPrefs.SetPath(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tests-playerprefs-" + Guid.NewGuid() + ".txt"));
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

    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
    }
}
