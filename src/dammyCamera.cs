/*
 * Moves the camera from its start toward a point offset from the player, by factor t, which
 * dammySystem eases in. On first reaching x 42 it snaps to a fixed spot, shows a message and bumps
 * RushController's progressCount. It then holds until that count is 4 and pans from the spot back
 * to the player over a second.
 */
using UnityEngine;

public class dammyCamera : MonoBehaviour
{
    [HideInInspector]
    public float t;
    private Transform myTra, plaTra;
    private Vector3 firstPos;
    private Vector3 addPos;
    [SerializeField]
    private GameObject massage03;
    [SerializeField]
    private RushController rushController;
    //progress用
    private int myProgressCount;
    private bool IsLock;

    // Start is called before the first frame update
    void Start()
    {
        myTra = transform;
        plaTra = GameObject.FindGameObjectWithTag("Player").transform;

        firstPos = myTra.position;
        addPos = new Vector3(2, 2.15f, -10);
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (!IsLock)
        {
            myTra.position = Vector3.Lerp(firstPos, plaTra.position + addPos, t);
            // t rises here only after the stop at x 42; the first pan comes from dammySystem.
            if (myProgressCount == 1 && t < 1) t += Time.deltaTime;
        } 
        else if(rushController.progressCount==4)
        {
            massage03.SetActive(false);
            IsLock = false;
        }


        //progress
        if (myProgressCount == 0 && t > 0 && myTra.position.x >= 42 && !IsLock)
        {
            myProgressCount++;

            rushController.progressCount++;

            massage03.SetActive(true);

            myTra.position=new Vector3(42, 8.57f, -10);
            firstPos = myTra.position;
            t = 0;
            IsLock = true;
        }
    }
}
