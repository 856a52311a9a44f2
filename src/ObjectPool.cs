/*
 * Keeps a fixed pool of HP gauge objects under this transform and hands the first idle one to a
 * target enemy.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour
{
    List<GameObject> children = new List<GameObject>();
    Transform myTra;
    [SerializeField] GameObject poolObject;
    [SerializeField] int Number;
    void Start()
    {
        myTra = transform;
        for (int i = 0; i < Number; i++)
        {
            children.Add(Instantiate(poolObject,myTra));
        }
    }
    public void ActivePoolObj(Transform targetTra)
    {
        // If every pooled gauge is already active, the request is dropped.
        for (int i = 0; i < Number; i++)
        {
            if(!children[i].activeSelf)
            {
                // The target must be set before SetActive, because the gauge's OnEnable reads it
                // immediately.
                children[i].GetComponent<enemyHpGauge>().tagetTra = targetTra;
                children[i].SetActive(true);
                break;
            }
        }
    }
}
