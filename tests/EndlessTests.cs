/*
 * Plays endless mode gate by gate. Load registers an "Endless" scene builder that wires
 * EndlessSystem to three wave pools, the gate, a countdown and a score text, then loads it. Pass
 * waits for the gate to open, places the player in it, waits until a wave exists and the in-gate
 * flag is clear, and then kills that wave, so each call is one full gate. The tests count gates
 * until Level leaves 0 and check the score text and the "aaa" high score across reloads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Endless mode.
public class EndlessTests : Scene
{
    EndlessSystem endless;
    GateController gate;
    Text score;

    void Load()
    {
        SceneManager.Register("Endless", () =>
        {
            Stage.MainCamera();
            GameObject gc = Stage.Controller(typeof(BattleSystem), typeof(EndlessSystem));
            Stage.Player(new Vector3(-4f, -0.5f, 0.25f));
            Stage.Cursor();
            Stage.HpPool(8);
            Stage.Ground();
            gate = Stage.Gate();
            score = new GameObject("Score", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            // Enemys01 holds three waves and the other pools hold one each. Level 0 is expected to
            // draw only w0, w1, w2 and v0.
            endless = gc.GetComponent<EndlessSystem>().Set("battleSystem", gc.GetComponent<BattleSystem>())
                .Set("Enemys01", new[] { Stage.Wave("w0", new Vector3(4f, 1f, 0.25f)), Stage.Wave("w1", new Vector3(4f, 1f, 0.25f)), Stage.Wave("w2", new Vector3(4f, 1f, 0.25f)) })
                .Set("Enemys02", new[] { Stage.Wave("v0", new Vector3(4f, 1f, 0.25f)) })
                .Set("Enemys03", new[] { Stage.Wave("u0", new Vector3(4f, 1f, 0.25f)) })
                .Set("gateTra", gate.transform).Set("numberCount", Stage.Countdown()).Set("score", score);
        });
        SceneManager.LoadScene("Endless");
        Engine.Step(Frame);
        Engine.Step(Frame);
    }

    // Passes one gate and returns the wave that follows.
    GameObject Pass()
    {
        Enter(gate);
        // RunUntil fails the test if this wait passes 30 s.
        RunUntil(() => endless.Get<GameObject>("enemyGroup") != null && !endless.Get<bool>("Isplayer_intoTheGate"));
        GameObject wave = endless.Get<GameObject>("enemyGroup");
        Kill(wave);
        return wave;
    }

    [Fact]
    public void GatesBringRandomWavesSpeedUpsAndTheNextLevel()
    {
        Load();
        Assert.Equal(0.75f, Time.timeScale);
        var seen = new HashSet<string>();
        int gates = 0;
        float fastest = 0f;
        while (endless.Level == 0)
        {
            seen.Add(Pass().name);
            // Clamping timeScale between fastest and 10 keeps a running maximum: with fastest at 1
            // and a time scale of 0.75, fastest stays 1.
            fastest = Mathf.Clamp(Time.timeScale, fastest, 10f);
            gates++;
            Assert.Equal($"Score:{gates:000} High Score:{gates:000}", score.text);
        }
        Assert.Equal(new HashSet<string> { "w0", "w1", "w2", "v0" }, seen);
        // Level 0 is expected to end after 12 to 17 gates, at time scale 1.
        Assert.InRange(gates, 12, 17);
        Assert.Equal(1.25f, fastest);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("level", GameObject.Find("NumberCount").transform.GetChild(2).GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(gates, PlayerPrefs.GetInt("aaa"));
    }

    [Fact]
    public void TheHighScoreIsKeptAcrossRuns()
    {
        Load();
        Pass();
        Pass();
        Assert.Equal(2, PlayerPrefs.GetInt("aaa"));
        // Even with "aaa" zeroed in memory and the path set again, the reload expects High
        // Score:002, so the value shown comes from what was saved to the file.
        PlayerPrefs.SetInt("aaa", 0);
        PlayerPrefs.SetPath(path);
        Load();
        Assert.Equal("Score:000 High Score:002", score.text);
        Pass();
        Assert.Equal("Score:001 High Score:002", score.text);
    }
}
