/*
 * Watches the static enemy counters and runs a camera switch between two view modes, flagged by
 * Is2Dor3D, along with the cursor sprite and a low-pass audio filter. Update starts one switch
 * when no 2D enemy but some 3D enemy is counted. When both counters reach zero, it reopens
 * movement on FrameSystem or, without one, on EndlessSystem. ChangeOrthographic starts a switch,
 * and Update animates it as a field-of-view zoom, first easing the camera home if it has moved.
 * FrameSystem calls ChangeOrthographic again to switch back, and calls SpriteUpdate around gate
 * passages.
 */
using UnityEngine;

public class BattleSystem : MonoBehaviour
{
    /// <summary>
    /// Static so EnemyHp and FrameSystem can read the mode; true before any switch, flipped by
    /// every switch, and reset in Start because a static keeps its value across scene loads.
    /// </summary>
    public static bool Is2Dor3D = true;
    [SerializeField] FrameSystem frameSystem = null;

    bool IsChange;
    /// <summary>
    /// EnemyHp decrements these when an enemy dies; Start zeroes them since statics outlive a scene
    /// reload.
    /// </summary>
    public static int Enemy2DCount = 0;
    public static int Enemy3DCount = 0;

    Camera mainCam;
    Transform mainCamTrans;
    Transform targetTra;
    AudioLowPassFilter passFilter;
    SpriteRenderer myRendrer;
    Sprite target;
    volumeController VolumeController;
    float ChangeDelta;
    float returnDelta;
    Vector3 FirstCamPos;
    bool IsDuringChange;
    Vector3 BeforeCamPos =Vector3.zero;
    Quaternion BeforeCamRotate = Quaternion.identity;
    bool IsReturning;
    /// <summary>
    /// Set once the all-clear step has run; FrameSystem clears it to make that step run again.
    /// </summary>
    public bool IsEnemyAllClear;
    bool IsSpriteNull;
    // Start is called before the first frame update
    void Start()
    {
        Enemy2DCount = 0;
        Enemy3DCount = 0;
        VolumeController = GameObject.FindGameObjectWithTag("GameController").GetComponent<volumeController>();
        targetTra = GameObject.Find("Target_cursor").transform;
        myRendrer = targetTra.GetComponent<SpriteRenderer>();
        target = myRendrer.sprite;
        mainCam = Camera.main;
        mainCamTrans = mainCam.transform;
        passFilter = mainCam.GetComponent<AudioLowPassFilter>();
        FirstCamPos = mainCamTrans.position;
        Cursor.visible = false;
        Is2Dor3D = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Any live 2D enemy clears IsEnemyAllClear; clearing IsChange at all-clear lets the next
        // 3D-only wave trigger a switch again.
        if (Enemy2DCount <= 0)
        {
            if (Enemy3DCount > 0)
            {
                if (IsChange == false)
                {
                    ChangeOrthographic();
                    IsChange = true;
                }
                IsEnemyAllClear = false;
            }
            else
            {
                if (IsEnemyAllClear == false)
                {
                    if (frameSystem != null)
                    {
                        frameSystem.CanMove = true;
                    }
                    else
                    {
                        GetComponent<EndlessSystem>().CanMove = true;
                    }
                    if (IsChange == true)
                    {
                        IsChange = false;
                    }
                    IsEnemyAllClear = true;
                }
            }
        }
        else
        {
            IsEnemyAllClear = false;
        }


        if (IsDuringChange)
        {

            if (Is2Dor3D)
            {
                ChangeDelta -= Time.deltaTime * 3f;
            }
            else
            {
                ChangeDelta += Time.deltaTime * 3f;
            }
            mainCam.fieldOfView = Mathf.Lerp(60, 1, ChangeDelta);

            // Distance grows as the field narrows so the z = 0 plane keeps a similar framing:
            // factor 0 gives FOV 60 at z -7.5, 0.5 gives FOV 30.5 at about z -14.75, 1 gives FOV 1
            // at z -450.
            mainCamTrans.position = new Vector3(0, 0, -450 / mainCam.fieldOfView);

            // Overshoot ends the zoom; Mathf.Lerp clamps its factor, so FOV lands on exactly 1 or
            // 60 before the final state is snapped.
            if (ChangeDelta > 1 || ChangeDelta < 0)
            {
                mainCam.fieldOfView = Mathf.Lerp(60, 1, ChangeDelta);


                if (Is2Dor3D)
                {
                    ChangeDelta = 1;
                    mainCamTrans.position = new Vector3(0, 0, -7.5f);
                    mainCam.fieldOfView = 60;
                }
                else
                {
                    // The switch away from Is2Dor3D == true ends orthographic; the reverse one
                    // stays perspective at FOV 60.
                    mainCam.orthographic = true;
                    mainCamTrans.position = new Vector3(0, 0, -7.5f);
                    ChangeDelta = 0;
                }

                myRendrer.enabled = true;
                IsDuringChange = false;
            }
        }


        // Eases the camera over about a third of a second back to x 0, y 0 at its starting depth
        // with no rotation. The factor clamps at 1, so the follow-up ChangeOrthographic finds it
        // exactly there and starts the zoom.
        if (IsReturning)
        {
            returnDelta += Time.deltaTime * 3f;
            mainCamTrans.position = Vector3.Lerp(BeforeCamPos, new Vector3(0, 0, FirstCamPos.z), Mathf.SmoothStep(0, 1, returnDelta));
            mainCamTrans.rotation = Quaternion.Lerp(BeforeCamRotate, Quaternion.identity, Mathf.SmoothStep(0, 1, returnDelta));

            if (returnDelta > 1)
            {
                IsReturning = false;
                ChangeOrthographic();
            }
        }

    }

