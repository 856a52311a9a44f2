/*
 * Muffles audio as this object moves right along x, and holds the strongest muffle below y -5.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class tutolialController : MonoBehaviour
{
    Transform myTra;
    [SerializeField] AudioLowPassFilter passFilter;
    void Start()
    {
        myTra = transform;
    }
    void Update()
    {
        if (myTra.position.y >= -5)
        {
            // x 0 gives a cutoff of 20000 and x 30 gives 500; Lerp clamps, so negative x stays at
            // 20000.
            passFilter.cutoffFrequency = Mathf.Lerp(20000, 500, myTra.position.x / 30f);
        }
        else
        {
            passFilter.cutoffFrequency = 500;
        }
    }
}
