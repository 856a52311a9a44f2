/*
 * Holds the player still behind a title until F is pressed. It then removes the title, frees
 * movement, starts the camera's music and feeds dammyCamera an eased factor that goes from 0 to 1
 * over about a second.
 */
using UnityEngine;

public class dammySystem : MonoBehaviour
{
    [SerializeField]
    private Transform titles;
    private GameObject mainCam;
    private AudioSource mainAudio;
    private dammyCamera DammyCamera;
    /// <summary>
    /// -1 marks the first frame, when movement is switched off. The exact float compare works
    /// because -1 is only ever assigned, never computed.
    /// </summary>
    private float camStart_delta = -1;
    private bool IsStart;


    // Start is called before the first frame update
    void Start()
    {
        mainCam = GameObject.FindGameObjectWithTag("MainCamera");
        mainAudio = mainCam.GetComponent<AudioSource>();
        DammyCamera = mainCam.GetComponent<dammyCamera>();

        Application.targetFrameRate = 70;
    }

    // Update is called once per frame
    void Update()
    {
        if (!IsStart)
        {
            if (camStart_delta == -1)
            {
                camStart_delta = 0;
                PlayerMove.player_CanMove = false;
            }




            if (Input.GetKeyDown(KeyCode.F))
            {
                Destroy(titles.gameObject);
                PlayerMove.player_CanMove = true;
                IsStart = true;
                mainAudio.Play();

               
            }
        }else 
        {
            //camera
            if (camStart_delta <= 1)
            {
          
                camStart_delta += Time.deltaTime;
                DammyCamera.t=Mathf.SmoothStep(0, 1, camStart_delta);

                
            }
        }
    }
}
