/*
 * Drives the aiming cursor and the player's shooting. Each frame a ray from the player toward the
 * mouse picks a target, and while the left button is held a shot fires every ShotSpan seconds. A
 * shot brings a sound, a particle burst, a one-frame laser line and damage to EnemyHp or to a
 * parent BossController. Shots fill a special gauge that, once half full, Left Shift spends for a
 * tenfold fire rate. ChangeOrthographic starts a field-of-view blend of the main camera, which
 * Update then advances.
 */
using UnityEngine;
using UnityEngine.UI;


public class TargetMove : MonoBehaviour
{
    public static bool Is2Dor3D = true;
    Camera mainCam;
    Animator plaAnim;
    float ShotSpan = 0.2f;
    Transform myTra,plaTra,mainCamTrans,particleTra;
    LineRenderer myLine;
    SpriteRenderer myRendrer,chiledRenderer;
    Sprite target;
    ParticleSystem MyparticleSystem;
    AudioSource mySource;
    AudioLowPassFilter passFilter;
    [SerializeField]
    private AudioClip shotClip;
    private volumeController VolumeController;
    private Image specialGauge;
    float ShotDelta;
    float ChangeDelta;
    float SpecialDagrass;
    float shotwalk_animDelta;
    bool IsDuringChange;
    bool IsSpecial;
    bool IsShot;


    // Start is called before the first frame update
    void Start()
    {
        Application.targetFrameRate = 70;

        myTra = transform;
        myLine = GetComponent<LineRenderer>();
        mySource = GetComponent<AudioSource>();
        myRendrer = GetComponent<SpriteRenderer>();
        target = myRendrer.sprite;

        particleTra=myTra.GetChild(0);
        chiledRenderer = myTra.GetChild(1).GetComponent<SpriteRenderer>();
        MyparticleSystem = particleTra.GetComponent<ParticleSystem>();
        plaTra = GameObject.FindGameObjectWithTag("Player").transform;
        plaAnim = plaTra.GetComponent<Animator>();
        VolumeController = GameObject.FindGameObjectWithTag("GameController").GetComponent<volumeController>();
        specialGauge=GameObject.Find("specialGauge").GetComponent<Image>();

        mainCam = Camera.main;
        mainCamTrans = mainCam.transform;
        passFilter = mainCam.GetComponent<AudioLowPassFilter>();

        Cursor.visible = false;
        // The view flag is static and outlives the scene, so it is reset here.
        Is2Dor3D = true;

    }

