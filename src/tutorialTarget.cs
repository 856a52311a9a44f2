/*
 * Moves an aiming cursor with the mouse and fires from the player toward it when a ray hits
 * something, with a fire-rate timer, a hit particle and a one-frame line per shot. Normal shots
 * fill a special gauge drawn as a resized sprite. With at least half a gauge, Shift starts special
 * mode, which shortens the shot interval tenfold while the gauge drains. The player's Animator
 * IsShot flag tracks firing.
 */
using UnityEngine;

public class tutorialTarget : MonoBehaviour
{
    [SerializeField] SpriteRenderer special;

    Camera mainCam;
    Transform myTra;
    Transform playerTra;
    Transform particleTra;
    Transform speTra;

    bool IsCursorVisible;

    bool IsShot;
    bool IsSpecial;
    AudioSource mySource;
    [SerializeField] AudioClip shotClip;

    Animator plaAnim;
    ParticleSystem MyparticleSystem;
    LineRenderer myLine;

    float ShotSpan = 0.2f;
    float ShotDelta;
    float shotwalk_animDelta;
    /// <summary>
    /// Gauge fill in the range 0 to 1; each shot outside special mode adds 0.02, so 50 shots take it
    /// from empty to full.
    /// </summary>
    float specialDagrass;

    // Start is called before the first frame update
    void Start()
    {
        Application.targetFrameRate = 70;
        speTra = special.transform;
        myTra = transform;
        mainCam = Camera.main;
        playerTra = GameObject.FindGameObjectWithTag("Player").transform;
        particleTra = myTra.GetChild(0);
        mySource = GetComponent<AudioSource>();
        myLine = myTra.GetComponent<LineRenderer>();
        plaAnim = playerTra.GetComponent<Animator>();
        MyparticleSystem = particleTra.GetComponent<ParticleSystem>();
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        myLine.enabled = false;

        Vector3 mouse = Input.mousePosition; //スクリーン上のマウス座標
        Vector3 targetPos = Vector3.zero;

        Vector3 viewportPos = mainCam.ScreenToViewportPoint(mouse); //ビューポート上のマウス座標

        // ScreenToWorldPoint treats z as the distance from the camera, so the cursor sits 8 units
        // in front of it.
        mouse.z = 8.0f;
        mouse = mainCam.ScreenToWorldPoint(mouse);

        targetPos = mouse;

        // The cursor follows the mouse only inside the viewport; outside it stays put and the
        // system cursor is shown, with IsCursorVisible making Cursor.visible change only on a
        // transition.
        if (viewportPos.x <= 1.0f && viewportPos.x >= 0.0f)
        {
            if (viewportPos.y >= 0.0f && viewportPos.y <= 1.0f)
            {
                myTra.position = targetPos;
                if (IsCursorVisible == false)
                {
                    IsCursorVisible = true;
                    Cursor.visible = false;
                }
            }
            else
            {
                if (IsCursorVisible == true)
                {
                    IsCursorVisible = false;
                    Cursor.visible = true;
                }
            }
        }
        else
        {
            if (IsCursorVisible == true)
            {
                IsCursorVisible = false;
                Cursor.visible = true;
            }
        }


        Vector3 PlayerPos = playerTra.localPosition;

        var vec = targetPos - PlayerPos;

        Ray shotRay = new Ray(PlayerPos, vec.normalized);

        ShotDelta += Time.deltaTime;

        RaycastHit hit;
        // Layer mask 1 limits the 10-unit ray to layer 0; on a miss nothing fires but the timer
        // keeps running, so the first shot on a later hit fires at once.
        if (Physics.Raycast(shotRay, out hit, 10.0f, 1) == true)
        {

            if (Input.GetMouseButton(0))
            {

                // The interval is 0.2 seconds normally and 0.02 in special mode, and at most one
                // shot fires per frame.
                if (ShotDelta >= ShotSpan)
                {
                    shotwalk_animDelta = 0;
                    mySource.PlayOneShot(shotClip, 0.5f);

                    // A full gauge is 10 units wide and sits at x = 12; at half fill it is 5 units
                    // wide and at x = 9.5. Shots in special mode add nothing, so the drain empties
                    // the gauge.
                    if (IsSpecial == false)
                    {
                        specialDagrass += 0.02f;
                    }
                    specialDagrass = Mathf.Clamp(specialDagrass, 0, 1);
                    special.size = new Vector2(Mathf.Lerp(0f, 10f, specialDagrass), 1);
                    speTra.localPosition = Vector3.Lerp(
                        new Vector3(7, 6, -2),
                        new Vector3(12, 6, -2),
                        specialDagrass);

                    if (specialDagrass >= 1f)
                    {
                        specialDagrass = 1f;
                    }

                    // Color updates only outside special mode: bright once the gauge reaches 0.5
                    // and Shift can start special, dim below; around the 25th normal shot it turns
                    // bright.
                    if (IsSpecial == false)
                    {
                        if (specialDagrass >= 0.5f)
                        {
                            special.color = new Color(0f, 1f, 0.53f);
                        }
                        else
                        {
                            special.color = new Color(0.3f, 0.5f, 0.4f);
                        }
                    }


                    particleTra.position = hit.point;
                    MyparticleSystem.Play();
                    // The line is disabled at the top of every Update, so it shows only on the
                    // frame a shot fires.
                    myLine.SetPosition(0, PlayerPos);
                    myLine.SetPosition(1, hit.point);
                    myLine.enabled = true;

                    ShotDelta = 0;
                }

                if (IsShot == false)
                {
                    plaAnim.SetBool("IsShot", true);
                    IsShot = true;
                }


            }
        }
        else
        {

            // IsShot is cleared only on frames where the ray misses, once a full second of such
            // frames has built up since the last shot.
            if (IsShot == true)
            {
                if (shotwalk_animDelta >= 1)
                {
                    plaAnim.SetBool("IsShot", false);
                    IsShot = false;
                    shotwalk_animDelta = 0;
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
            // Drains 0.5 per second, so a full gauge gives 2 seconds of special fire and a half
            // gauge 1 second.
            specialDagrass -= 0.5f * Time.deltaTime;
            special.size = new Vector2(Mathf.Lerp(0f, 10f, specialDagrass), 1);
            speTra.localPosition = Vector3.Lerp(
                new Vector3(7, 6, -2),
                new Vector3(12, 6, -2),
                specialDagrass);
            // Ending special restores the 0.2 second interval and clamps the overshoot below zero.
            if (specialDagrass <= 0f)
            {
                specialDagrass = 0f;
                IsSpecial = false;
                ShotSpan = 0.2f;

            }

        }
        else
        {
            if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift))
            {
                // Below half a gauge, Shift does nothing.
                if (specialDagrass >= 0.5f)
                {
                    IsSpecial = true;
                    ShotSpan = 0.02f;
                }
            }
        }
    }


}
