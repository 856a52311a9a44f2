/*
 * Runs a stage as a chain of gates. After a countdown, and while movement is allowed, it removes
 * the current enemy group and shows the gate. GateController calls IntoTheGate on touch, and
 * Update then animates the player shrinking in, fires stage-specific steps, grows the player back,
 * increments Progress and spawns the group EnemyNumber maps to it. BattleSystem reopens CanMove
 * when the counted enemies are cleared, which lets the next gate arm. Per-stage Progress values
 * select tempo, particle and music changes, the boss and the stage end.
 */
using UnityEngine;

public class FrameSystem : MonoBehaviour
{
    [SerializeField] BattleSystem battleSystem = null;
    /// <summary>
    /// Indexed through EnemyNumber: after the gate that raises Progress to n, Enemys[EnemyNumber[n
    /// - 1]] is spawned, so EnemyNumber needs one entry per gate passed.
    /// </summary>
    [SerializeField] GameObject[] Enemys = null;
    [SerializeField] AudioClip Boss = null;
    [SerializeField] SceneController scene;
    public int StageNumber = 0;
    [SerializeField] int[] EnemyNumber = null;
    [SerializeField] float StartGateSpan = 6;
    [SerializeField] Transform gateTra;

    /// <summary>
    /// Gates arm only while true; BattleSystem sets it at all-clear and the passage clears it while
    /// the player reappears.
    /// </summary>
    public bool CanMove;
    /// <summary>
    /// When nonzero, the gate opens this many seconds after the countdown reaches 2, without
    /// checking whether the previous gate is still active; the wait then resets to zero.
    /// </summary>
    [HideInInspector] public float WaitGateSpan;
    float VolumeRegulate = 1;
    Transform playerTra;
    Transform frameTra;
    AudioSource mainSource;
    [SerializeField] NumberCount numberCount = null;
    ParticlesController particlesController = null;
    float intoTheGate_delta;
    float WaitGateDelta;

    /// <summary>
    /// Seconds since the last passage ended, counted only between passages; the gate may open at 2.
    /// </summary>
    float intoTheGate_span;

    public int Progress = 0;

    bool Is_frameMove;
    bool Isplayer_intoTheGate;
    bool IsSetActive_gate;

    bool IsvolRegulate;
    bool IsEnd;
    GameObject enemyGroup;

    /// <summary>
    /// Extra seconds that milestone gates add to the reappear and finish thresholds of the current
    /// passage; reset when it ends.
    /// </summary>
    float GateExtraTime;

    // Start is called before the first frame update
    void Start()
    {
        // A restart flagged on reaching a boss resumes two gates before it: Progress 31 in stage 0
        // or 40 in stage 2, whose gate steps reset tempo and fade the music.
        if (SceneController.SpecialRestart)
        {
            switch (StageNumber)
            {
                case 0:
                    Progress = 31;
                    break;
                case 2:
                    Progress = 40;
                    break;
            }
            numberCount.Count = 0;
        }


        frameTra = GameObject.Find("Frames").transform;
        particlesController = GameObject.Find("Sides").GetComponent<ParticlesController>();
        playerTra = GameObject.FindGameObjectWithTag("Player").transform;
        mainSource = Camera.main.GetComponent<AudioSource>();


        CanMove = true;

        // The countdown starts StartGateSpan below 2: with the default 6 it starts at -4, so the
        // first gate appears after 6 seconds of scaled time.
        intoTheGate_span = -StartGateSpan + 2;

        if (StageNumber == 1)
        {
            Time.timeScale = 0.5f;

        }
    }

