/*
 * Runs a repeating beam hazard on shot_delta, which advances by Speed per second. At a random
 * position between min and max it shows a thin red warning line. At 0.7 it switches to a wide
 * white material, enables the collider and plays a sound, then the beam narrows. At 1 the collider
 * is disabled and the cycle restarts.
 */
using UnityEngine;

public class line_shoter : MonoBehaviour
{
    [SerializeField] Vector3 min = new Vector3(0, -3, -0.875f), max = new Vector3(0, 3.5f, -0.875f);
    [SerializeField] Material[] shot_mat = new Material[2];

    [SerializeField] AudioClip shot_clip;

    AudioSource mySource;

    LineRenderer myLine;
    BoxCollider myCollider;

    [SerializeField] float Volume = 0.5f;
    [SerializeField] float Speed = 1f;

    /// <summary>
    /// Starting at -0.15 delays the first warning phase slightly, and Start already places the
    /// first line.
    /// </summary>
    float shot_delta = -0.15f;

    bool first_time;

    void Start()
    {
        mySource = Camera.main.GetComponent<AudioSource>();

        myLine = GetComponent<LineRenderer>();
        myCollider = GetComponent<BoxCollider>();
        transform.position = new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), -0.875f);

        myLine.material = shot_mat[0];

        myLine.startColor = Color.red;
        myLine.endColor = Color.red;
    }

    // Update is called once per frame
    void Update()
    {
        // An exact match with 0 occurs only right after the reset below, so each later cycle gets
        // a new position here.
        if (shot_delta == 0f)
        {
            transform.position = new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), max.z);

            myLine.material = shot_mat[0];
            myLine.startWidth = 0.03f;
            myLine.endWidth = 0.03f;

            myLine.startColor = Color.red;
            myLine.endColor = Color.red;
        }
        else if (shot_delta >= 0.7f)
        {
            // first_time makes the switch to the firing look and the sound happen once per cycle.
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

            // With Speed 1, the factor is (shot_delta - 0.7) * 5; at 0.8 it is 0.5, giving width
            // 0.4, and the width reaches 0 at 0.9.
            float width = Mathf.Lerp(0.8f, 0f, ((shot_delta - 0.7f) * 5) / Speed);
            myLine.startWidth = width;
            myLine.endWidth = width;
        }

        shot_delta += Time.deltaTime * Speed;

        if (shot_delta >= 1f)
        {
            myCollider.enabled = false;
            shot_delta = 0f;
            first_time = false;
        }
    }
}
