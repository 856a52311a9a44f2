/*
 * Plays an ending sequence timed by delta, which starts at -10 seconds. Up to 6 s the player
 * scales in and spins while the camera pulls back. From 6 to 14 s the sprite changes, particles
 * and a shot sound play, the gate narrows and the player bobs. After 14 s the player keeps bobbing
 * while music plays, and the flags one to five make each one-time step run once.
 */
using UnityEngine;

public class Pla_end : MonoBehaviour
{
    float delta = -10;
    float speed = 1f;

    Transform playerTra;

    [SerializeField] Transform GateTra;
    [SerializeField] Transform CamTra;

    [SerializeField] AudioClip Shot;
    [SerializeField] AudioClip music;
    [SerializeField] Sprite a,b;
    [SerializeField] End_text end_Text;

    AudioSource mySource;

    bool one, two, three, four, five;

    // Start is called before the first frame update
    void Start()
    {
        playerTra = transform;
        mySource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        delta += Time.deltaTime;

        if (delta <= 6f)
        {
            // Lerp clamps its factor, so the scale stays zero until delta reaches 1 and is full at
            // 2.
            playerTra.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, delta - 1f);
            // The factor (delta - 1) * 0.5 moves the camera back between delta 1 and 3, eased by
            // SmoothStep.
            CamTra.localPosition = Vector3.Lerp(new Vector3(0, 0, -0.5f), new Vector3(0, 0, -10), Mathf.SmoothStep(0f,1f,(delta - 1) * 0.5f));

            // The spin rate is -60 * (delta - 0.5) * delta degrees per second, so it speeds up
            // over time; at delta 4 it is -60 * 3.5 * 4 = -840.
            playerTra.rotation *= Quaternion.AngleAxis(-60f * Time.deltaTime * (delta - 0.5f) * delta, Vector3.forward);
        }
        else if (delta <= 14f)
        {
            if (!one)
            {
                one = true;

                GetComponent<SpriteRenderer>().sprite = a;
                GetComponent<ParticleSystem>().Play();

                playerTra.localScale = Vector3.one;

                mySource.PlayOneShot(Shot);
                mySource.Play();
            }

            // The gate's X scale collapses to 0 in half a second, from delta 6 to 6.5.
            GateTra.localScale = Vector3.Lerp(Vector3.one, new Vector3(0f,1f,1f), (delta - 6f) * 2f);
            playerTra.position = new Vector3(0f ,Mathf.Sin(delta - 6f) * 3f, 0f);

            playerTra.rotation = Quaternion.Slerp(playerTra.rotation, Quaternion.identity, 5f * Time.deltaTime);

            // The factor 0.15 fades the volume from 1 to 0 over about 6.7 seconds, reaching
            // silence near delta 12.7.
            mySource.volume = Mathf.Lerp(1f, 0f, (delta - 6f) * 0.15f);

            if (!two && delta >= 7f)
            {
                GetComponent<SpriteRenderer>().sprite = b;
                two = true;
            }
        }
        else
		{
            // The base 2.96 continues the previous branch's height: at delta 14 that was Sin(8) *
            // 3, about 2.97.
            playerTra.position = new Vector3(0f, 2.96f + Mathf.Sin((delta - 14f) * speed), 0f);

            if (!three)
            {
                GetComponent<SimpleAnim>().enabled = true;
                playerTra.GetChild(0).localPosition = new Vector3(0,0.4f,0);
                mySource.Stop();
                mySource.clip = music;
                mySource.volume = 0.5f;
                mySource.Play();


                three = true;
            }

            mySource.volume = Mathf.Lerp(0.5f, 1f, (delta - 14f) * 0.5f);
            // Speed eases from 1 to 0.5 between delta 14.5 and 16.5, and it scales the sine phase
            // above, so the bobbing slows.
            speed = Mathf.SmoothStep(1f, 0.5f, (delta - 14.5f) * 0.5f);
        }

        // Step five is checked only after step four has run, so the text appears at 18.5 s at the
        // earliest.
        if (!four)
        {
            if (delta >= 16f)
            {
                GetComponent<SimpleAnim>().span = 0.6f;
                four = true;
            }
        }
        else if (!five)
        {
            if(delta >= 18.5f)
            {
                end_Text.enabled = true;

                five = true;
            }
        }
    }
}