    // Update is called once per frame
    void Update()
    {

        Vector3 plaPos = plaTra.position;
        // Turned off every frame and on again only on a firing frame, so the laser shows for one
        // frame per shot.
        myLine.enabled = false;




        Vector3 mousePos = Input.mousePosition;
        // Taken at the camera's distance to the z = 0 plane, so it holds in both projections.
        mousePos.z = -mainCamTrans.position.z;
        mousePos = mainCam.ScreenToWorldPoint(mousePos);

        var ray = new Ray(plaPos, (mousePos - plaPos).normalized);



        ShotDelta += Time.deltaTime;

        // Layer mask 1 hits only layer 0, within 100 units; a miss takes the else branch below.
        if (Physics.Raycast(ray, out RaycastHit hitColl, 100, 1))
        {
            if (Input.GetMouseButton(0))
            {
                if (ShotDelta >= ShotSpan)
                {
                    // Firing restarts the one-second wait that ends the shooting animation.
                    shotwalk_animDelta = 0;

                    
                    mySource.PlayOneShot(shotClip,0.5f);
                    // Each shot outside special mode adds 0.01, up to a full gauge of 1, so 50
                    // shots fill half the gauge and make special available.
                    if (!IsSpecial)
                    {
                        SpecialDagrass = Mathf.Clamp(SpecialDagrass + 0.01f, 0f, 1f);
                    }
                    specialGauge.fillAmount = SpecialDagrass;

                    if (!IsSpecial)
                    {
                        if (SpecialDagrass >= 0.5f)
                        {
                            specialGauge.color = new Color(0, 1f, 0.53f);
                        }
                        else
                        {
                            specialGauge.color = new Color(0.3f, 0.5f, 0.4f);
                        }
                    }

                    particleTra.position=hitColl.point;
                    MyparticleSystem.Play();

                    myLine.SetPosition(0, plaPos);
                    myLine.SetPosition(1, hitColl.point);


                    
                    Transform hit = hitColl.collider.transform;

                    // A collider with EnemyHp loses 2. Failing that, a collider whose parent has
                    // BossController reports a boss hit; anything else takes no damage.
                    if (hit.GetComponent<EnemyHp>()!=null)
                    {
                        hit.GetComponent<EnemyHp>().HpDecreased(2);
                    }else if(hit.parent!=null && hit.parent.GetComponent<BossController>() != null)
                    {
                        hit.parent.GetComponent<BossController>().BossHpDecreased();
                    }

                    myLine.enabled = true;
                    ShotDelta = 0;
                }

                if(!IsShot)
                {
                    plaAnim.SetBool("IsShot", true);
                    IsShot = true;
                }
            }
            myTra.position = mousePos;
        }
        else
        {
            if(IsShot)
            {
                // The shooting animation ends only after a full second of frames with no ray hit,
                // counted here.
                if (shotwalk_animDelta >= 1f)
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

            myTra.position = mousePos;
            myTra.rotation = Quaternion.identity;
        }

        if(IsSpecial)
        {
            // Special drains 0.25 per second, so a half gauge lasts 2 s and a full one 4 s, at
            // ShotSpan 0.02 instead of 0.2. The gauge color is left as it was while special runs.
            SpecialDagrass -= 0.25f*Time.deltaTime;
            specialGauge.fillAmount = SpecialDagrass;

            if (SpecialDagrass<=0)
            {
                SpecialDagrass = 0;
                IsSpecial = false;
                ShotSpan = 0.2f;
            }
        }else if (Input.GetKeyDown(KeyCode.LeftShift)&&SpecialDagrass>=0.5f)
        {
            IsSpecial = true;
            ShotSpan = 0.02f;
        }


        // ChangeDelta runs 1 to 0 while Is2Dor3D is set and 0 to 1 otherwise, at three units per
        // second, as in BattleSystem.
        if (IsDuringChange)
        {
            ChangeDelta += (Is2Dor3D ? -3f : 3f) * Time.deltaTime;
            mainCam.fieldOfView = Mathf.Lerp(60, 1, ChangeDelta);
            // Distance scales with 1 / field of view, so the z = 0 plane keeps about the same
            // framing: z is -7.5 at 60 degrees and -450 at 1 degree.
            mainCamTrans.position = new Vector3(0,0, -450 / mainCam.fieldOfView);

            if (ChangeDelta > 1 || ChangeDelta < 0)
            {
                mainCam.fieldOfView = Mathf.Lerp(60, 1, ChangeDelta);
                mainCamTrans.position = new Vector3(0, 0, -450 / mainCam.fieldOfView);

                // Clamped after the last pose so the next blend starts from exactly 0 or 1.
                ChangeDelta = Mathf.Clamp01(ChangeDelta);
                myRendrer.enabled = true;
                IsDuringChange = false;
            }
        }




    }

    /// <summary>
    /// Called by EnmRushController when its stage reaches 7, 17 or 29. Flipping Is2Dor3D picks the
    /// blend direction read in Update, and the cursor sprite stays hidden until that blend ends.
    /// </summary>
    public void ChangeOrthographic()
    {
        VolumeController.ChangeBloom();
        VolumeController.Distortion();

        myRendrer.enabled = false;
        mainCam.orthographic = false;
        Is2Dor3D = !Is2Dor3D;
        IsDuringChange = true;
    }
}
