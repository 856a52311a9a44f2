/*
 * Runs the title screen. A timeline in StartDelta plays an intro, then changes the post-processing
 * and audio and shows the title items, after which the rig tilts to follow the mouse. Left Shift
 * blends the camera between perspective and orthographic by changing its field of view and
 * distance. VolumeTornDown fades the screen and music out, and holding P and W writes 0 to the
 * clear setting. Start needs an object named Volume whose profile holds Bloom, ChromaticAberration
 * and FilmGrain, plus a first child with a SpriteRenderer.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class StartController : MonoBehaviour
{

    private bool To2D3D = true;
    private bool IsVolumeTornDown;

    [SerializeField]
    private GameObject StartText;
    [SerializeField]
    private GameObject jap;
    [SerializeField]
    private GameObject copyright;
    [SerializeField]
    private GameObject endless;
    [SerializeField]
    private AudioClip audioClip;
    [SerializeField]
    private AudioClip radio;

    [SerializeField]
    private SceneController scene;
    private AudioSource audioSource;
    private GameObject volumeObj;
    private Bloom bloom;
    private ChromaticAberration chromatic;
    private FilmGrain filmGrain;
    private Camera mainCam;
    private Transform myTra;
    private SpriteRenderer Anmaku;
    private bool IsDuringChange;
    float StartDelta =0;
    float RotateDelta;
    float RotateSpeed = 0.3f;
    float DownDelta;
    float ChangeDelta;
    // Start is called before the first frame update
    void Start()
    {
        Cursor.visible = true;
        Application.targetFrameRate = 80;
        mainCam = Camera.main;
        myTra = gameObject.transform;
        audioSource = gameObject.GetComponent<AudioSource>();
        volumeObj=GameObject.Find("Volume");
        Volume volume=volumeObj.GetComponent<Volume>();
        volume.profile.TryGet(out bloom);
        volume.profile.TryGet(out chromatic);
        volume.profile.TryGet(out filmGrain);
        Anmaku = transform.GetChild(0).GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // StartDelta counts up while it is -1 or more and down while it is -9 or less. The value
        // -5 matches neither, so it stays fixed there and marks the idle title state checked
        // below.
        if (StartDelta >= -1)
        {
            StartDelta += Time.deltaTime;
        }else if(StartDelta<=-9)
        {
            StartDelta -= Time.deltaTime;
        }

        // At 10 the intro ends: StartDelta jumps to -10, then counts down for half a second to the
        // -10.5 step.
        if (StartDelta >= 10)
        {
            chromatic.active = false;
            filmGrain.active = false;
            bloom.intensity.value = 5;
            jap.SetActive(true);

            audioSource.volume = 0;
            volumeObj.GetComponent<AudioSource>().PlayOneShot(audioClip);
            bloom.tint.value = new Color(0.9f,0.9f, 0.5f);

            StartDelta = -10;
        }
        else if (StartDelta <= -10.5f)
        {
            StartText.SetActive(true);
            copyright.SetActive(true);
            if (scene.IsClear == 1) endless.SetActive(true);
            audioSource.Stop();
            audioSource.volume = 0.5f;
            audioSource.pitch = 1;
            audioSource.clip = radio;
            audioSource.Play();

            StartDelta = -5;
        }
        else if(StartDelta <= 10&&StartDelta>=2)
        {
            // Lerp clamps its factor, so the music stays at 1 until 5 and fades to 0 at 10; at 7.5
            // it is 0.5.
            audioSource.volume = Mathf.Lerp(1,0,(StartDelta-5)/5);
            
        }



        if (StartDelta==-5)
        {
            Vector3 mousePos = Input.mousePosition;
            // Projected at depth 18. The rig tilts by the mouse's world position times
            // RotateSpeed, easing in from no rotation over the first second.
            mousePos.z = 18;
            mousePos = mainCam.ScreenToWorldPoint(mousePos);
            RotateDelta += Time.deltaTime;
            if (RotateDelta <= 1)
            {
                transform.rotation = Quaternion.Slerp(Quaternion.identity, Quaternion.Euler
                (-mousePos.y * RotateSpeed, mousePos.x * RotateSpeed, 0),RotateDelta);
            }
            else
            {
                transform.rotation = Quaternion.Euler(-mousePos.y * RotateSpeed, mousePos.x * RotateSpeed, 0);
            }

            
        }

        if (IsVolumeTornDown)
        {
            DownDelta += Time.deltaTime;
            // DownDelta is not capped, but Lerp clamps, so after one second the overlay stays
            // black and the volume stays at 0.
            Anmaku.color = Color.Lerp(Color.clear, Color.black, DownDelta);
            audioSource.volume = Mathf.Lerp(1, 0, DownDelta);
        }


        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            // To2D3D true means perspective. Going flat keeps perspective during the blend and
            // sets orthographic at the end; going back sets perspective at once and runs the blend
            // in reverse at two units per second.
            if (To2D3D)
            {
                ChangeDelta = 0;
                To2D3D = false;
            }
            else
            {
                ChangeDelta = 1;
                mainCam.orthographic = false;
                To2D3D = true;
            }

            IsDuringChange = true;
        }

        if (IsDuringChange)
        {
            
            if (To2D3D)
            {
                ChangeDelta -= Time.deltaTime * 2;
            }
            else
            {
                ChangeDelta += Time.deltaTime * 2;
            }

            mainCam.fieldOfView = Mathf.Lerp(60, 1, ChangeDelta);

            RotateSpeed = Mathf.Lerp(0.3f, 0.003f, ChangeDelta);

            // The rig moves back as the field of view narrows: z is -8.5 at 60 degrees and -510 at
            // 1 degree.
            myTra.position =new Vector3(0,-0.8f,-510/mainCam.fieldOfView);


            // ChangeDelta ends a frame past 0 or 1 and is left unclamped; the next Shift press
            // sets it to an endpoint.
            if(ChangeDelta>1||ChangeDelta<0)
            {
                if (To2D3D)
                {
                    mainCam.orthographic = false;
                }
                else
                {
                    mainCam.orthographic = true;
                }

                IsDuringChange = false;
            }
        }


        if(Input.GetKey(KeyCode.P)&& Input.GetKey(KeyCode.W))
        {
            PlayerPrefs.SetInt("clear", 0);
            PlayerPrefs.Save();
            
        }

    }

    public void VolumeTornDown()
    {
        bloom.intensity.value = 10;
        IsVolumeTornDown = true;
    }
}
