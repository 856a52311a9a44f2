/*
 * Spawns enemies in waves by stage. Start makes five pooled spot objects as children, and each
 * frame every table entry whose stage equals progressCount is placed once, on the next spot in
 * turn. A drop in this object's child count advances progressCount. Stages 7, 17 and 29 switch the
 * camera view through TargetMove and push the boss's moveDelta up to 1. enmProgress, enmData and
 * enemys are parallel by index, so enmData must be at least as long as enmProgress.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnmRushController : MonoBehaviour
{
    private GameObject[] spots = new GameObject[5];
    /// <summary>
    /// Component of each pooled spot, at the same index as spots.
    /// </summary>
    private enmSpot[] enmSpots = new enmSpot[5];
    [SerializeField]
    private Vector4[] enmData;
    [SerializeField]
    private int[] enmProgress;
    /// <summary>
    /// One flag per enmProgress entry, set once its enemy is placed, so an entry spawns only once
    /// even though its stage lasts many frames.
    /// </summary>
    private List<bool> IsEnmActives=new List<bool>();
    [SerializeField]
    private GameObject[] enemys;
    //その他
    [SerializeField]
    private GameObject enmSpot;
    private TargetMove targetMove;
    private BossController bossController;
    private Transform myTra;
    //progress系
    private int beforeChildCount;
    public int progressCount=0;
    private int spotCount;
    // Start is called before the first frame update
    void Start()
    {
        myTra = transform;

        for (int i = 0; i < spots.Length; i++)
        {
            spots[i] = Instantiate(enmSpot, myTra);
            enmSpots[i] = spots[i].GetComponent<enmSpot>();
        }
        for (int i = 0; i < enmProgress.Length; i++)
        {
            IsEnmActives.Add(false);
        }
        targetMove = GameObject.Find("Target_cursor").GetComponent<TargetMove>();
        bossController = GameObject.Find("boss").GetComponent<BossController>();

    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < enmProgress.Length; i++)
        {
            if (enmProgress[i]==progressCount)
            {
                if(!IsEnmActives[i])
                {
                    spots[spotCount].SetActive(true);
                    // The Vector4 becomes a position by dropping w. The w component instead picks
                    // the prefab, rounded up, so w = 1.2 selects enemys[2].
                    spots[spotCount].transform.localPosition = enmData[i];
                    enmSpots[spotCount].copyObject = enemys[Mathf.CeilToInt(enmData[i].w)];
                    IsEnmActives[i] = true;
                    // Spots are handed out in turn; after the fifth the index wraps back to 0.
                    spotCount++;
                    if(spotCount==spots.Length)spotCount = 0;
                }
                

            }

            
        }

        if (beforeChildCount>myTra.childCount)
        {
            progressCount++;

            if (progressCount==7)
            {
                targetMove.ChangeOrthographic();
            }
            else if (progressCount == 17)
            {
                targetMove.ChangeOrthographic();
            }else if (progressCount == 29)
            {
                targetMove.ChangeOrthographic();
            }
        }

        // Each of these stages raises moveDelta by one unit per second until it reaches 1, so it
        // can pass 1 by up to one frame's time.
        if (progressCount == 7)
        {
            if (bossController.moveDelta < 1)
            {
                bossController.moveDelta += Time.deltaTime;
            }
        }else if(progressCount==17)
        {
            if (bossController.moveDelta < 1)
            {
                bossController.moveDelta += Time.deltaTime;
            }
        }else if (progressCount == 29)
        {
            if (bossController.moveDelta < 1)
            {
                bossController.moveDelta += Time.deltaTime;
            }
        }



        // Recorded after the check so only a decrease across frames counts; one removal counts per
        // frame, and the rest of a larger drop is carried to the next frames.
        beforeChildCount = Mathf.Max(beforeChildCount - 1, myTra.childCount);
    }

    

}