    // Update is called once per frame
    void Update()
    {
        if (CanMove == true)
        {
            if (IsSetActive_gate == false)
            {
                if (intoTheGate_span >= 2f)
                {
                    // Without an explicit wait, the gate opens only after the previous one has
                    // shrunk and deactivated itself.
                    if (WaitGateSpan == 0)
                    {
                        if (gateTra.gameObject.activeInHierarchy == false)
                        {
                            IsSetActive_gate = true;

                            Destroy(enemyGroup);

                            When_GateAppers_Ivent(StageNumber);

                            gateTra.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        WaitGateDelta += Time.deltaTime;
                        if (WaitGateDelta >= WaitGateSpan)
                        {
                            IsSetActive_gate = true;

                            Destroy(enemyGroup);

                            When_GateAppers_Ivent(StageNumber);

                            gateTra.gameObject.SetActive(true);

                            WaitGateSpan = 0;
                            WaitGateDelta = 0;
                        }
                    }
                }
            }
        }


        if (Isplayer_intoTheGate == true)
        {

            if (IsEnd == false)
            {
                // IsEnd freezes the passage clock, so once the stage ends neither the reappear nor
                // the finish step is reached.
                intoTheGate_delta += Time.deltaTime;
            }     

            // For 1.2 seconds the player slides toward (0, 0, 0.25) at 10 units per second,
            // shrinks to nothing by the 1 second mark and spins at 80 degrees per second.
            if (intoTheGate_delta <= 1.2f)
            {
                playerTra.position = Vector3.MoveTowards(playerTra.position, new Vector3(0, 0, 0.25f), 10 * Time.deltaTime);
                playerTra.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, intoTheGate_delta);
                playerTra.rotation *= Quaternion.AngleAxis(80f * Time.deltaTime, Vector3.forward);
            }
            else
            {
                // Runs once per passage while the player is shrunk. It switches the camera back if
                // Is2Dor3D is false, then applies the frame, particle and stage-end steps keyed by
                // Progress before its increment.
                if (Is_frameMove == false)
                {
                    if (BattleSystem.Is2Dor3D == false)
                    {
                        battleSystem.ChangeOrthographic();
                    }

                    switch (StageNumber)
                    {
                        case 0:
                            if (Progress == 33)
                            {
                                // Stopping the clock here keeps the finish step from spawning
                                // another group after the scene change is requested.
                                IsEnd = true;
                                scene.GotoNextStage();
                            }
                            else if (Progress == 31)
                            {
                                particlesController.particleStop();
                            }
                            else if (Progress == 32)
                            {
                                HideFrame();                               
                            }
                            break;
                        case 2:
                            if (Progress == 40)
                            {
                                HideFrame();
                                particlesController.particleStop();
                            }
                            else if (Progress == 42)
                            {
                                IsEnd = true;
                                scene.Clear();
                            }
                            break;
                    }

                    Is_frameMove = true;

                }

                // Finish time is 2.3 seconds plus GateExtraTime, so a milestone gate with 2 extra
                // seconds finishes at 4.3.
                if (intoTheGate_delta >= 2.3f + GateExtraTime)
                {
                    PlayerMove.player_CanMove = true;
                    // Incremented before indexing, so the first gate (Progress 0 to 1) spawns
                    // Enemys[EnemyNumber[0]].
                    Progress++;
                    playerTra.GetComponent<Rigidbody>().useGravity = true;
                    playerTra.localScale = Vector3.one;
                    intoTheGate_delta = 0;
                    intoTheGate_span = 0;
                    // GateController shrinks and deactivates the gate, which the next gate's
                    // arming waits for.
                    gateTra.GetComponent<GateController>().IsShrink = true;

                    Isplayer_intoTheGate = false;

                    Is_frameMove = false;

                    enemyGroup = Instantiate(Enemys[EnemyNumber[Progress - 1]]);
                    // Clearing the flag makes BattleSystem rerun its all-clear step on its next
                    // Update if both counters are zero then, reopening CanMove for a group tagged
                    // Finish.
                    if (enemyGroup.tag == "Finish")
                    {
                        battleSystem.IsEnemyAllClear = false;
                    }
                    battleSystem.SpriteUpdate();
                    GateExtraTime = 0;

                    switch (StageNumber)
                    {

                        case 0:

                            // Boss music starts at full volume and normal pitch, undoing the
                            // earlier fade and pitch changes, and a restart is flagged to resume
                            // before the boss.
                            if (Progress == 33)//boss
                            {
                                SceneController.SpecialRestart = true;
                                mainSource.volume = 1;
                                mainSource.pitch = 1;
                                mainSource.clip = Boss;
                                mainSource.Play();
                            }
                            break;

                        case 2:
                            if (Progress == 42)//boss
                            {
                                SceneController.SpecialRestart = true;
                                mainSource.volume = 1;
                                mainSource.pitch = 1;
                                mainSource.clip = Boss;
                                mainSource.Play();
                            }
                            break;
                    }
                }
                else
                {
                    // From 1.3 seconds plus GateExtraTime, the player is pinned at the gate and
                    // grows back over one second while turning back at 40 degrees per second; with
                    // 2 extra seconds, it grows from 3.3 to 4.3.
                    if (intoTheGate_delta >= 1.3f + GateExtraTime)
                    {
                        if (IsEnd == false)
                        {
                            // Clearing CanMove makes GateController zoom the camera back out and
                            // holds the next gate until BattleSystem reopens it; IsSetActive_gate
                            // is cleared so that gate can then arm.
                            CanMove = false;
                            IsSetActive_gate = false;
                            playerTra.position = new Vector3(0, 0, 0.25f);
                            playerTra.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, (intoTheGate_delta - (1.3f + GateExtraTime)));
                            playerTra.rotation *= Quaternion.AngleAxis(-40f * Time.deltaTime, Vector3.forward);
                        }
                    }
                }
            }
        }
        else
        {
            // Reset to 0 when a passage finishes, so each countdown starts fresh.
            intoTheGate_span += Time.deltaTime;
        }

