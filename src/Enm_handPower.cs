/*
 * Moves a 2D enemy toward the player at 1 unit per second with a small upward bob, and flaps four
 * wing children in mirrored pairs. It owns two bullets made as its own children at half scale. It
 * launches at most one of them per 0.4 s tick, from its own position.
 */
using UnityEngine;

public class Enm_handPower : MonoBehaviour
{
    GameObject[] chirdren = new GameObject[2];
    Transform myTra;
    Transform lefiwing;
    Transform rightwing;
    Transform plaTra;
    Transform main_leftwing;
    Transform main_rightwing;
   
    [SerializeField]
    GameObject ballet;

   

    /// <summary>
    /// Starts at -2 plus up to 2 s at random, so the first tick comes 0.4 to 2.4 s after start.
    /// </summary>
    float shotDelta = -2;

    bool IsFired = false;
    // Start is called before the first frame update
    void Start()
    {
        BattleSystem.Enemy2DCount++;
        myTra = transform;
        // Child order is fixed: 0 and 1 are the inner wings, 2 and 3 the outer ones.
        lefiwing = myTra.GetChild(3);
        main_leftwing = myTra.GetChild(0);
        main_rightwing = myTra.GetChild(1);
        rightwing = myTra.GetChild(2);
        plaTra = GameObject.FindGameObjectWithTag("Player").transform;
        for (int i = 0; i < chirdren.Length; i++)
        {
            GameObject bullet = Instantiate(ballet, myTra);
            bullet.transform.localScale = Vector3.one * 0.5f;
            chirdren[i] = bullet;
        }

        shotDelta += Random.value * 2;
        
    }

    // Update is called once per frame
    void Update()
    {
        float SinTime = Mathf.Sin(Time.time * 6);
        float SinTime2 = Mathf.Sin(Time.time * 4);
        // Abs keeps the bob at or above the path, up to 1/60 unit per frame.
        Vector3 SinVec = new Vector3(0, Mathf.Abs(SinTime/60), 0);
        myTra.position = Vector3.MoveTowards(myTra.position,plaTra.position, Time.deltaTime) + SinVec;
        // The outer wings swing ±20 degrees around ±120 at the slower sine. The inner wings swing
        // ±20 around ±60 at the faster one, with each pair mirrored.
        lefiwing.localRotation = Quaternion.AngleAxis(-120f + SinTime2 * 20, Vector3.forward);
        rightwing.localRotation = Quaternion.AngleAxis(120f + SinTime2 * (-20), Vector3.forward);
        main_leftwing.localRotation = Quaternion.AngleAxis(-60 + SinTime * 20, Vector3.forward);
        main_rightwing.localRotation = Quaternion.AngleAxis(60 + SinTime * (-20), Vector3.forward);

        shotDelta += Time.deltaTime;
        if (shotDelta >= 0.4f)
        {
            for (int i = 0; i < chirdren.Length;i++)
            {
                // IsFired lets only one bullet start in each 0.4 s tick.
                if ( !IsFired &&  !chirdren[i].activeInHierarchy)
                {
                    // The bullet is a child, so local zero puts it back at this enemy's position
                    // before it is shown.
                    chirdren[i].transform.localPosition = Vector3.zero;
                    chirdren[i].SetActive(true);
                    IsFired = true;
                }
            }

            IsFired = false;
            // Subtracting 0.4 instead of zeroing keeps the leftover time, so ticks don't drift. If
            // both bullets are busy, the tick passes without a shot.
            shotDelta -= 0.4f;


        }
    }
}
