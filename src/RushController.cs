/*
 * Spawns enemies in a scripted order driven by progressCount. Entry i fires once, when
 * enmProgress[i] equals progressCount. It places a pooled spot at enmData[i] and sets that spot's
 * copyObject from the w component. Progress rises as children of this transform disappear, so each
 * destroyed child can unlock the next wave.
 */
using UnityEngine;
using System.Collections.Generic;

public class RushController : MonoBehaviour
{
    [SerializeField] Vector4[] enmData;
    [SerializeField] int[] enmProgress;
    [SerializeField] GameObject[] enemys;
    Transform myTra;
    [SerializeField] GameObject enmSpot;
    List<GameObject> spots = new List<GameObject>();
    List<enmSpot> enmSpots = new List<enmSpot>();
    List<bool> IsEnmActives = new List<bool>();
    [SerializeField, Header("一度に出る敵の最大量")] int maxEnemyDagrass;
    int beforeChildCount;
    public int progressCount;
    int spotCount;
    void Start()
    {
        myTra = transform;
        // The spot pool holds maxEnemyDagrass objects and is reused round robin through spotCount.
        for (int i = 0; i < maxEnemyDagrass; i++)
        {
            spots.Add(Instantiate(enmSpot, myTra));
            enmSpots.Add(spots[i].GetComponent<enmSpot>());
        }
        for (int i = 0; i < enmProgress.Length; i++)
        {
            IsEnmActives.Add(false);
        }
    }
    private void Update()
    {
        for (int i = 0; i < enmProgress.Length; i++)
        {
            if (enmProgress[i] == progressCount && !IsEnmActives[i])
            {
                spots[spotCount].SetActive(true);
                // Converting the Vector4 to a position drops w, which only selects the enemy
                // prefab.
                spots[spotCount].transform.localPosition = enmData[i];
                // w is rounded up, so for example w 1.2 picks enemys[2].
                enmSpots[spotCount].copyObject = enemys[Mathf.CeilToInt(enmData[i].w)];
                IsEnmActives[i] = true;
                spotCount++;
                if (spotCount == maxEnemyDagrass)
                {
                    spotCount = 0;
                }
            }
        }
        // A drop in child count (a spawned enemy destroyed) counts as one progress step; when
        // several vanish in one frame, the rest are counted on the next frames.
        if (beforeChildCount > myTra.childCount)
        {
            progressCount++;
        }
        // For example, with 5 before and 3 now, progress goes up by 1 and the stored count becomes
        // max(4, 3) = 4. On the next frame 4 > 3 adds another step, and the stored count becomes
        // 3.
        beforeChildCount = Mathf.Max(beforeChildCount - 1, myTra.childCount);
    }
}
