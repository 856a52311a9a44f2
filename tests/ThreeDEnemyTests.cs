/*
 * Builds small scenes of 3D enemies on a ground, with the player at x -3, and steps time to check
 * movement, attacks, hitboxes and the shared Enemy3DCount. Each factory assembles the child
 * objects and inactive templates that one enemy uses, gives it an EnemyHp with Is3D set, and
 * returns the enemy component. Tests therefore reach the rest of the rig through transform.parent
 * or the children. Build must run first: it creates the camera, ground and player, calls
 * Stage.HpPool with 8, and steps 0.1 s so these exist before any enemy is added. Some tests set
 * BattleSystem.Is2Dor3D to false to check the other view.
 */
using UnityEngine;
using Xunit;

// The 3D enemies.
public class ThreeDEnemyTests : Scene
{
    Transform player;

    void Build()
    {
        Stage.MainCamera();
        Stage.Ground();
        player = Stage.Player(new Vector3(-3f, -0.5f, 0.25f)).transform;
        Stage.HpPool(8);
        Run(0.1f);
    }

    /// <summary>
    /// Every enemy here gets its health through this helper, which sets Is3D on the new EnemyHp
    /// before returning it.
    /// </summary>
    static EnemyHp Hp(GameObject g) => g.AddComponent<EnemyHp>().Set("Is3D", true);

    static Enm_cam Cam(Vector3 pos)
    {
        // The drone component sits on cam, a child of camRig. Its hit box starts disabled, and its
        // materials are given in the order aim, then shot.
        GameObject rig = Stage.Obj("camRig", pos);
        GameObject cam = Stage.Child(rig, "cam", Vector3.zero, typeof(LineRenderer));
        Stage.Child(cam, "hit", Vector3.zero, typeof(BoxCollider)).GetComponent<BoxCollider>().enabled = false;
        Stage.Child(cam, "lens", Vector3.zero);
        Hp(cam);
        return cam.AddComponent<Enm_cam>().Set("materials", new[] { new Material("aim"), new Material("shot") }).Set("shotClip", new AudioClip("camShot"));
    }

    static EnmRancher Rancher(Vector3 pos)
    {
        // The bullet is built inactive and handed over as a template. Tests read the rancher's own
        // instance back through its bullet field.
        GameObject bullet = Stage.Obj("rancherBallet", Vector3.zero);
        Stage.Child(bullet, "body", Vector3.zero, typeof(CapsuleCollider));
        bullet.AddComponent<RancherBallet>();
        bullet.SetActive(false);
        GameObject g = Stage.Obj("rancher", pos);
        Hp(g);
        return g.AddComponent<EnmRancher>().Set("ballet", Engine.Template(bullet));
    }

    static enm_keeper Keeper(Vector3 pos)
    {
        GameObject g = Stage.Obj("keeper", pos, typeof(CapsuleCollider));
        // The component goes on the child named body, while the disabled collider and the EnemyHp
        // sit on the outer object. Tests move and inspect that outer object through
        // keeper.transform.parent.
        g.GetComponent<CapsuleCollider>().enabled = false;
        Hp(g);
        return Stage.Child(g, "body", Vector3.zero).AddComponent<enm_keeper>();
    }

    static enm_spotMove Spot(Vector3 pos)
    {
        GameObject shot = Stage.Obj("spotBallet", Vector3.zero, typeof(SpriteRenderer), typeof(CapsuleCollider));
        shot.AddComponent<SpotBallet>();
        shot.SetActive(false);
        GameObject g = Stage.Obj("spot", pos, typeof(LineRenderer));
        Stage.Child(g, "base", Vector3.zero);
        Stage.Child(g, "head", Vector3.zero);
        Hp(g);
        return g.AddComponent<enm_spotMove>().Set("Ballet", Engine.Template(shot)).Set("shotClip", new AudioClip("spotShot"));
    }

    [Fact]
    public void EachMovesAttacksAndKeepsTheThreeDCount()
    {
        Build();
        GameObject antena = Stage.Obj("antena", new Vector3(0f, 3f, 2f));
        Transform rod = Stage.Child(antena, "rod", Vector3.zero).transform;
        Hp(antena);
        antena.AddComponent<Enm_antena>();
        Enm_cam cam = Cam(new Vector3(3f, 3f, 0.25f));
        EnmRancher rancher = Rancher(new Vector3(5f, 2f, 0.25f));
        enm_keeper keeper = Keeper(new Vector3(8f, -0.5f, 0.25f));
        enm_spotMove spot = Spot(new Vector3(0f, 1f, 0.25f));
        Run(0.1f);
        // Five objects get an Is3D EnemyHp here: antena, cam, rancher, keeper and spot. The count
        // reads exactly 5.
        Assert.Equal(5, BattleSystem.Enemy3DCount);
        Assert.True(cam.GetComponent<LineRenderer>().GetPosition(1) == player.position);
        // The spot at y 1 aims its line at (0, -1, 0.25), not at the player at (-3, -0.5, 0.25).
        Assert.True(spot.GetComponent<LineRenderer>().GetPosition(1) == new Vector3(0f, -1f, 0.25f));
        Quaternion swing = rod.rotation;
        Run(4.6f);
        Assert.False(rod.rotation == swing);
        Assert.Contains(Camera.main.GetComponent<AudioSource>().oneShots, c => c.name == "camShot");
        Assert.Contains(Camera.main.GetComponent<AudioSource>().oneShots, c => c.name == "spotShot");
        // The keeper starts at x 8 and is below x 6 after 4.7 s, so it has moved toward the
        // player.
        Assert.True(keeper.transform.parent.position.x < 6f);
        Assert.True(Vector3.Dot(rancher.transform.forward, (player.position - rancher.transform.position).normalized) > 0.99f);
        Assert.True(rancher.Get<GameObject>("bullet").activeSelf);
        // Destroying the rancher also removes its bullet within one 0.1 s step.
        Object.Destroy(rancher.gameObject);
        Run(0.1f);
        Assert.True(rancher.Get<GameObject>("bullet") == null);
    }

