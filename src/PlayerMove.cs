/*
 * Handles the player's horizontal movement, jump, dash, facing, ground detection and contact
 * damage, all gated by the static player_CanMove. When IsScrath is set, Start freezes the
 * animation and input; then Metamolfoze and MoveOK, each invoked after one second, release them. A
 * dash either teleports along a raycast or applies an impulse, depending on DashMode. For 0.18 s
 * after a dash, contact damage is ignored. Damage lowers SomebodyToLove.playerHitPoint, with a
 * one-second cooldown between hits.
 */
using UnityEngine;

public class PlayerMove : MonoBehaviour
{
    [SerializeField] AudioClip dashSE, hitGroundSE;
    [SerializeField] bool DashMode = true;
    [SerializeField] bool IsScrath;

    public bool CanDash = true;

    AudioSource mySource;
    Animator myAnim;
    Material myMat;

    Transform myTra, childTra;
    Rigidbody myRig;

    float h, v;
    float RotateDelta;
    float damageSpan_delta;
    float viewtifulTime;

    bool myDirection = true;
    bool IsGround = true;
    bool IsWalk;
    bool IsViewtiful;

    /// <summary>
    /// Being static, this flag is shared by all instances. Start resets it to true unless the entry
    /// sequence is running.
    /// </summary>
    public static bool player_CanMove = true;

    // Start is called before the first frame update
    void Start()
    {
        myAnim = GetComponent<Animator>();
        mySource = GetComponent<AudioSource>();
        myRig = GetComponent<Rigidbody>();
        myMat = GetComponent<SpriteRenderer>().material;

        myTra = transform;

        if (!IsScrath)
        {
            player_CanMove = true;
        }
        else
        {
            // Invoke finds the method by its name string, so renaming Metamolfoze or MoveOK breaks
            // this chain.
            Invoke("Metamolfoze", 1f);

            // An animator speed of zero holds pla_start on its first frame until Metamolfoze sets
            // it back to 1.
            myAnim.speed = 0f;
            myAnim.Play("pla_start");

            player_CanMove = false;
        }

        childTra = myTra.GetChild(0);
    }