        if (IsvolRegulate == true)
        {
            // Fades the music from 1 to below 0 at 0.5 per second, about 2 seconds of scaled time.
            VolumeRegulate -= Time.deltaTime * 0.5f;
            mainSource.volume = VolumeRegulate;
            if (VolumeRegulate < 0f)
            {
                IsvolRegulate = false;
            }
        }

    }

    public void DecreaseVolume()
    {
        IsvolRegulate = true;
        VolumeRegulate = 1f;
    }

    /// <summary>
    /// Called by GateController on the first touch of an active gate; its steps see Progress before
    /// the increment, and gravity is off so the scripted motion in Update is not pulled down.
    /// </summary>
    public void IntoTheGate()
    {
        Isplayer_intoTheGate = true;

        When_intoTheGate_Ivent(StageNumber);
        battleSystem.SpriteUpdate();
        playerTra.GetComponent<Rigidbody>().useGravity = false;
    }

    void HideFrame()
    {
        frameTra.GetChild(1).gameObject.SetActive(false);
        frameTra.GetChild(2).gameObject.SetActive(false);
    }


    /// <summary>
    /// Passes 1 or 2 to the counter at the same Progress values where When_intoTheGate_Ivent
    /// lengthens the passage, and 0 at every other gate.
    /// </summary>
    void When_GateAppers_Ivent(int stage)
    {
        switch (stage)
        {
            case 0:
                switch (Progress)
                {
                    case 4:
                        numberCount.CountDown(1);
                        break;
                    case 11:
                        numberCount.CountDown(2);
                        break;
                    case 17:
                        numberCount.CountDown(1);
                        break;
                    case 25:
                        numberCount.CountDown(1);
                        break;
                    default:
                        numberCount.CountDown(0);
                        break;
                }
                break;
            case 1:
                switch (Progress)
                {
                    case 2:
                        numberCount.CountDown(1);
                        break;
                    case 7:
                        numberCount.CountDown(1);
                        break;
                    default:
                        numberCount.CountDown(0);
                        break;
                }
                break;
            case 2:
                switch (Progress)
                {
                    case 5:
                        numberCount.CountDown(1);
                        break;
                    case 10:
                        numberCount.CountDown(2);
                        break;
                    case 15:
                        numberCount.CountDown(2);
                        break;
                    case 20:
                        numberCount.CountDown(1);
                        break;
                    case 27:
                        numberCount.CountDown(1);
                        break;
                    case 30:
                        numberCount.CountDown(1);
                        break;
                    case 35:
                        numberCount.CountDown(1);
                        break;
                    default:
                        numberCount.CountDown(0);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Milestone steps applied on touching the gate. Most add 2 seconds to the passage, change time
    /// scale, music pitch and particles, and set SomebodyToLove.playerHitPoint to 5.
    /// </summary>
    void When_intoTheGate_Ivent(int stage)
    {
        switch (stage)
        {
            case 0:
                switch (Progress)
                {
                    case 4:
                        GateExtraTime += 2f;
                        // Stage 0 changes time scale relatively: from 1 it becomes 1.2 at Progress
                        // 4, 1 at 11, 1.3 at 17 and 1.8 at 25, and 31 sets it to 1.
                        Time.timeScale += 0.2f;
                        mainSource.pitch += 0.1f;
                        particlesController.particleSpeedChange(2.5f);
                        SomebodyToLove.playerHitPoint = 5;
                        break;
                    case 11:
                        GateExtraTime += 2f;
                        Time.timeScale = 1;
                        mainSource.pitch = 1;
                        particlesController.particleSpeedChange(1);
                        particlesController.particleDencity(5);
                        SomebodyToLove.playerHitPoint = 5;
                        break;
                    case 17:
                        GateExtraTime += 2f;
                        Time.timeScale += 0.3f;
                        mainSource.pitch += 0.1f;
                        particlesController.particleSpeedChange(2);
                        SomebodyToLove.playerHitPoint = 5;
                        break;
                    case 25:
                        GateExtraTime += 2f;
                        Time.timeScale += 0.5f;
                        mainSource.pitch += 0.3f;
                        particlesController.particleSpeedChange(3.2f);
                        particlesController.particleDencity(10);
                        SomebodyToLove.playerHitPoint = 5;
                        break;
                    // Resets tempo and starts the fade two gates before the boss, whose music
                    // restores full volume.
                    case 31:
                        Time.timeScale = 1;
                        SomebodyToLove.playerHitPoint = 5;
                        DecreaseVolume();
                        break;
                    case 33:
                        gateTra.GetComponent<ParticleSystem>().Stop();
                        break;
                }
                break;

            case 1:
                switch (Progress)
                {
                    case 2:
                        GateExtraTime += 2f;
                        Time.timeScale = 1f;
                        mainSource.pitch = 1.25f;
                        particlesController.particleSpeedChange(0.2f);
                        particlesController.particleDencity(75);
                        SomebodyToLove.playerHitPoint = 5;
                        break;

                    case 7:
                        GateExtraTime += 2f;
                        Time.timeScale = 1.5f;
                        mainSource.pitch = 1.5f;
                        particlesController.particleSpeedChange(0.4f);
                        particlesController.particleDencity(100);
                        SomebodyToLove.playerHitPoint = 5;
                        break;
                }
                break;
            case 2:
                switch (Progress)
                {
                    case 5:
                        GateExtraTime += 2f;
                        Time.timeScale = 1.25f;
                        mainSource.pitch = 1.25f;
                        SomebodyToLove.playerHitPoint = 5;
                        break;
                    case 10:
                        GateExtraTime += 2f;
                        Time.timeScale = 1;
                        mainSource.pitch = 1;
                        SomebodyToLove.playerHitPoint = 5;
                        particlesController.particleSpeedChange(1.5f);
                        particlesController.particleDencity(4);
                        break;
                    case 15:
                        GateExtraTime += 2f;
                        Time.timeScale = 1f;
                        mainSource.pitch = 1f;
                        SomebodyToLove.playerHitPoint = 5;
                        particlesController.particleSpeedChange(2.2f);
                        particlesController.particleDencity(5);
                        break;
                    case 20:
                        GateExtraTime += 2f;
                        Time.timeScale = 1.25f;
                        mainSource.pitch = 1.25f;
                        SomebodyToLove.playerHitPoint = 5;
                        break;
                    case 27:
                        GateExtraTime += 2f;
                        Time.timeScale = 1.5f;
                        mainSource.pitch = 1.5f;
                        SomebodyToLove.playerHitPoint = 5;
                        particlesController.particleSpeedChange(3f);
                        particlesController.particleDencity(10);
                        break;
                    case 30:
                        GateExtraTime += 2f;
                        Time.timeScale = 0.8f;
                        mainSource.pitch = 0.8f;
                        SomebodyToLove.playerHitPoint = 5;
                        particlesController.particleSpeedChange(1f);
                        particlesController.particleDencity(25);
                        break;
                    case 35:
                        GateExtraTime += 2f;
                        Time.timeScale = 1.55f;
                        mainSource.pitch = 1.75f;
                        SomebodyToLove.playerHitPoint = 5;
                        particlesController.particleSpeedChange(5f);
                        particlesController.particleDencity(50);
                        break;

                    case 40:
                        Time.timeScale = 1;
                        SomebodyToLove.playerHitPoint = 5;
                        DecreaseVolume();
                        break;

                }
                break;
        }


    }

}
