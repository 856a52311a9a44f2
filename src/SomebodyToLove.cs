/*
 * Shows the static playerHitPoint as five child icons and reacts when it changes. A drop plays the
 * damage sound, calls the volume controller and mutes the camera's music, which then fades back
 * over a second; meanwhile the last lit icon pulses. At zero it freezes time, waits 0.2 s of real
 * time, then restores time, shows the cursor and calls GameOver. Start resets the value to 5 and
 * needs five children with Image components.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class SomebodyToLove : MonoBehaviour
{
    /// <summary>
    /// Starts at the full value so the first frame does no refresh.
    /// </summary>
    private int BeforeHitPoint = 5;
    private float size = 0.4f;
    public static int playerHitPoint = 5;
    private RectTransform[] chiledTra = new RectTransform[5];
    private Image[] chiledrenRenderer = new Image[5];
    [SerializeField]
    private SceneController scene;
    [SerializeField]
    private Sprite on;
    [SerializeField]
    private Sprite no;

    private float volumeDelta;
    private float DeadDelta;
    private bool IsDead;
    private AudioSource mainAudio;
    private AudioSource plaAudio;
    [SerializeField]
    private AudioClip DamageSE;
    private volumeController volumeController;

    // Start is called before the first frame update
    void Start()
    {
        playerHitPoint = 5;
        mainAudio = Camera.main.GetComponent<AudioSource>();
        plaAudio = GameObject.FindGameObjectWithTag("Player").GetComponent<AudioSource>();
        volumeController=GameObject.FindGameObjectWithTag("GameController").GetComponent<volumeController>();

        RectTransform myRect=GetComponent<RectTransform>();
        for (int i = 0; i < chiledTra.Length; i++)
        {
            chiledTra[i] =myRect.GetChild(i).GetComponent<RectTransform>();
            chiledrenRenderer[i] = chiledTra[i].GetComponent<Image>();
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (playerHitPoint > 0)
        {
            // Values above 5 are cut to 5 before the compare, so icon indexes stay within 0 to 4.
            playerHitPoint=Mathf.Clamp(playerHitPoint, 0, 5);

            if (BeforeHitPoint!=playerHitPoint)
            {
                for (int i = 0; i < chiledTra.Length; i++)
                {
                    // The first playerHitPoint icons get on and the rest get no; with 3 points,
                    // icons 0 to 2 are on.
                    if(i<=playerHitPoint-1)chiledrenRenderer[i].sprite = on;
                    else chiledrenRenderer[i].sprite = no;
                    chiledTra[i].localScale = Vector2.one;
                }
                if(BeforeHitPoint>playerHitPoint)
                {
                    plaAudio.PlayOneShot(DamageSE);
                    volumeController.GetDamage();
                    mainAudio.volume = 0;
                    volumeDelta = 0;
                }
            }

            
            if(volumeDelta<=1)
            {
                volumeDelta += Time.deltaTime;
                mainAudio.volume = Mathf.Lerp(0, 1, volumeDelta);

            }



            // Sawtooth pulse: size falls 0.8 per second and gains 0.4 whenever it reaches 0, so it
            // sweeps from 0.4 to 0 every half second and scales the last lit icon by up to 1.4.
            if (size <= 0)
            {
                size += 0.4f;
            }
            size -= Time.deltaTime * 0.8f;
            
            chiledTra[playerHitPoint-1].localScale = new Vector2(1+size, 1+size);

            BeforeHitPoint = playerHitPoint;
        }
        else
        {
            if (!IsDead)
            {
                // Time stops for the death pause, which is why the wait below counts unscaled
                // time.
                Time.timeScale = 0;
                plaAudio.PlayOneShot(DamageSE);
                volumeController.GetDamage();
                mainAudio.volume = 0;
                volumeDelta = 0;

                IsDead = true;
            }
            else
            {
                if (DeadDelta >= 0.2f)
                {
                    Time.timeScale = 1;
                    Cursor.visible = true;
                    scene.GameOver();
                    // Back to 5 so the next frame takes the living branch and refreshes the icons.
                    playerHitPoint = 5;
                }
                else
                {
                    DeadDelta += Time.unscaledDeltaTime;
                }
            }


        }
    }
}
