using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds scenes in code from the game's own classes, with the names, tags,
/// layers and components their Start and Awake look up. Art and sound are blank placeholders.
/// </summary>
public static class Stage
{
    public static readonly string[] Scenes = { "StartScene", "Opening", "TutolialScene", "Stage0", "Connect01", "Stage1", "Connect12", "Stage2", "End", "GameOverScene", "Endless" };
    public static readonly Sprite Blank = new Sprite("blank");
    public static readonly AudioClip Silence = new AudioClip("silence");

    public static GameObject Obj(string name, Vector3 pos, params Type[] types)
    {
        var g = new GameObject(name, types);
        g.transform.position = pos;
        return g;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 localPos, params Type[] types)
    {
        GameObject g = Obj(name, Vector3.zero, types);
        g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = localPos;
        return g;
    }

    public static Camera MainCamera()
    {
        GameObject g = Obj("Main Camera", new Vector3(0f, 0f, -7.5f), typeof(Camera), typeof(AudioSource), typeof(AudioLowPassFilter));
        g.tag = "MainCamera";
        g.GetComponent<AudioLowPassFilter>().enabled = false;
        Camera cam = g.GetComponent<Camera>();
        cam.orthographicSize = 3.95f;
        return cam;
    }

    // The GameController with its post effects and the given systems.
    public static GameObject Controller(params Type[] systems)
    {
        GameObject g = Obj("GameController", Vector3.zero, typeof(Volume), typeof(volumeController), typeof(SceneController));
        g.tag = "GameController";
        VolumeProfile profile = g.GetComponent<Volume>().profile;
        profile.Add<Bloom>();
        profile.Add<LensDistortion>();
        profile.Add<FilmGrain>();
        profile.Add<ChromaticAberration>();
        profile.Add<DepthOfField>();
        foreach (Type t in systems)
        {
            g.AddComponent(t);
        }
        return g;
    }

