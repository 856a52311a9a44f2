/*
 * Plays an opening fade that lasts about two seconds. Player movement is blocked while audio
 * volume rises, a low-pass filter opens and a black cover child fades to clear. Then control is
 * restored, the optional collider is enabled, and the cover and this component are destroyed.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class gamestartCam : MonoBehaviour
{
    [SerializeField] BoxCollider targetCollider;
    Transform anmaku;
    AudioSource mainAudio; 
    AudioLowPassFilter passFilter;
    PlayerMove playerMove;
    SpriteRenderer anmakuRend;
    float delta;
    void Start()
    {
        PlayerMove.player_CanMove = false;
        mainAudio = GetComponent<AudioSource>();
        passFilter = GetComponent<AudioLowPassFilter>();
        // Child 1 must be the cover sprite.
        anmaku = transform.GetChild(1);
        anmakuRend = anmaku.GetComponent<SpriteRenderer>();
    }
    void Update()
    {
        // At half rate, delta reaches 1 after two seconds.
        delta += Time.deltaTime * 0.5f;
        // The 0.1 offset delays the volume rise slightly; at delta 1 the volume is Lerp(0, 1.2,
        // 0.9) = 1.08.
        mainAudio.volume = Mathf.Lerp(0, 1.2f, delta - 0.1f);
        passFilter.cutoffFrequency = Mathf.Lerp(10, 10000, delta);
        anmakuRend.color = Color.Lerp(Color.black, Color.clear,  delta);
        if (delta >= 1)
        {
            PlayerMove.player_CanMove = true;
            if (targetCollider != null)
            {
                targetCollider.enabled = true;
            }
            passFilter.cutoffFrequency = 690;
            passFilter.enabled = false;
            Destroy(anmaku.gameObject);
            Destroy(this);
        }
    }
}
