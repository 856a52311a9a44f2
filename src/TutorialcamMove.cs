/*
 * Makes the camera follow the player within fixed bounds and stages a fall. Below y -17 the player
 * loses control, and the camera closes in while the audio fades. Once the camera reaches about
 * -90, the scene restarts or the game quits. With IsEnd set, the player is held still for six
 * seconds while a black overlay child fades; after that, control and the Finish collider are
 * enabled.
 */
using UnityEngine;

public class TutorialcamMove : MonoBehaviour
{
    float posDelta;
    float startDelta;
    float yPos = 2.55f;
    float zPos = -10;
    float startSpan = 1;
    bool IsDown;
    private Transform myTra;
    AudioSource mySource;
    private AudioSource plaSource;
    private Transform PlaTra;
    private GameObject child;
    private SpriteRenderer childRenderer;
    private BoxCollider extraCollider;   
    [SerializeField]
    private SceneController scene;
    [SerializeField]
    private AudioClip myClip;
    [SerializeField]
    private bool IsEnd;
    private bool IsDone;
    private bool IsOK;
    private bool IsFolmChange;
    // Start is called before the first frame update
    void Start()
    {
        mySource = GetComponent<AudioSource>();
        PlaTra = GameObject.FindGameObjectWithTag("Player").transform;
        plaSource=PlaTra.GetComponent<AudioSource>();
        myTra = transform;
        child = myTra.GetChild(0).gameObject;
        childRenderer = child.GetComponent<SpriteRenderer>();

        if(IsEnd)
        {
            Cursor.visible = true;
            extraCollider=GameObject.FindGameObjectWithTag("Finish").GetComponent<BoxCollider>();
            PlayerMove.player_CanMove = false;
            startSpan = 6;
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (startDelta <= startSpan)
        {
            startDelta += Time.deltaTime;
            mySource.volume = Mathf.Lerp(0, 0.8f, startDelta);

            if(IsEnd)
            {
                // The factor stays below 0 until 4 s, so the overlay stays black. It reaches 0.5
                // at the 6 s end of startSpan, when the next branch hides the overlay.
                childRenderer.color = Color.Lerp(Color.black, Color.clear, startDelta * 0.25f - 1);
            }
        }
        else if (IsEnd&&!IsOK)
        {
         
            childRenderer.color = Color.black;
            child.SetActive(false);
            PlayerMove.player_CanMove = true;
            extraCollider.enabled = true;

            IsOK = true;
        }


        // The floor of -100 on y leaves room for the -89.9 check below.
        myTra.position = new Vector3(Mathf.Clamp(PlaTra.position.x,-11,50),Mathf.Clamp(PlaTra.position.y+yPos,-100,4.5f), zPos);

        if(!IsFolmChange&&PlaTra.localPosition.x>= 3.6f)
        {
            IsFolmChange = true;
        }

        if (PlaTra.position.y<= -30)
        {
            mySource.volume = 0;
            PlaTra.position = new Vector3(7, PlaTra.position.y,PlaTra.position.z);
        }
        else if (PlaTra.position.y <= -17)
        {
            if (!IsDown)
            {
                PlaTra.GetComponent<Rigidbody>().mass = 10;
                PlaTra.GetComponent<Rigidbody>().drag = 0;
                PlayerMove.player_CanMove = false;
                IsDown = true;
            }

            // posDelta grows 1.5 per second, so the offset, volume and depth finish their blend in
            // two thirds of a second. Below -30 this branch stops, and they keep whatever value
            // they reached.
            posDelta += Time.deltaTime*1.5f;
            yPos = Mathf.Lerp(2.55f, 0, posDelta);
            mySource.volume = Mathf.Lerp(0.8f, 0, posDelta);
            zPos = Mathf.Lerp(-10, -9.5f, posDelta);
        }

        // IsDone makes the restart or quit, and its sound, happen only once.
        if (myTra.position.y <= -89.9f&&!IsDone)
        {

            child.SetActive(true);
            if (!IsEnd)
            {
                scene.Restart(4);
            }
            else
            {

                scene.InvokeQuit(2);

            }
            plaSource.PlayOneShot(myClip, 1f);
            IsDone = true;

        }
    }
}
