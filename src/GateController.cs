/*
 * Animates one gate. Each activation stretches it open, then starts its particles and trigger, and
 * the first player touch hands the passage to FrameSystem or, when the controller object has none,
 * to EndlessSystem. While touched, the camera zooms into the gate as long as the driver's CanMove
 * is true, and back out once it is false. The driver sets IsShrink to close the gate, which
 * deactivates itself when done.
 */
using UnityEngine;

public class GateController : MonoBehaviour
{
    Transform myTra;
    Transform camTra;
    Vector3 camPosSaved;
    [SerializeField] AudioClip GateSE = null;
    [SerializeField] AudioClip GateSE2 = null;
    AudioSource muSource;
    Camera mainCam;
    CapsuleCollider myCollider;
    ParticleSystem myParticle;
    FrameSystem frameSystem;
    EndlessSystem endlessSystem;

    float strechDelta;
    float camZoom_delta;
    bool IsStrech;
    bool IsTouch;
    public bool IsShrink;

    void Awake()
    {
        myTra = transform;
        mainCam = Camera.main;
        camTra = mainCam.transform;
        muSource = Camera.main.GetComponent<AudioSource>();
        myCollider = GetComponent<CapsuleCollider>();
        myParticle = GetComponent<ParticleSystem>();
        frameSystem = GameObject.FindGameObjectWithTag("GameController").GetComponent<FrameSystem>();
        endlessSystem = GameObject.FindGameObjectWithTag("GameController").GetComponent<EndlessSystem>();

    }



    void OnEnable()
    {
        IsStrech = true;
        muSource.PlayOneShot(GateSE);
        strechDelta = 0;
        camZoom_delta = 0;
        IsTouch = false;

        myTra.localScale = Vector3.zero;

        myTra.parent.LookAt(camTra);

        // At stage 2 Progress 42, the gate whose passage clears the stage, the music is muted as
        // it opens.
        if (frameSystem != null && frameSystem.StageNumber == 2 && frameSystem.Progress == 42)
        {
            muSource.volume = 0;
        }
    }


    // Update is called once per frame
    void Update()
    {
        if (IsStrech)
        {
            // Opening takes about 0.56 seconds (1 / 1.8), widening x from 0 to 0.666 while height
            // stays 0.666.
            strechDelta += Time.deltaTime * 1.8f;
        myTra.localScale = Vector3.Lerp(new Vector3(0f, 0.666f, 1f), new Vector3(0.666f, 0.666f, 1f), Mathf.SmoothStep(0, 1, strechDelta));

            if (strechDelta >= 1)
            {
                myParticle.Play();
                // The trigger goes live only when fully open, so a half-open gate cannot be
                // entered.
                myCollider.enabled = true;
                IsStrech = false;
            }
        }


        if (IsShrink)
        {
            strechDelta -= Time.deltaTime * 1.8f;
            myTra.localScale = Vector3.Lerp(new Vector3(0f, 0.666f, 1f), new Vector3(0.666f, 0.666f, 1f), Mathf.SmoothStep(0, 1, strechDelta));

            // Deactivating here is what FrameSystem waits for before opening the next gate without
            // an explicit wait.
            if (strechDelta < 0)
            {
                IsShrink = false;
                myCollider.enabled = false;
                this.gameObject.SetActive(false);
            }

        }
        else
        {
            if (IsTouch)
            {

                if (frameSystem != null)
                {
                    if (frameSystem.CanMove)
                    {
                        // The zoom factor grows by 1 per second to just past 1 while movement is
                        // allowed, and drops by 1.2 per second with no lower bound once it is not.
                        // Lerp clamps both ends, so the camera settles at its saved position and a
                        // size of 3.95.
                        if (camZoom_delta <= 1f)
                        {
                            camZoom_delta += Time.deltaTime;
                        }
                    }
                    else
                    {
                        camZoom_delta -= Time.deltaTime * 1.2f;
                    }
                }
                else
                {
                    if (endlessSystem.CanMove)
                    {
                        if (camZoom_delta <= 1f)
                        {
                            camZoom_delta += Time.deltaTime;
                        }
                    }
                    else
                    {
                        camZoom_delta -= Time.deltaTime * 1.2f;
                    }
                }

                camTra.position = Vector3.Lerp(camPosSaved, new Vector3(0, 0, -0.2f), Mathf.SmoothStep(0, 1, camZoom_delta));
                mainCam.orthographicSize = Mathf.Lerp(3.95f, 0.1f, camZoom_delta);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // Only the first touch per activation counts; the camera position is saved first so
            // the zoom-out returns there.
            if (IsTouch == false)
            {
                camPosSaved = camTra.position;

                muSource.PlayOneShot(GateSE2);

                PlayerMove.player_CanMove = false;

                if (frameSystem != null)
                {
                    frameSystem.IntoTheGate();
                }
                else
                {
                    endlessSystem.IntoTheGate();
                }

                IsTouch = true;
            }
        }
    }
}
