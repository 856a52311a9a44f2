/*
 * Runs a set of laser and drone attack patterns as a timed state machine. Start fills a fixed pool
 * of MaxLasers laser objects parented to this object. Every pattern reuses that pool: it picks
 * idle lasers, writes Details and UseRandam on their Both_Line component and activates them, so a
 * pattern fires fewer lasers when the pool is short. Update moves to the next step each time
 * AttackDelta reaches AttackSpan. Each step either calls a sweep method directly or starts a
 * coroutine for bursts, paired sweeps and drone waves. StartLoop and StartAimedPhase are the
 * outside entry points that switch loops, and both first switch off every active laser.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Both_attack : MonoBehaviour
{
    /// <summary>
    /// Pool size, set in the Inspector. LaserRush stops at 12 activations and one vertical sweep
    /// can take 10 lasers, so a smaller pool makes patterns come out partial.
    /// </summary>
    [SerializeField]
    int MaxLasers;
    [SerializeField]
    GameObject Laser;

    [SerializeField]
    GameObject Camera_hacked;

    [SerializeField]
    AudioClip aimClip;

    /// <summary>
    /// Holds up to 15 drones; SpawnDrones writes slot i, so it must be called with a count
    /// of at most 15 (the calls here use 5, 10 and 15).
    /// </summary>
    GameObject[] Cameras = new GameObject[15];

    /// <summary>
    /// While false, Update does nothing and AttackDelta stops growing, so the current step resumes
    /// with its remaining wait when this is set back to true.
    /// </summary>
    public bool IsAttackOk = true;
    /// <summary>
    /// AttackDelta is the time since the last step. AttackSpan is the wait before the next one, and
    /// most steps write the wait for the step that follows.
    /// </summary>
    float AttackDelta;
    float AttackSpan;

    /// <summary>
    /// repeatCount counts repeats inside a state, and states 3 and 7 also use it to pick the drone
    /// count.
    /// </summary>
    int Condition;
    int repeatCount;

    /// <summary>
    /// lasers and lasers_line are parallel lists: index i in both refers to the same pooled object,
    /// and every pattern indexes them together.
    /// </summary>
    List<GameObject> lasers = new List<GameObject>();
    List<Both_Line> lasers_line = new List<Both_Line>();

    AudioSource mySource;

    Transform myTra;
    Transform playerTra;


    // Start is called before the first frame update
    void Start()
    {
        myTra = transform;
        mySource = GetComponent<AudioSource>();
        // An object tagged Player must exist when Start runs, because AimedLasers reads its local
        // position on every aimed shot.
        playerTra = GameObject.FindGameObjectWithTag("Player").transform;

        // Each laser is created once here and is afterwards only activated or deactivated, never
        // destroyed or replaced.
        for (int i = 0; i < MaxLasers; i++)
        {
            lasers.Add(Instantiate(Laser));
            lasers[i].transform.parent = myTra;
            lasers_line.Add(lasers[i].GetComponent<Both_Line>());
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (IsAttackOk)
        {
            // Time only accumulates while attacks are allowed.
            AttackDelta += Time.deltaTime;

            // State flow: 0 runs once and leads to a loop between 1 and 2 (two horizontal sweeps,
            // then two vertical). StartLoop(0) enters the loop 3→5→6→7→3, and StartLoop(1)
            // enters 9→10→11→12→13→9. StartAimedPhase enters 4 or 8, which repeat on their own.
            // AttackSpan starts at 0, so the first LaserRush fires on the first frame.
            switch (Condition)
            {
                case 0:

                    if (AttackDelta >= AttackSpan)
                    {
                        StartCoroutine("LaserRush");
                        Condition = 1;

                        AttackDelta = 0;
                        AttackSpan = 2.5f;
                    }

                    break;

                case 1:

                    if (AttackDelta >= AttackSpan)
                    {
                        // repeatCount goes 0 then 1, so the two shots cover the upper rows first
                        // and then the lower ones.
                        Laser2D_easy_Horizontal(repeatCount);

                        repeatCount++;
                        AttackDelta = 0;
                        AttackSpan = 2.5f;

                        if (repeatCount >= 2)
                        {
                            Condition++;
                            repeatCount = 0;
                        }
                    }

                    break;

                case 2:

                    if (AttackDelta >= AttackSpan)
                    {
                        Laser2D_easy_Vertical(repeatCount);

                        repeatCount++;
                        AttackDelta = 0;
                        AttackSpan = 2.5f;

                        if (repeatCount >= 2)
                        {
                            Condition = 1;
                            repeatCount = 0;
                        }
                    }

                    break;

                
                case 3:
                    
                    // repeatCount is 0 only on the first pass after StartLoop(0), which gives 5
                    // drones. Case 7 sets it to 1, so every later pass gives 10.
                    if (AttackDelta >= AttackSpan)
                    {
                        // The state moves to 5 at once while the drones keep spawning in the
                        // coroutine. The span set here is the wait before state 5 fires its
                        // sweeps.
                        Condition = 5;
                        AttackDelta = 0;
                        if (repeatCount == 0)
                        {
                            AttackSpan = 3.2f;
                            StartCoroutine("SpawnDrones", 5);
                            
                        }
                        else if (repeatCount == 1)
                        {
                            AttackSpan = 4;
                            StartCoroutine("SpawnDrones", 10);
                        }
                        
                    }

                    break;

                case 4:

                    // AttackSpan keeps the value 1 set by StartAimedPhase, so one aimed shot
                    // fires each second until the state changes.
                    if (AttackDelta >= AttackSpan)
                    {
                        AimedLasers(0);

                        AttackDelta = 0;
                    }

                    break;

                case 5:
                   
                    // States 5 and 6 each fire one horizontal and one vertical half together: the
                    // which 0 halves first, then the which 1 halves 2 s later. That is up to 15
                    // lasers per step.
                    if (AttackDelta >= AttackSpan)
                    {
                        AttackDelta = 0;
                        AttackSpan = 2;
                        Condition = 6;
                        Laser2D_easy_Horizontal(0);
                        Laser2D_easy_Vertical(0);
                    }
                    break;

                case 6:
                    if (AttackDelta >= AttackSpan)
                    {
                        AttackDelta = 0;
                        AttackSpan = 2;
                        Condition = 7;
                        Laser2D_easy_Horizontal(1);
                        Laser2D_easy_Vertical(1);
                    }
                    break;

                case 7:
                    if (AttackDelta >= AttackSpan)
                    {
                        AttackDelta = 0;
                        AttackSpan = 3;
                        Condition = 3;
                        repeatCount = 1;
                        // Random.Range with int bounds excludes the upper bound, so this is 0 or 1
                        // and picks which horizontal half Twice_Horizontal fires first.
                        StartCoroutine("Twice_Horizontal", Random.Range(0,2));

                        
                    }
                    break;

                case 8:

                    if (AttackDelta >= AttackSpan)
                    {
                        AimedLasers(1);

                        AttackDelta = 0;
                    }

                    break;


                case 9:

                    // Fires two LaserRush bursts 2 s apart, then moves on to state 10.
                    if (AttackDelta >= AttackSpan)
                    {
                        // On the first pass the wait comes from StartLoop(1) (1.5 s). Every later
                        // pass in this state uses 2 s.
                        StartCoroutine("LaserRush");

                        repeatCount++;
                        AttackSpan = 2;
                        if (repeatCount == 2)
                        {

                            Condition = 10;
                            repeatCount = 0;
                            AttackSpan = 2;
                        }

                        AttackDelta = 0;
                    }

                    break;

                case 10:
                    if (AttackDelta >= AttackSpan)
                    {
                        // One random horizontal half, and then only 0.25 s before state 11 spawns
                        // 5 drones.
                        Laser2D_easy_Horizontal(Random.Range(0, 2));
                        Condition = 11;

                        AttackDelta = 0;
                        AttackSpan = 0.25f;
                        
                    }
                    break;

                case 11:
                    if (AttackDelta >= AttackSpan)
                    {
                        
                        StartCoroutine("SpawnDrones", 5);

                        Condition = 12;
                        
                        AttackDelta = 0;
                        AttackSpan = 2.2f;
                    }
                    break;
                case 12:
                    if (AttackDelta >= AttackSpan)
                    {
                        // Both vertical halves fire 0.5 s apart inside Twice_Vertical, in random
                        // order. State 13 follows 1.8 s later.
                        StartCoroutine("Twice_Vertical", Random.Range(0, 2));

                        Condition = 13;
                        AttackDelta = 0;
                        AttackSpan = 1.8f;
                    }

                    break;

                case 13:
                    if (AttackDelta >= AttackSpan)
                    {
                        // 15 drones fill every slot of Cameras. Spawning them takes about 1.5 s of
                        // the 7 s wait before the loop returns to state 9.
                        StartCoroutine("SpawnDrones",15);
                        
                        Condition = 9;
                        AttackDelta = 0;
                        AttackSpan = 7;
                    }


                    break;
            }
                

        }
    }

    //以下コルーチン
    IEnumerator SpawnDrones(int droneCount)
    {
        // column runs 1,2,3,4,0, so the first component is 10 - column*5, giving 5,0,-5,-10,10. The
        // second is 2*(i/5) with integer division, so every five drones start a new row. Example:
        // i=4 gives (10,0); i=5 gives (5,2).
        int column = 0;
        
        // Drones go into Cameras from slot 0 onward, so a new wave replaces the stored references
        // of the previous one slot by slot.
        for(int i = 0; i < droneCount; i++)
        {
            
            // Each drone spawns at this object's local position with no rotation. The layout
            // values below are handed to it, and the drone itself does not move here.
            GameObject drone = Instantiate(Camera_hacked,myTra.localPosition, Quaternion.identity);
            Cameras[i] = drone;
            
            column++;
            if(column == 5)
            {
                column = 0;
            }
            // The drone prefab must have a Both_Cam on its first child. The third and fourth
            // components are -1.5 and 1 for every drone.
            drone.transform.GetChild(0).GetComponent<Both_Cam>().InfoAboutMine = new Vector4(10 - column * 5, 2 * (i / 5), -1.5f, 1);
            // 0.1 s between drones, so a wave of 5 takes 0.5 s and a wave of 10 takes 1 s.
            yield return new WaitForSeconds(0.1f);
        }
    }
    IEnumerator LaserRush()
    {
        // One range pair is chosen per burst and shared by all its lasers. Each laser then
        // separately chooses between that pair and the full -6.4 to 6.4 span.
        float rangeStart;
        float rangeEnd;

        int ActiveCount = 0;

        
        if (Random.Range(0,2) == 0)
        {
            rangeStart = 3.4f;
            rangeEnd = -1.5f;
        }
        else
        {
            rangeStart = 2;
            rangeEnd = -2.8f;
        }
        for (int i = 0; i < MaxLasers; i++)
        {
            // Lasers still running from another pattern are skipped, not cut short.
            if (!lasers[i].activeSelf)
            {
                if (Random.Range(0,2) == 0)
                {
                    lasers_line[i].Details = new Vector4(rangeStart, rangeEnd, 0.8f, 0.5f);
                    lasers_line[i].UseRandam = new Vector4(1, 0, 0, 1);
                }
                else
                {
                    lasers_line[i].Details = new Vector4(-6.4f , 6.4f, 0.8f, 0.5f);
                    lasers_line[i].UseRandam = new Vector4(1, 1, 1, 1);
                }
                
               
                mySource.PlayOneShot(aimClip);
                lasers[i].SetActive(true);
                ActiveCount++;
               

                // Because of this wait a full burst of 12 takes about 0.24 s. The pool is scanned
                // once in index order, so a laser that goes idle behind the scan position is not
                // revisited, and with fewer idle lasers the burst simply ends early.
                yield return new WaitForSeconds(0.02f);

                // Caps the burst at 12 even when more lasers are idle.
                if (ActiveCount == 12)
                {
                    yield break;
                }
                
                
            }
        }

    }

    /// <summary>
    /// Any progress other than 0 selects state 8. Both states wait 1 s between shots. Active lasers
    /// are switched off, and Destroy is called on every slot of Cameras, which removes the drones
    /// from the most recent waves that are still referenced there.
    /// </summary>
    public void StartAimedPhase(int progress)
    {
        if (progress == 0)
        {
            AttackSpan = 1;
            Condition = 4;
        }
        else
        {
            AttackSpan = 1;
            Condition = 8;
        }

        repeatCount = 0;
        AttackDelta = 0;
        for (int i = 0; i < MaxLasers; i++)
        {
            if (lasers[i].activeSelf)
            {
                lasers[i].SetActive(false);
            }
        }
        for(int i= 0; i < Cameras.Length;i++)
        {
            Destroy(Cameras[i]);
        }
    }
    /// <summary>
    /// progress 0 enters state 3 after 0.5 s, and 1 enters state 9 after 1.5 s. Any other value
    /// keeps the current state and span but still resets the counters and clears the lasers. Drones
    /// are left in place.
    /// </summary>
    public void StartLoop(int progress)
    {
        if (progress == 0)
        {
            Condition = 3;
            AttackSpan = 0.5f;
        }
        else if(progress == 1)
        {
            Condition = 9;
            AttackSpan = 1.5f;
        }

        repeatCount = 0;
        AttackDelta = 0;
        for (int i = 0; i < MaxLasers; i++)
        {
            if (lasers[i].activeSelf)
            {
                lasers[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// which 0 fires the upper rows, then the lower rows 0.5 s later. Any other value fires them in
    /// reverse order.
    /// </summary>
    IEnumerator Twice_Horizontal(int which)
    {
        if (which == 0)
        {
            Laser2D_easy_Horizontal(0);
            yield return new WaitForSeconds(0.5f);
            Laser2D_easy_Horizontal(1);
        }
        else
        {
            Laser2D_easy_Horizontal(1);
            yield return new WaitForSeconds(0.5f);
            Laser2D_easy_Horizontal(0);
        }

    }
    /// <summary>
    /// Column version of Twice_Horizontal: which 0 starts with the negative-x columns.
    /// </summary>
    IEnumerator Twice_Vertical(int which)
    {
        if (which == 0)
        {
            Laser2D_easy_Vertical(0);
            yield return new WaitForSeconds(0.5f);
            Laser2D_easy_Vertical(1);
        }
        else
        {
            Laser2D_easy_Vertical(1);
            yield return new WaitForSeconds(0.5f);
            Laser2D_easy_Vertical(0);
        }

    }

    /// <summary>
    /// Places lasers at the player's current position using the sweep layouts. An x value with
    /// UseRandam (0,0,1,1) matches Laser2D_easy_Vertical, and a y value with (0,0,0,1) matches
    /// Laser2D_easy_Horizontal.
    /// </summary>
    void AimedLasers(int which)
    {
        int ActiveCount = 0;

        if (which == 0)
        {
            for (int i = 0; i < MaxLasers; i++)
            {
                // side is drawn on every pass, even for busy lasers. Only the draw made on the
                // pass that finds the first idle laser is used.
                int side = Random.Range(0, 2);
                if (!lasers[i].activeSelf)
                {
                    if (side == 0)
                    {
                        lasers_line[i].Details = new Vector4(playerTra.localPosition.x, 0, 1 ,0.5f);
                        lasers_line[i].UseRandam = new Vector4(0, 0, 1, 1);
                    }
                    else
                    {
                        lasers_line[i].Details = new Vector4(0, playerTra.localPosition.y, 1,0.5f);
                        lasers_line[i].UseRandam = new Vector4(0, 0, 0, 1);
                    }
                    lasers[i].SetActive(true);
                    ActiveCount++;
                    // which 0 sets up exactly one laser per call, on a random one of the two axes.
                    if (ActiveCount == 1)
                    {
                        break;
                    }


                }
            }
        }
        else
        {
            for (int i = 0; i < MaxLasers; i++)
            {
                
                if (!lasers[i].activeSelf)
                {
                    // which 1 sets up two lasers: the first idle one at the player's x and the
                    // second at the player's y, so both axes cross the player. Their third
                    // component is 0.15 instead of 1.
                    if (ActiveCount == 0)
                    {
                        lasers_line[i].Details = new Vector4(playerTra.localPosition.x, 0, 0.15f, 0.5f);
                        lasers_line[i].UseRandam = new Vector4(0, 0, 1, 1);
                    }
                    else
                    {
                        lasers_line[i].Details = new Vector4(0, playerTra.localPosition.y, 0.15f, 0.5f);
                        lasers_line[i].UseRandam = new Vector4(0, 0, 0, 1);
                    }
                    lasers[i].SetActive(true);
                    ActiveCount++;
                    if (ActiveCount == 2)
                    {
                        break;
                    }


                }
            }
        }
    }

    /// <summary>
    /// which 0 uses lane = 0..9, so the first component runs -6.8, -6.1 … -0.5. which 1 uses
    /// lane = 10..19, so it runs 0.2 … 6.5. Each call takes up to 10 lasers from the shared pool.
    /// </summary>
    void Laser2D_easy_Vertical(int which) 
    {
        int lane;
        int skippedLanes;
        if (which == 0)
        {
            lane = 0;
            skippedLanes = 10;
        }
        else
        {
            lane = 10;
            skippedLanes = 0;
        }

        // The clip plays even when no laser is idle.
        mySource.PlayOneShot(aimClip);


        for (int i = 0; i < MaxLasers; i++)
        {

            if (!lasers[i].activeSelf)
            {
                
                // Example for which 1: the third laser taken has lane 12, giving x = 12 × 0.7 -
                // 6.8 = 1.6.
                lasers_line[i].Details = new Vector4(lane * 0.7f - 6.8f, 0, 0.15f, 0.5f);
                lasers_line[i].UseRandam = new Vector4(0, 0, 1, 1);
                lasers[i].SetActive(true);
                lane++;
                // lane only advances when a laser is taken. If the pool runs dry, the remaining
                // lanes at the high-x end go unfired for this call.
                if (lane == 20 - skippedLanes )
                {
                    break;
                }


            }
        }

    }

    /// <summary>
    /// which 0 uses lane = 0..4, so the second component runs 3.7, 3.0 … 0.9. which 1 uses
    /// lane = 5..9, so it runs 0.2 … -2.6.
    /// </summary>
    void Laser2D_easy_Horizontal(int which)
    {
        int lane;
        int skippedLanes;
        if (which == 0)
        {
            lane = 0;
            skippedLanes = 5;
        }
        else
        {
            lane = 5;
            skippedLanes = 0;
        }

        mySource.PlayOneShot(aimClip);


        for (int i = 0; i < MaxLasers; i++)
        {

            if (!lasers[i].activeSelf)
            {
                // Example: lane 2 gives y = 3.7 - 2 × 0.7 = 2.3.
                lasers_line[i].Details = new Vector4(0, 3.7f - lane * 0.7f , 0.2f, 0.5f);
                lasers_line[i].UseRandam = new Vector4(0, 0, 0, 1);
                lasers[i].SetActive(true);
                lane++;
                // Stops after five lanes. With a short pool, the lanes at the end of the range are
                // the ones dropped.
                if (lane == 10 - skippedLanes)
                {
                    break;
                }

                
            }
        }

    }
}
