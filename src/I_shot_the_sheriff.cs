/*
 * Each frame this object is moved to the mouse point, found by a raycast on layer 4 when
 * BattleSystem.Is2Dor3D is true or at depth 15 otherwise. A ray from the player toward that point
 * on layer 0 decides whether firing can happen. While the left button is held and the cooldown has
 * passed, it draws a beam, plays particles, fills the special gauge and damages an EnemyHp,
 * BossHPSystem or BossController found on the hit object or its parent. Left Shift with the gauge
 * at half or more starts special mode, which shortens the cooldown while the gauge drains.
 * SpecialBreak empties the gauge from outside.
 */
using UnityEngine;
using UnityEngine.UI;

public class I_shot_the_sheriff : MonoBehaviour
{
    [SerializeField] AudioClip shotClip;
    [SerializeField] AudioClip noDamageClip;
    [SerializeField] Image specialGauge;

    Camera mainCam;
    Animator plaAnim;

    Transform myTra, plaTra, particleTra;

    LineRenderer myLine;
    ParticleSystem MyparticleSystem;

    AudioSource mySource;

    float ShotSpan = 0.2f;
    float ShotDelta;
    float SpecialDagrass;
    float shotwalk_animDelta;

    bool IsShot, IsSpecial, IsCursorVisible;

	private void Start()
	{
        // This is a global setting: it sets the frame rate target for the whole application, not
        // just for this object.
        Application.targetFrameRate = 70;

        myTra = transform;
        myLine = GetComponent<LineRenderer>();
        mySource = GetComponent<AudioSource>();
        particleTra = myTra.GetChild(0);
        MyparticleSystem = particleTra.GetComponent<ParticleSystem>();

        plaTra = GameObject.FindGameObjectWithTag("Player").transform;
        plaAnim = plaTra.GetComponent<Animator>();

        mainCam = Camera.main;

        Cursor.visible = false;
	}