    public static PlayerMove Player(Vector3 pos)
    {
        GameObject g = Obj("Player", pos, typeof(Rigidbody), typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(BoxCollider));
        g.tag = "Player";
        g.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.8f, 0.5f);
        Child(g, "gun", new Vector3(0.12f, 0.25f, 0f), typeof(SpriteRenderer));
        return g.AddComponent<PlayerMove>().Set("dashSE", Silence).Set("hitGroundSE", Silence);
    }

    public static Image UiImage(string name, GameObject parent = null)
    {
        GameObject g = parent == null ? Obj(name, Vector3.zero, typeof(RectTransform), typeof(Image)) : Child(parent, name, Vector3.zero, typeof(RectTransform), typeof(Image));
        return g.GetComponent<Image>();
    }

    public static I_shot_the_sheriff Cursor()
    {
        GameObject g = Obj("Target_cursor", Vector3.zero, typeof(LineRenderer), typeof(AudioSource), typeof(SpriteRenderer));
        g.GetComponent<SpriteRenderer>().sprite = Blank;
        Child(g, "hit", Vector3.zero, typeof(ParticleSystem));
        return g.AddComponent<I_shot_the_sheriff>().Set("shotClip", new AudioClip("shot")).Set("noDamageClip", new AudioClip("noDamage")).Set("specialGauge", UiImage("specialGauge"));
    }

    // The pool of HP gauges, over an inactive gauge template.
    public static ObjectPool HpPool(int number)
    {
        GameObject gauge = Obj("enemyHpGauge", Vector3.zero, typeof(RectTransform));
        UiImage("bar", gauge);
        gauge.AddComponent<enemyHpGauge>();
        gauge.SetActive(false);
        Engine.Template(gauge);
        GameObject g = Obj("HpGauges", Vector3.zero, typeof(RectTransform));
        g.tag = "EnemyHpGauge";
        return g.AddComponent<ObjectPool>().Set("poolObject", gauge).Set("Number", number);
    }

    public static GameObject Solid(string name, Vector3 center, Vector3 size, int layer)
    {
        GameObject g = Obj(name, center, typeof(BoxCollider));
        g.GetComponent<BoxCollider>().size = size;
        g.layer = layer;
        return g;
    }

    // A 2D enemy: it flies at the player, and its trigger hurts the player on touch.
    public static EnemyHp Bat(Transform parent, Vector3 localPos)
    {
        GameObject g = Obj("enm_handbat", Vector3.zero, typeof(SpriteRenderer), typeof(BoxCollider));
        g.transform.SetParent(parent, false);
        g.transform.localPosition = localPos;
        g.tag = "Enemy";
        BoxCollider box = g.GetComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(0.8f, 0.8f, 4f);
        Child(g, "leftwing", new Vector3(-0.3f, 0f, 0f), typeof(SpriteRenderer));
        Child(g, "rightwing", new Vector3(0.3f, 0f, 0f), typeof(SpriteRenderer));
        g.AddComponent<enm_handbat>().Set("speed", 0.5f);
        return g.AddComponent<EnemyHp>();
    }

    // A wave template of bats, which FrameSystem spawns after a gate.
    public static GameObject Wave(string name, params Vector3[] bats)
    {
        GameObject g = Obj(name, Vector3.zero);
        foreach (Vector3 p in bats)
        {
            Bat(g.transform, p);
        }
        return Engine.Template(g);
    }

    public static NumberCount Countdown()
    {
        GameObject g = Obj("NumberCount", new Vector3(0f, 4.4f, 0f));
        foreach (string n in new[] { "tens", "ones", "type" })
        {
            Child(g, n, Vector3.zero, typeof(SpriteRenderer));
        }
        var numbers = new Sprite[10];
        for (int i = 0; i < 10; i++)
        {
            numbers[i] = new Sprite(i.ToString());
        }
        return g.AddComponent<NumberCount>().Set("numbers", numbers).Set("speed", new Sprite("speed")).Set("level", new Sprite("level"));
    }

    public static SomebodyToLove Hearts(SceneController scene)
    {
        GameObject g = Obj("Hearts", Vector3.zero, typeof(RectTransform));
        for (int i = 0; i < 5; i++)
        {
            UiImage("heart" + i, g);
        }
        return g.AddComponent<SomebodyToLove>().Set("scene", scene).Set("on", new Sprite("on")).Set("no", new Sprite("no")).Set("DamageSE", new AudioClip("damage"));
    }

    // The gate under its parent, inactive until FrameSystem opens it.
    public static GateController Gate()
    {
        GameObject root = Obj("GateRoot", new Vector3(0f, 0f, 0.25f));
        GameObject g = Child(root, "Gate", Vector3.zero, typeof(CapsuleCollider), typeof(ParticleSystem));
        CapsuleCollider c = g.GetComponent<CapsuleCollider>();
        c.isTrigger = true;
        c.radius = 1f;
        c.height = 3f;
        c.enabled = false;
        g.SetActive(false);
        return g.AddComponent<GateController>().Set("GateSE", new AudioClip("gate")).Set("GateSE2", new AudioClip("gate2"));
    }

    // The side view's floor (layer 2) and the backdrop the aim ray lands on (layer 4).
    public static void Ground()
    {
        Solid("Floor", new Vector3(0f, -1.5f, 0.25f), new Vector3(40f, 1f, 4f), 2);
        Solid("Backdrop", new Vector3(0f, 0f, 1.5f), new Vector3(60f, 40f, 0.1f), 4).GetComponent<BoxCollider>().isTrigger = true;
    }

    // Stage 0: the gate opens, the player goes through, and each wave of bats follows.
    public static void Build0()
    {
        MainCamera();
        GameObject gc = Controller(typeof(BattleSystem), typeof(FrameSystem));
        SceneController scene = gc.GetComponent<SceneController>();
        Player(new Vector3(-4f, -0.5f, 0.25f));
        Cursor();
        HpPool(8);
        Ground();

        GameObject frames = Obj("Frames", Vector3.zero);
        for (int i = 0; i < 3; i++)
        {
            Child(frames, "frame" + i, Vector3.zero, typeof(SpriteRenderer));
        }
        GameObject sides = Obj("Sides", Vector3.zero);
        sides.AddComponent<ParticlesController>();
        Child(sides, "left", new Vector3(-8f, 0f, 0f), typeof(ParticleSystem));
        Child(sides, "right", new Vector3(8f, 0f, 0f), typeof(ParticleSystem));

        NumberCount count = Countdown();
        Hearts(scene);
        GateController gate = Gate();
        GameObject[] waves =
        {
            Wave("wave0", new Vector3(4f, 1.5f, 0.25f)),
            Wave("wave1", new Vector3(-5f, 2f, 0.25f), new Vector3(5f, 2f, 0.25f))
        };
        gc.GetComponent<BattleSystem>().Set("frameSystem", gc.GetComponent<FrameSystem>());
        gc.GetComponent<volumeController>().Set("color2D", Color.white).Set("color3D", Color.cyan);
        gc.GetComponent<FrameSystem>().Set("battleSystem", gc.GetComponent<BattleSystem>()).Set("Enemys", waves)
            .Set("Boss", new AudioClip("boss")).Set("scene", scene).Set("EnemyNumber", new[] { 0, 1, 0, 1, 0, 1 })
            .Set("StartGateSpan", 3f).Set("gateTra", gate.transform).Set("numberCount", count);
    }
}
