/*
 * Runs a turret that glides to its slot, tracks the player with a thin guide line, locks a leading
 * aim, fires a wide beam, and repeats until its shot count runs out. InfoAboutMine packs its data:
 * the slot's x and y (z fixed at 10), a start delay, and the shots remaining. Update steps through
 * a three-state machine timed by actionDelta and finally destroys the object, and OnDestroy then
 * destroys the parent too.
 */
using UnityEngine;

public class Both_Cam : MonoBehaviour
{
    private Transform myTra;
    private Transform plaTra;
    private Transform childTra;
    private Transform hitTra;
    private LineRenderer myLine;
    
    private Vector3 savedPlayerPos;
    private Vector3 playerMove;
    [SerializeField]
    private AudioClip shotClip;
    [SerializeField]
    private AudioClip aimClip;
    [SerializeField]
    private Material[] materials = new Material[2];
    public Vector4 InfoAboutMine;

    private Quaternion aimRotation;
    /// <summary>
    /// Shared one-shot flag: state 0 clears it after setting up the thin guide line, and state 2
    /// sets it after setting up the beam, so each state's setup runs once per cycle.
    /// </summary>
    private bool first_time = true;
    private BoxCollider myCollider;
    private float actionDelta = 0f;
    private float shotDelta = 0f;
    private bool IsplayerSaved = false;
    private float firstMove = 0;
    private AudioSource mainSource;
    private int state = 0;
    // Start is called before the first frame update
    void Start()
    {
        myTra = transform;
        hitTra = myTra.GetChild(0);
        childTra = myTra.GetChild(1);

        mainSource = Camera.main.GetComponent<AudioSource>();

        plaTra = GameObject.FindGameObjectWithTag("Player").transform;
        myLine = GetComponent<LineRenderer>();
        myCollider = hitTra.GetComponent<BoxCollider>();
        // Pushing actionDelta below zero delays the first cycle: with a delay of 1, the aim locks
        // 3 s after Start instead of 2.
        actionDelta -= InfoAboutMine[2];
    }

    // Update is called once per frame
    void Update()
    {
        if (firstMove <= 1f)
        {
            firstMove += Time.deltaTime;
            // Covers 5*deltaTime of the remaining gap each frame; the snap after one second
            // removes whatever gap is left.
            myTra.localPosition = Vector3.Lerp(myTra.localPosition,new Vector3(InfoAboutMine[0], InfoAboutMine[1], 10f),5*Time.deltaTime);
            if(firstMove >= 1f)
            {
                myTra.localPosition = new Vector3(InfoAboutMine[0], InfoAboutMine[1], 10f);
            }
        }
        switch (state)
        {
            case 0:
                if (first_time)
                {
                    myLine.startWidth = 0.05f;
                    myLine.endWidth = 0.05f;
                    myLine.material = materials[0];
                    first_time = false;
                }

                myTra.LookAt(plaTra);
                childTra.Rotate(0f, 0f, 50 * Time.deltaTime);
                myLine.SetPosition(0, myTra.localPosition + myTra.forward * 0.5f);
                myLine.SetPosition(1, plaTra.position);

                // Timeline of each cycle: the player is sampled at 1.5 s, the aim locks at 2 s,
                // the beam fires at 3 s and ends 0.3 s later.
                if (actionDelta >= 2f)
                {
                    // playerMove is the player's motion since the 1.5 second sample. Adding it 0, 1
                    // or 2 times (the int range excludes 3) leads the shot by that many steps.
                    playerMove = (plaTra.position - savedPlayerPos);
                    aimRotation = Quaternion.LookRotation(plaTra.position + playerMove * Random.Range(0,3) - myTra.localPosition);
                    myLine.SetPosition(0, myTra.localPosition + myTra.forward * 0.5f);
                    state++;

                    mainSource.PlayOneShot(aimClip);
                    myLine.startColor = Color.red;
                    myLine.endColor = Color.red;
                }
                else if (actionDelta >= 1.5f && !IsplayerSaved)
                {
                    IsplayerSaved = true;
                    savedPlayerPos = plaTra.position;
                }
                break;

            case 1:
                // Turns toward the locked aim rather than the live player, so moving after the
                // lock can avoid the beam.
                myTra.rotation = Quaternion.Slerp(myTra.rotation, aimRotation, 5 * Time.deltaTime);
                myLine.SetPosition(0, myTra.localPosition + myTra.forward * 0.5f);
                // The line now shows the aim direction out to 30 units instead of ending at the
                // player.
                myLine.SetPosition(1, myTra.localPosition + myTra.forward * 30);

                if (actionDelta >= 3f)
                {
                    state++;
                }
                break;

            case 2:
                if (!first_time)
                {
                    myCollider.enabled = true;
                    myLine.material = materials[1];
                    myLine.startColor = Color.white;
                    myLine.endColor = Color.white;
                    myLine.startWidth = 1f;
                    myLine.endWidth = 1f;
                    first_time = true;
                    mainSource.PlayOneShot(shotClip,0.5f);
                }
                shotDelta += Time.deltaTime;

                // The width falls from 1 to 0 over the first 0.2 s of the beam and stays at 0
                // until 0.3 s.
                var width = Mathf.Lerp(1f, 0f, shotDelta * 5f);
                myLine.startWidth = width;
                myLine.endWidth = width;

                if (shotDelta >= 0.3f)
                {
                    InfoAboutMine[3]--;
                    // With shots left, the timers and sample flag are reset, so the next cycle
                    // starts aiming at once with no start delay; after the last shot the turret is
                    // destroyed.
                    if (InfoAboutMine[3] != 0f)
                    {
                        shotDelta = 0f;
                        myCollider.enabled = false;
                        state = 0;
                        actionDelta = 0;
                        IsplayerSaved = false;
                        myLine.startColor = Color.yellow;
                        myLine.endColor = Color.yellow;
                    }
                    else
                    {
                        Destroy(gameObject);
                    }
                }
                break;

        }
        actionDelta += Time.deltaTime;
    }

    private void OnDestroy()
    {
        Destroy(myTra.parent.gameObject);
    }
}
