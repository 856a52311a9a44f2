using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays stage 0 on the engine stand-in. It walks the player into each gate, aims at the
/// wave's enemies and holds the left button until they fall, printing what happens.
/// </summary>
public static class Program
{
    public static int Main()
    {
        UnityEngine.Random.InitState(1);
        PlayerPrefs.SetPath(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "example-playerprefs.txt"));
        SceneManager.SetBuildOrder(Stage.Scenes);
        SceneManager.Register("Stage0", Stage.Build0);
        SceneManager.LoadScene("Stage0");
        Engine.Step(1f / 60f);

        string scene = "";
        int progress = -1, count2D = -1, count3D = -1, hearts = -1, hp = -1;
        bool gateOpen = false;
        for (int frame = 0; frame < 60 * 50 && progress < 3; frame++)
        {
            GameObject gc = GameObject.FindGameObjectWithTag("GameController");
            FrameSystem frameSystem = gc.GetComponent<FrameSystem>();
            Transform player = GameObject.FindGameObjectWithTag("Player").transform;
            GameObject gate = GameObject.Find("Gate");
            EnemyHp enemy = FirstEnemy(frameSystem);

            Say(ref scene, SceneManager.GetActiveScene().name, "scene");
            Say(ref progress, frameSystem.Progress, "Progress");
            Say(ref count2D, BattleSystem.Enemy2DCount, "2D enemies");
            Say(ref count3D, BattleSystem.Enemy3DCount, "3D enemies");
            Say(ref hearts, SomebodyToLove.playerHitPoint, "hearts");
            if (enemy != null)
            {
                Say(ref hp, enemy.myHp, "enemy hit points");
            }
            bool open = gate != null && gate.GetComponent<CapsuleCollider>().enabled;
            if (open != gateOpen)
            {
                gateOpen = open;
                Console.WriteLine($"{Time.time,6:F2}s gate {(open ? "opened" : "closed")}");
            }

            // Walk into an open gate; otherwise aim at the first enemy and shoot.
            Input.SetAxis("Horizontal", open ? Math.Sign(-player.position.x) * (Math.Abs(player.position.x) > 0.1f ? 1f : 0f) : 0f);
            Input.SetMouseButton(0, enemy != null);
            if (enemy != null)
            {
                Vector3 mouse = Camera.main.WorldToScreenPoint(enemy.transform.position);
                Input.mousePosition = new Vector3(mouse.x, mouse.y, 0f);
            }
            Engine.Step(1f / 60f);
        }
        Console.WriteLine($"{Time.time,6:F2}s done: Progress {progress}, {Engine.Errors.Count} script errors");
        return progress >= 3 && Engine.Errors.Count == 0 ? 0 : 1;
    }

    static EnemyHp FirstEnemy(FrameSystem frameSystem)
    {
        GameObject wave = frameSystem.Get<GameObject>("enemyGroup");
        for (int i = 0; wave && i < wave.transform.childCount; i++)
        {
            EnemyHp e = wave.transform.GetChild(i).GetComponent<EnemyHp>();
            if (e)
            {
                return e;
            }
        }
        return null;
    }

    static void Say<T>(ref T last, T now, string what)
    {
        if (!Equals(last, now))
        {
            last = now;
            Console.WriteLine($"{Time.time,6:F2}s {what}: {now}");
        }
    }
}