    /// <summary>
    /// Toggles between no sprite and the sprite captured in Start, so calls must come in pairs;
    /// FrameSystem calls it on entering a gate and after spawning the next group.
    /// </summary>
    public void SpriteUpdate()
    {
        if (IsSpriteNull == false)
        {
            myRendrer.sprite = null;
            IsSpriteNull = true;
        }
        else
        {
            myRendrer.sprite = target;
            IsSpriteNull = false;
        }
    }

    public void ChangeOrthographic()
    {

        returnDelta = 0;
        BeforeCamPos = mainCamTrans.position;
        BeforeCamRotate = mainCamTrans.rotation;


        //前回からボスが連続で出現した場合　2D画面のカメラがずれてしまうので、補正をかける
        if (BeforeCamPos.x == 0 && BeforeCamPos.y == 0 && BeforeCamPos.z == FirstCamPos.z)
        {

            VolumeController.ChangeBloom();
            VolumeController.Distortion();

            myRendrer.enabled = false;
            if (Is2Dor3D)
            {
                passFilter.enabled = true;
                Is2Dor3D = false;
                ChangeDelta = 0;

            }
            else
            {
                passFilter.enabled = false;
                mainCamTrans.position = new Vector3(0, 0, -450);
                Is2Dor3D = true;
                ChangeDelta = 1;
            }

            mainCam.orthographic = false;
            IsDuringChange = true;
            return;
        }
        else
        {
            // Off its start position with Is2Dor3D true, the switch waits for the easing in
            // Update; with it false, the code falls through and zooms from where the camera is.
            if (Is2Dor3D)
            {
                IsReturning = true;
                return;
            }
        }


        VolumeController.ChangeBloom();
        VolumeController.Distortion();

        myRendrer.enabled = false;
        if (Is2Dor3D)
        {
            passFilter.enabled = true;
            Is2Dor3D = false;
            ChangeDelta = 0;

        }
        else
        {
            passFilter.enabled = false;
            mainCamTrans.position = new Vector3(0, 0, -450);
            Is2Dor3D = true;
            ChangeDelta = 1;

        }

        mainCam.orthographic = false;
        IsDuringChange = true;
    }

}