    // Update is called once per frame
    void Update()
    {
        // While IsScrath is set, the whole Update, including the ground check, is skipped; MoveOK
        // clears it.
        if (!IsScrath)
        {
            if (player_CanMove)
            {
                h = Input.GetAxis("Horizontal");
                // The smoothed horizontal axis can stay non-zero briefly after a key is released,
                // while the raw vertical axis is exactly -1, 0 or 1.
                v = Input.GetAxisRaw("Vertical");

                if (h == 0f)
                {
                    if (IsWalk)
                    {
                        myAnim.SetBool("IsWalk", false);
                        childTra.localPosition = new Vector3(0.12f, 0.25f, 0f);
                        IsWalk = false;
                    }
                }
                else
                {
                    // Walking starts only on the ground; a player landing with input held has the
                    // walk picked up by the landing code further down.
                    if (IsGround && !IsWalk)
                    {
                        myAnim.SetBool("IsWalk", true);
                        childTra.localPosition = new Vector3(0.17f, 0.25f, 0f);
                        IsWalk = true;
                    }
                }
                // The Vector2 converts to a Vector3 with z set to 0, so any depth velocity is
                // cleared every frame.
                myRig.velocity = new Vector2(h * 4f, myRig.velocity.y);

                if (Input.GetKeyDown(KeyCode.W))
                {
                    // Impulse mode adds 10 units of upward momentum at once and restarts pla_jump
                    // from its first frame.
                    myRig.AddForce(new Vector2(0, 10f), ForceMode.Impulse);
                    myAnim.Play("pla_jump", 0, 0);
                    myAnim.SetBool("IsJump", true);
                }

                if (Input.GetMouseButtonDown(1))
                {
                    if (CanDash)
                    {
                        // viewtifulTime counts seconds since the last dash: a new dash needs 0.2
                        // s, and the grey mask and damage immunity end at 0.18 s.
                        if (viewtifulTime >= 0.2f)
                        {
                            viewtifulTime = 0f;
                            IsViewtiful = true;

                            mySource.PlayOneShot(dashSE, 0.65f);

                            // The direction is only the sign of h, so with no horizontal input it
                            // is 0 and the impulse dash has no sideways push.
                            float dashDirection = 0;

                            if (h > 0)
                            {
                                dashDirection = 1;
                            }
                            else if (h < 0)
                            {
                                dashDirection = -1;
                            }


                            if (!DashMode)
                            {
                                Vector3 direction = new Vector2(dashDirection, v);
                                // The teleport dash probes 5 units on layer 2. On a hit it lands
                                // 0.45 above the point, or 0.45 below if the collider is tagged
                                // Top. On a miss it moves 3 units per axis, for example +3 in x
                                // for dashDirection 1 and v 0.
                                if (Physics.Raycast(new Ray(myTra.localPosition, direction), out RaycastHit dash, 5f, 1 << 2))
                                {
                                    if(dash.collider.tag != "Top")
                                    {
                                        dash.point += new Vector3(0f, 0.45f, 0f);
                                        myTra.localPosition = dash.point;
                                    }
                                    else
                                    {
                                        dash.point += new Vector3(0f, -0.45f, 0f);
                                        myTra.localPosition = dash.point;
                                    }
                                    
                                }
                                else
                                {
                                    myTra.localPosition += new Vector3(dashDirection * 3f, v * 3f);
                                }
                            }
                            else
                            {
                                // The impulse is horizontal only: it lands at the next physics step,
                                // after the vertical speed below is cleared, so a dash does not
                                // carry upward.
                                myRig.AddForce(new Vector3(dashDirection, 0f) * 240f, ForceMode.Impulse);
                                myRig.velocity = new Vector2(myRig.velocity.x, 0f);
                            }
                            // _MaskColor is a property of the sprite's material shader; grey marks
                            // the dash window and white restores the normal look.
                            myMat.SetColor("_MaskColor", Color.gray);
                        }
                    }
                }
                if ((viewtifulTime >= 0.18f) && IsViewtiful)
                {
                    myMat.SetColor("_MaskColor", Color.white);
                    IsViewtiful = false;
                }


                viewtifulTime += Time.deltaTime;

                // Facing right is the identity rotation and facing left is a 180 degree turn about
                // Y. RotateDelta raises the Slerp factor until the rotation matches exactly, then
                // resets.
                if (myDirection)
                {
                    if (myTra.rotation != Quaternion.identity)
                    {
                        RotateDelta += Time.deltaTime;
                        myTra.rotation = Quaternion.Slerp(myTra.rotation, Quaternion.identity, RotateDelta);
                    }
                    else
                    {
                        RotateDelta = 0;
                    }
                }
                else
                {
                    if (myTra.rotation != new Quaternion(0, 1f, 0, 0))
                    {
                        RotateDelta += Time.deltaTime;
                        myTra.rotation = Quaternion.Slerp(myTra.rotation, new Quaternion(0, 1f, 0, 0), RotateDelta);
                    }
                    else
                    {
                        RotateDelta = 0f;
                    }
                }
                

                // A change of input sign snaps the rotation outright, so the Slerp above only
                // pulls back rotation that came from elsewhere.
                if (h > 0f)
                {
                    if (!myDirection)
                    {
                        myTra.rotation = Quaternion.identity;
                        myDirection = true;
                    }
                }
                else if (h < 0f)
                {
                    if (myDirection)
                    {
                        myTra.rotation = new Quaternion(0, 1f, 0, 0);
                        myDirection = false;
                    }
                }

                // Growth stops once the cooldown is just over 1, so the timer cannot grow without
                // bound.
                if(damageSpan_delta <= 1f)
                {
                    damageSpan_delta += Time.deltaTime;
                }
            }

            // A 0.5 unit ray down on layer 2 detects the ground. It runs even when player_CanMove
            // is false. Leaving the ground plays pla_jump at its end, not its start.
            if (Physics.Raycast(new Ray(myTra.position, Vector3.down), 0.5f, 1 << 2))
            {
                if (!IsGround)
                {
                    IsGround = true;

                    mySource.PlayOneShot(hitGroundSE, 0.5f);
                    myAnim.SetBool("IsJump", false);

                    if (h != 0f)
                    {
                        myAnim.SetBool("IsWalk", true);
                        childTra.localPosition = new Vector3(0.17f, 0.25f, 0f);
                        IsWalk = true;
                    }
                }
            }
            else
            {
                if (IsGround)
                {
                    myAnim.Play("pla_jump", 0, 1f);
                    myAnim.SetBool("IsJump", true);
                    IsGround = false;
                }
            }
        }
    }

    /// <summary>
    /// Holding S pushes down with a force of 7 each physics step and zeroes sideways and depth
    /// velocity. This runs during the entry sequence too, as long as player_CanMove is true.
    /// </summary>
    private void FixedUpdate()
    {
        if (Input.GetKey(KeyCode.S))
        {
            if (player_CanMove)
            {
                myRig.AddForce(Vector2.down * 7f);
                myRig.velocity = new Vector2(0, myRig.velocity.y);
            }
        }
    }

    void Metamolfoze()
    {
        // The freeze from Start is released here, and MoveOK gives back control one second later.
        myAnim.speed = 1f;
        Invoke("MoveOK", 1f);
    }

    void MoveOK()
    {
        IsScrath = false;
        player_CanMove = true;
        myAnim.Play("pla_stay");
    }

	private void OnTriggerEnter(Collider other)
	{
        // EndBox moves the rigidbody to a fixed spot whether or not the player is dashing.
        if(other.gameObject.tag == "EndBox")
        {
            myRig.position = new Vector3(0f, 2.75f, 0.25f);
        }

        // Enemy contact costs one hit point only outside the dash window and when at least one
        // second has passed since the last hit.
        if (!IsViewtiful)
        {
            if (other.gameObject.tag == "Enemy")
            {
                if (damageSpan_delta >= 1f)
                {
                    SomebodyToLove.playerHitPoint--;

                    damageSpan_delta = 0f;
                }
            }
        }
	}

    /// <summary>
    /// Any particle collision counts as a hit under the same dash and cooldown rules as enemy
    /// contact.
    /// </summary>
    private void OnParticleCollision(GameObject other)
    {
        if (!IsViewtiful)
        {
            if (damageSpan_delta >= 1f)
            {
                SomebodyToLove.playerHitPoint--;

                damageSpan_delta = 0f;
            }
        }
    }
}
