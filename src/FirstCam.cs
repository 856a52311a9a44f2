using UnityEngine;

public class FirstCam : MonoBehaviour
{
    Transform myTra;
    Transform plaTra;
    // Start is called before the first frame update
    void Start()
    {
        myTra = transform;
        plaTra = GameObject.FindGameObjectWithTag("Player").transform;
    }

    // Update is called once per frame
    void Update()
    {
        // Fixed offset behind and above the player, no smoothing.
        myTra.position = plaTra.position + new Vector3(0f, 3.1f, -10f);
    }
}
