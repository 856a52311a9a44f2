using UnityEngine;

/// <summary>
/// Gently pulses scale around its starting size, ±0.1 on each axis.
/// </summary>
public class Tutolial_sign : MonoBehaviour
{
    // Start is called before the first frame update
    Transform myTra;
    Vector3 firstSize;
    void Start()
    {
        myTra = transform;
        firstSize = myTra.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        float sin = Mathf.Sin(Time.time * 1.5f) * 0.1f;

        myTra.localScale = firstSize + new Vector3(sin, sin, sin);
    }
}
