/*
 * Exercises PlayerMove on a flat floor: walking, turning, jumping, both dash modes, fast fall,
 * damage, the end box, the scratch intro and the follow camera. Build puts a wide floor under the
 * player, sets IsScrath and DashMode, and runs 1.1 s before any test input. Touch drops a trigger
 * with the given tag at the player's position and runs 0.05 s so the contact happens before the
 * test checks hit points or position.
 */
using UnityEngine;
using Xunit;

// The player.
public class PlayerTests : Scene
{
    PlayerMove player;
    Rigidbody body;

    void Build(bool scratch = false, bool dashMode = true)
    {
        Stage.MainCamera();
        // The floor spans y -2 to -1, and the player starts at -0.5 above it.
        Stage.Solid("Floor", new Vector3(0f, -1.5f, 0.25f), new Vector3(40f, 1f, 4f), 2);
        player = Stage.Player(new Vector3(0f, -0.5f, 0.25f)).Set("IsScrath", scratch).Set("DashMode", dashMode);
        body = player.GetComponent<Rigidbody>();
        Run(1.1f);
    }

    GameObject Touch(string tag)
    {
        GameObject g = Stage.Obj(tag, player.transform.position, typeof(BoxCollider));
        g.tag = tag;
        g.GetComponent<BoxCollider>().isTrigger = true;
        Run(0.05f);
        return g;
    }

    [Fact]
    public void WalksTurnsJumpsAndLands()
    {
        Build();
        Animator anim = player.GetComponent<Animator>();
        float y = player.transform.position.y;
        Input.SetAxis("Horizontal", 1f);
        Run(0.5f);
        // Half a second at full axis reaches about x 2, which is roughly four units a second.
        Assert.InRange(player.transform.position.x, 1.8f, 2.2f);
        Assert.True(anim.GetBool("IsWalk"));
        Input.SetAxis("Horizontal", -1f);
        Run(0.1f);
        // The quaternion (0,1,0,0) is a half turn about y, so the player faces left.
        Assert.True(player.transform.rotation == new Quaternion(0f, 1f, 0f, 0f));

        Input.SetAxis("Horizontal", 0f);
        // Holding W for 0.2 s lifts the player over a unit. Within 2 s the player is back at the
        // start height and the silence clip has played.
        Input.SetKey(KeyCode.W, true);
        Run(0.2f);
        Input.SetKey(KeyCode.W, false);
        Assert.True(player.transform.position.y > y + 1f);
        Assert.True(anim.GetBool("IsJump"));
        Assert.False(anim.GetBool("IsWalk"));
        Run(2f);
        Assert.InRange(player.transform.position.y, y - 0.05f, y + 0.05f);
        Assert.False(anim.GetBool("IsJump"));
        Assert.Contains(player.GetComponent<AudioSource>().oneShots, c => c.name == "silence");
    }

    [Fact]
    public void ImpulseDashMovesFastAndGuardsFromDamage()
    {
        Build();
        Input.SetAxis("Horizontal", 1f);
        // In impulse mode, the right button dashes past x 2 in 0.1 s and greys the mask. The enemy
        // touch during that time costs no heart, and the mask turns white again 0.2 s later.
        Input.SetMouseButton(1, true);
        Run(0.1f);
        Input.SetMouseButton(1, false);
        Assert.True(player.transform.position.x > 2f);
        Assert.Equal(Color.gray, player.GetComponent<SpriteRenderer>().material.GetColor("_MaskColor"));
        SomebodyToLove.playerHitPoint = 5;
        Input.SetAxis("Horizontal", 0f);
        Touch("Enemy");
        Assert.Equal(5, SomebodyToLove.playerHitPoint);
        Run(0.2f);
        Assert.Equal(Color.white, player.GetComponent<SpriteRenderer>().material.GetColor("_MaskColor"));
    }

    [Fact]
    public void TeleportDashLandsOnAWallOrMovesThree()
    {
        Build(dashMode: false);
        Input.SetAxis("Horizontal", 1f);
        // In teleport mode, one frame of dash moves the player about 3 to the right.
        Input.SetMouseButton(1, true);
        Engine.Step(Frame);
        Input.SetMouseButton(1, false);
        Assert.InRange(player.transform.position.x, 2.9f, 3.2f);

        Input.SetAxis("Horizontal", 0f);
        Input.SetAxis("Vertical", -1f);
        // From y 2 with Vertical held down, the dash stops on the floor near the resting height of
        // -0.55 instead of moving the full three.
        body.position = new Vector3(0f, 2f, 0.25f);
        Run(0.3f);
        Input.SetMouseButton(1, true);
        Engine.Step(Frame);
        Input.SetMouseButton(1, false);
        Assert.InRange(player.transform.position.y, -0.56f, -0.54f);
    }

    [Fact]
    public void FastFallStopsSidewaysMotion()
    {
        Build();
        Input.SetKey(KeyCode.W, true);
        Engine.Step(Frame);
        Input.SetKey(KeyCode.W, false);
        Input.SetAxis("Horizontal", 1f);
        // Holding S after a jump keeps x within 0.01 even with the horizontal axis held.
        Input.SetKey(KeyCode.S, true);
        float x = player.transform.position.x;
        Run(0.3f);
        Assert.InRange(player.transform.position.x, x - 0.01f, x + 0.01f);
    }

    [Fact]
    public void HitsCostOneHeartASecondFromEnemiesAndParticles()
    {
        Build();
        SomebodyToLove.playerHitPoint = 5;
        GameObject enemy = Touch("Enemy");
        Assert.Equal(4, SomebodyToLove.playerHitPoint);
        // A particle hit straight after the enemy touch costs nothing, but one a second later
        // takes the next heart.
        player.gameObject.SendMessage("OnParticleCollision", enemy);
        Assert.Equal(4, SomebodyToLove.playerHitPoint);
        Run(1f);
        player.gameObject.SendMessage("OnParticleCollision", enemy);
        Assert.Equal(3, SomebodyToLove.playerHitPoint);
    }

    [Fact]
    public void EndBoxPutsThePlayerBack()
    {
        Build();
        // Touching the EndBox at x 9 puts the player back at x 0 and above y 2.
        body.position = new Vector3(9f, -0.5f, 0.25f);
        Touch("EndBox");
        Assert.InRange(player.transform.position.x, -0.01f, 0.01f);
        Assert.True(player.transform.position.y > 2f);
    }

    [Fact]
    public void ScratchIntroFreesThePlayerAfterTwoSeconds()
    {
        Build(scratch: true);
        Animator anim = player.GetComponent<Animator>();
        // With scratch on, the player is still held after Build's 1.1 s and free by 2.1 s, in the
        // pla_stay state.
        Assert.False(PlayerMove.player_CanMove);
        Assert.Equal(1f, anim.speed);
        Run(1f);
        Assert.True(PlayerMove.player_CanMove);
        Assert.Equal("pla_stay", anim.state);
    }

    [Fact]
    public void FirstCamFollowsThePlayer()
    {
        Build();
        Camera.main.gameObject.AddComponent<FirstCam>();
        Input.SetAxis("Horizontal", 1f);
        Run(0.5f);
        // FirstCam is expected to sit exactly 3.1 above and 10 behind the player.
        Assert.True(Camera.main.transform.position == player.transform.position + new Vector3(0f, 3.1f, -10f));
    }
}