	// Update is called once per frame
	void Update()
    {
        Vector3 plaPos = plaTra.position;

        // The beam is switched off every frame and switched on again only on a frame that fires,
        // so it flashes for one frame per shot.
        myLine.enabled = false;

        Vector3 mousePos = Input.mousePosition;
        Vector3 justMouse = Vector3.zero;
        
        Ray ray = mainCam.ScreenPointToRay(mousePos);
        Vector3 viewportPos = mainCam.ScreenToViewportPoint(mousePos);

        if (BattleSystem.Is2Dor3D)
        {
            // The mask 1 << 4 tests only layer 4; if nothing is hit, justMouse stays at the world
            // origin.
            if (Physics.Raycast(ray, out RaycastHit executionpoint, Mathf.Infinity, 1 << 4))
            {
                justMouse = executionpoint.point;
            }
        }
        else
        {

            // ScreenToWorldPoint needs a distance from the camera in z; 15 puts the point 15 units
            // in front of it.
            mousePos.z = 15.0f;
            mousePos = mainCam.ScreenToWorldPoint(mousePos);

            justMouse = mousePos;
        }

        // Viewport coordinates from 0 to 1 on both axes mean the pointer is inside the view. Only
        // then does the marker follow it and the system cursor stay hidden. IsCursorVisible is
        // true while inside, and Cursor.visible changes only when that flag flips.
        if ((viewportPos.x <= 1) && (viewportPos.x >= 0))
        {
            if ((viewportPos.y >= 0) && (viewportPos.y <= 1))
            {
                myTra.position = justMouse;

                if (!IsCursorVisible)
                {
                    IsCursorVisible = true;
                    Cursor.visible = false;
                }
            }
            else
            {
                if (IsCursorVisible)
                {
                    IsCursorVisible = false;
                    Cursor.visible = true;
                }
            }
        }
        else
        {
            if (IsCursorVisible)
            {
                IsCursorVisible = false;
                Cursor.visible = true;
            }
        }

        // The shot always starts at the player's position and points at the marker, not from the
        // camera.
        Ray shotRay = new Ray(plaPos, (justMouse - plaPos).normalized);

        ShotDelta += Time.deltaTime;

        // Shots need a hit on layer 0 within 100 units; when this ray misses, nothing fires and
        // the shooting animation winds down in the else branch.
        if (Physics.Raycast(shotRay, out RaycastHit hit, 100f, 1 << 0))
        {
            if (Input.GetMouseButton(0))
            {
                // ShotDelta keeps growing while not firing, so the first click after a pause fires
                // at once. At a span of 0.2 and 70 frames per second, about 14 frames pass between
                // shots.
                if (ShotDelta >= ShotSpan)
                {
                    shotwalk_animDelta = 0f;
                                        
                    particleTra.position = hit.point;

                    MyparticleSystem.Play();

                    myLine.SetPosition(0, plaPos);
                    myLine.SetPosition(1, hit.point);

                    // Each shot outside special mode adds 1% to the gauge, capped at 1; 50 shots
                    // reach the 0.5 needed to start special mode.
                    if (!IsSpecial)
                    {
                        SpecialDagrass += 0.01f;
                    }

                    // This clamp keeps the fill amount within 0 to 1.
                    if (SpecialDagrass >= 1f)
                    {
                        SpecialDagrass = 1f;
                    }

                    specialGauge.fillAmount = SpecialDagrass;
                    if (!IsSpecial)
                    {
                        // The bright color signals that the gauge holds the 0.5 needed to start
                        // special mode.
                        if (SpecialDagrass >= 0.5f)
                        {
                            specialGauge.color = new Color(0, 1, 0.53f);
                        }
                        else
                        {
                            specialGauge.color = new Color(0.3f, 0.5f, 0.4f);
                        }
                    }
                    

                    Transform AimTra = hit.collider.transform;

                    // Targets are tried in order: an EnemyHp on the hit collider itself takes 2
                    // damage, then a BossHPSystem or a BossController on its parent. Anything else
                    // plays the no-damage sound.
                    if (AimTra.GetComponent<EnemyHp>() != null)
                    {
                        mySource.PlayOneShot(shotClip, 0.5f);
                        AimTra.GetComponent<EnemyHp>().HpDecreased(2);
                    }
                    else if (AimTra.parent != null)
                    {
                        if (AimTra.parent.GetComponent<BossHPSystem>() != null)
                        {
                            mySource.PlayOneShot(shotClip, 0.5f);
                            AimTra.parent.GetComponent<BossHPSystem>().Damage();
                        }
                        else if (AimTra.parent.GetComponent<BossController>() != null)
                        {
                            mySource.PlayOneShot(shotClip, 0.5f);
                            AimTra.parent.GetComponent<BossController>().BossHpDecreased();
                        }
                        else
                        {
                            mySource.PlayOneShot(noDamageClip, 0.5f);
                        }
                    }
                    else
                    {
                        mySource.PlayOneShot(noDamageClip, 0.5f);
                    }

                    myLine.enabled = true;

                    ShotDelta = 0f;
                }

                // The animator bool is set once when firing starts and is cleared only in the else
                // branch below.
                if (!IsShot)
                {
                    plaAnim.SetBool("IsShot", true);
                    IsShot = true;
                }
            }
        }
        else
        {
            // shotwalk_animDelta is reset on each shot and grows only while the ray misses, so the
            // shooting pose lasts one second after aiming leaves any target.
            if(IsShot)
            {
                if(shotwalk_animDelta >= 1f)
                {
                    plaAnim.SetBool("IsShot", false);
                    IsShot = false;
                    shotwalk_animDelta = 0f;
                }
                else
                {
                    shotwalk_animDelta += Time.deltaTime;
                }
            }

            myTra.rotation = Quaternion.identity;
        }


        if (IsSpecial)
        {
            // Draining at 0.25 per second, a full gauge lasts 4 seconds and a half gauge 2
            // seconds; during this time shots add nothing.
            SpecialDagrass -= 0.25f * Time.deltaTime;
            specialGauge.fillAmount = SpecialDagrass;

            if(SpecialDagrass <= 0f)
            {
                SpecialDagrass = 0f;
                IsSpecial = false;

                ShotSpan = 0.2f;
            }
        }
        else if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            if (SpecialDagrass >= 0.5f)
            {
                IsSpecial = true;
                // With a span of 0.02 and a reset to 0 after each shot, two frames at 70 frames
                // per second (about 0.0286 s) are needed, so a shot fires roughly every other
                // frame.
                ShotSpan = 0.02f;
            }
        }
    }
    
    /// <summary>
    /// Zeroes the gauge. If special mode is on, the next Update drains it below zero, which ends
    /// the mode and restores the 0.2 span.
    /// </summary>
    public void SpecialBreak()
    {
        SpecialDagrass = 0;
        specialGauge.fillAmount = 0;
    }
}
