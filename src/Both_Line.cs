/*
 * Runs a pooled beam emitter that shows a thin red warning line, fires a wide white beam with a
 * hit box at 0.7 s, and repeats every second until its shot count is spent, then deactivates.
 * OnEnable places and rotates it from Details and UseRandam and applies the start delay. Update
 * drives the one-second cycle and re-rolls random positions between shots.
 */
using UnityEngine;

public class Both_Line : MonoBehaviour
{
    /// <summary>
    /// Entries 0 and 1 are either a fixed x and y or the bounds of a random range, 2 is the shot
    /// volume, and 3 is the delay in seconds before the first cycle.
    /// </summary>
    public Vector4 Details;
    public Vector4 UseRandam; //一番目(ランダム発射の時の位置)　二番目（縦の時トリー）　三番目（回転）　四番目（残り発射する回数）
    [SerializeField]
    private Material[] shot_mat = new Material[2];
    [SerializeField]
    private AudioClip shot_clip;
    float Volume = 0.5f;

    private Transform myTra;
    private AudioSource mySource;
    LineRenderer myLine;
    float shot_delta = 0;
    private BoxCollider myCollider;
    private bool first_time = false;


    private void Awake()
    {
        myTra = transform;
        mySource = Camera.main.GetComponent<AudioSource>();
        myLine = GetComponent<LineRenderer>();
        myCollider = GetComponent<BoxCollider>();
    }

    private void OnEnable()
    {

        myLine.material = shot_mat[0];
        myLine.startColor = Color.red;
        myLine.endColor = Color.red;
        myLine.startWidth = 0.03f;
        myLine.endWidth = 0.03f;
        myCollider.enabled = false;
        first_time = false;
        shot_delta = 0;
        Volume = Details[2];
        // Starting below zero delays the first beam: with Details[3] of 0.5, the warning shows for
        // 1.2 s before firing.
        shot_delta -= Details[3];
        if (UseRandam[0] == 0)
        {
            myTra.position = new Vector3(Details[0], Details[1], 0.25f);
        }
        else
        {
            if (UseRandam[1] == 0)
            {
                myTra.position = new Vector3(0, Random.Range(Details[0], Details[1]), 0.25f);
            }
            else
            {
                myTra.position = new Vector3(Random.Range(Details[0], Details[1]), 0f, 0.25f);
            }
        }
        if (UseRandam[2] == 0)
        {
            // A quarter turn about z; otherwise the line keeps the identity rotation.
            myTra.rotation = new Quaternion(0f, 0f, 0.7071068f, 0.7071068f);
        }
        else
        {
            myTra.rotation = Quaternion.identity;
        }
    }

    private void Update()
    {
        // An exact zero is seen right after the reset at the end of a cycle, or on the first frame
        // when Details[3] is 0, so each new shot gets a fresh random spot.
        if (shot_delta == 0)
        {
            if (UseRandam[0] != 0)
            {
                if (UseRandam[1] == 0)
                {
                    myTra.position = new Vector3(0, Random.Range(Details[0], Details[1]), 0.25f);
                }
                else
                {
                    myTra.position = new Vector3(Random.Range(Details[0], Details[1]), 0, 0.25f);
                }
            }
            myLine.material = shot_mat[0];
            myLine.startWidth = 0.03f;
            myLine.endWidth = 0.03f;
            myLine.startColor = Color.red;
            myLine.endColor = Color.red;
        }
        if (shot_delta >= 0.7f)
        {
            if (!first_time)
            {
                myCollider.enabled = true;
                myLine.material = shot_mat[1];
                myLine.startColor = Color.white;
                myLine.endColor = Color.white;
                myLine.startWidth = 0.8f;
                myLine.endWidth = 0.8f;
                first_time = true;
                mySource.PlayOneShot(shot_clip, Volume);
            }

            // The width shrinks from 0.8 at 0.7 s to 0 at 0.9 s, while the hit box stays on until
            // the cycle ends at 1 s.
            float width = Mathf.Lerp(0.8f, 0f, (shot_delta - 0.7f) * 5f);
            myLine.startWidth = width;
            myLine.endWidth = width;
        }
        shot_delta += Time.deltaTime;
        if (shot_delta >= 1)
        {
            myCollider.enabled = false;
            UseRandam[3]--;
            // For example, a count of 3 fires three beams, then the object switches itself off
            // with the warning look restored.
            if (UseRandam[3] <= 0f)
            {
                gameObject.SetActive(false);
                myLine.material = shot_mat[0];                
                myLine.startWidth = 0.03f;
                myLine.endWidth = 0.03f;
                myLine.startColor = Color.red;
                myLine.endColor = Color.red;
            }
            shot_delta = 0;
            first_time = false;
        }
    }
}
