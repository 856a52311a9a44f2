/*
 * Repeats an aim-and-fire cycle that is drawn with a LineRenderer. State 0 faces the player with a
 * thin line to them, samples the player at 1.5 s and at 2 s picks a lead aim from the movement
 * since. State 1 turns toward that aim until 3 s. State 2 fires a wide, fading beam with a hit box
 * for 0.3 s and then resets to state 0. actionDelta is the clock for the whole cycle, and
 * first_time marks the one-time setup at the start of states 0 and 2.
 */
using UnityEngine;

public class Enm_cam : MonoBehaviour
{
    Transform myTra;
    Transform plaTra;
    Transform childTra;
    Transform hitTra;
    LineRenderer myLine;
    Vector3 savedPlayerPos;
    Vector3 playerMove;

    Quaternion aimRotation;

    BoxCollider myCollider;

    [SerializeField]
    AudioClip shotClip;

    [SerializeField]
    Material[] materials = new Material[2];

    AudioSource mainSource;

    float actionDelta = 0;
    float shotDelta = 0;

    int state = 0;

    /// <summary>
    /// State 0 clears first_time after resetting width and material, and state 2 sets it after its
    /// firing setup, so each block runs once per cycle.
    /// </summary>
    bool first_time = true;
    bool IsplayerSaved = false;
    // Start is called before the first frame update
    void Start()
    {
        BattleSystem.Enemy3DCount++;
        myTra = transform;
        hitTra = myTra.GetChild(0);
        childTra = myTra.GetChild(1);
        mainSource = Camera.main.GetComponent<AudioSource>();
        plaTra = GameObject.FindGameObjectWithTag("Player").transform;
        myLine = GetComponent<LineRenderer>();
        myCollider = hitTra.GetComponent<BoxCollider>();
        // A random offset of up to 1 s keeps several copies from firing together.
        actionDelta += Random.value;
        
    }

    void Update()
    {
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
                childTra.Rotate(0, 0, 50 * Time.deltaTime);
                // The line starts 0.5 units along the facing direction.
                myLine.SetPosition(0, myTra.localPosition + myTra.forward * 0.5f);
                myLine.SetPosition(1, plaTra.position);
                if (actionDelta >= 2f)
                {
                    playerMove = plaTra.position - savedPlayerPos;
                    // playerMove is how far the player moved between 1.5 s and 2 s, and
                    // Random.Range(0,3) returns 0, 1 or 2. Example: a move of 1 unit to the right
                    // means aiming 0, 1 or 2 units ahead of the player.
                    aimRotation = Quaternion.LookRotation(plaTra.position + playerMove * Random.Range(0, 3) - myTra.localPosition);
                    myLine.SetPosition(0, myTra.localPosition + myTra.forward * 0.5f);
                    state++;
                    myLine.startColor = Color.red;
                    myLine.endColor = Color.red;
                }
                else if(actionDelta >= 1.5f && !IsplayerSaved)
                {
                    IsplayerSaved = true;
                    savedPlayerPos = plaTra.position;
                    
                }
                break;
            case 1:
                // A Slerp by 5 × deltaTime each frame eases toward aimRotation. The line now runs
                // 30 units along the facing direction instead of to the player.
                myTra.rotation = Quaternion.Slerp(myTra.rotation, aimRotation, 5 * Time.deltaTime);
                myLine.SetPosition(0, myTra.localPosition + myTra.forward * 0.5f);
                myLine.SetPosition(1, myTra.localPosition + myTra.forward * 30);
                // actionDelta keeps counting from state 0, so this state lasts about 1 s, from 2 s
                // to 3 s.
                if (actionDelta >= 3f)
                {
                    state++;
                }
                break;
            case 2:
                
                if (!first_time)
                {
                    myCollider.enabled = true;
                    if (!BattleSystem.Is2Dor3D)
                    {
                       
                        // In 3D mode the hit box is moved under the drone's parent, so it no
                        // longer follows the drone's rotation. Since it shares that parent,
                        // OnDestroy still removes it.
                        hitTra.parent = myTra.parent;
                        RaycastHit hit;

                        // Mask 1 << 4 only hits layer 4, up to 30 units ahead. Without a hit, the
                        // box keeps its last placement.
                        if (Physics.Raycast(new Ray((myTra.localPosition), myTra.forward), out hit, 30f, 1 << 4))
                        {
                            Vector3 hitPos = new Vector3(hit.point.x, hit.point.y, 0.25f);
                            Vector3 dronePos = new Vector3(myTra.localPosition.x, myTra.localPosition.y, 0.25f);
                            // Both ends are flattened to z = 0.25. The box is centred between
                            // them, with its up axis along the beam and its y size equal to the
                            // distance. Example: drone at (0,0) and hit at (0,4) give centre (0,2)
                            // and size y 4.
                            hitTra.position = (hitPos + dronePos) * 0.5f;
                            hitTra.rotation = Quaternion.LookRotation(Vector3.forward, (hitPos - dronePos).normalized);
                            float length = Vector3.Distance(hitPos, dronePos);
                            myCollider.size = new Vector3(0.1f, length, 0.5f);
                        }

                    }
                    
                    myLine.material = materials[1];
                    myLine.startColor = Color.white;
                    myLine.endColor = Color.white;
                    myLine.startWidth = 1;
                    myLine.endWidth = 1;
                    first_time = true;
                    mainSource.PlayOneShot(shotClip, 0.5f);
                }
                shotDelta += Time.deltaTime;
                // The width falls from 1 to 0 over 0.2 s, because shotDelta × 5 reaches 1. It then
                // stays 0 until 0.3 s while the collider is still enabled.
                float width = Mathf.Lerp(1f, 0f, shotDelta * 5);
                myLine.startWidth = width;
                myLine.endWidth = width;
                if(shotDelta >= 0.3f)
                {
                    shotDelta = 0;
                    myCollider.enabled = false;
                    // IsplayerSaved is cleared so the next cycle takes a fresh sample. first_time
                    // is true again, so state 0 restores the thin width and the first material.
                    state = 0;
                    actionDelta = 0;
                    IsplayerSaved = false;
                    myLine.startColor = Color.yellow;
                    myLine.endColor = Color.yellow;
                }
               
                break;
        }

        // Added after the switch on every frame, whatever the state.
        actionDelta += Time.deltaTime;
    }

    private void OnDestroy()
    {
        // Destroys the parent object, which takes this drone and its siblings with it.
        Destroy(myTra.parent.gameObject);
    }

    
}