    [Fact]
    public void CameraDroneFiresAShortBeamAndStretchesItsHitboxInTheOtherView()
    {
        Build();
        Stage.Solid("Backdrop", new Vector3(0f, 0f, 10f), new Vector3(60f, 40f, 0.1f), 4);
        Enm_cam cam = Cam(new Vector3(3f, 3f, -5f));
        // In the other view, the drone's hitbox is checked for a y size above 5 while it fires.
        BattleSystem.Is2Dor3D = false;
        BoxCollider hit = cam.transform.GetChild(0).GetComponent<BoxCollider>();
        RunUntil(() => hit.enabled, 3.5f);
        LineRenderer line = cam.GetComponent<LineRenderer>();
        Assert.Equal(Color.white, line.startColor);
        // While firing, the hit object is moved up to share cam's parent. The later Destroy of cam
        // still leaves no camRig.
        Assert.Equal(cam.transform.parent, hit.transform.parent);
        Assert.True(hit.size.y > 5f);
        // The beam lasts less than 0.35 s. After that the hitbox is off and the line colour has
        // changed from white back to yellow.
        Run(0.35f);
        Assert.False(hit.enabled);
        Assert.Equal(Color.yellow, line.startColor);
        Object.Destroy(cam.gameObject);
        Run(0.1f);
        Assert.False(GameObject.Find("camRig"));
    }

    [Fact]
    public void KeeperChasesThenLungesAndShowsItsGaugeInTheOtherView()
    {
        Build();
        enm_keeper keeper = Keeper(new Vector3(8f, -0.5f, 0.25f));
        Transform body = keeper.transform.parent;
        // Once IsAttack is set, the body first backs away, so the distance grows over 0.6 s. It
        // then closes in past its starting distance within the next 0.7 s.
        RunUntil(() => keeper.Get<bool>("IsAttack"), 6f);
        float start = Vector3.Distance(body.position, player.position);
        Run(0.6f);
        Assert.True(Vector3.Distance(body.position, player.position) > start);
        Run(0.7f);
        Assert.True(Vector3.Distance(body.position, player.position) < start);
        Assert.False(body.GetComponent<CapsuleCollider>().enabled);
        // The collider stays off in the default view. Once Is2Dor3D is false, it is enabled and
        // the first HpGauges child is shown.
        BattleSystem.Is2Dor3D = false;
        Run(0.1f);
        Assert.True(body.GetComponent<CapsuleCollider>().enabled);
        Assert.True(GameObject.Find("HpGauges").transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void SpotShotsFlyToWhereThePlayerWasAndRest()
    {
        Build();
        enm_spotMove spot = Spot(new Vector3(0f, 1f, 0.25f));
        Run(0.05f);
        // chirdren is read after 0.05 s, so the spot has had a frame to fill it.
        Transform shot = spot.Get<GameObject[]>("chirdren")[0].transform;
        RunUntil(() => shot.gameObject.activeSelf, 3f);
        // The target is captured on the frame the shot becomes active. Two seconds later the shot
        // is within 0.1 of that point, and one more second later it is inactive.
        Vector3 target = player.position;
        Run(2f);
        Assert.True(Vector3.Distance(shot.position, target) < 0.1f);
        Run(1f);
        Assert.False(shot.gameObject.activeSelf);
    }

    [Fact]
    public void RancherBulletHomesThenFliesStraightAndRests()
    {
        Build();
        EnmRancher rancher = Rancher(new Vector3(5f, 2f, 0.25f));
        GameObject bullet = null;
        // The assignment inside the lambda keeps the last bullet read, which stays null until the
        // rancher has made one.
        RunUntil(() => (bullet = rancher.Get<GameObject>("bullet")) != null && bullet.activeSelf, 5f);
        Run(1f);
        // After one second of flight the bullet faces the player within a dot product of 0.9.
        // After 3.1 s more it is inactive again.
        Assert.True(Vector3.Dot(bullet.transform.forward, (player.position - bullet.transform.position).normalized) > 0.9f);
        Run(3.1f);
        Assert.False(bullet.activeSelf);
    }
}
