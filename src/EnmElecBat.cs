/*
 * Moves a 2D flying enemy straight toward the player at speed, with a small vertical wobble added
 * every frame. A boss instance spawns 2 child copies at start and then one more every 2 s, up to 5
 * more, each within 1 unit of itself. On destruction a boss removes its children. A non-boss
 * lowers Enemy2DCount only when its EnemyHp is still above zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnmElecBat : MonoBehaviour
{
    [SerializeField]
    bool IsBoss;
    [SerializeField]
    GameObject child;
    
    [SerializeField]
    float speed = 1;

    Transform myTra;
    Transform plaTra;

    float createDelta = 0;
    int countCreate;

    List<GameObject> children = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        BattleSystem.Enemy2DCount++;
        myTra = transform;
        plaTra = GameObject.FindGameObjectWithTag("Player").transform;
        if (IsBoss)
        {
            for(int i = 0; i < 2; i++)
            {
                children.Add(Instantiate(child, new Vector3(myTra.localPosition.x + Random.Range(-1f, 1), myTra.localPosition.y + Random.Range(-1f, 1f)), Quaternion.identity));

            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        float sin = Mathf.Sin(Time.time * 8);
        // sin/60 keeps the wobble within ±1/60 unit per frame. It is added after MoveTowards.
        Vector3 SinVec = new Vector3(0, sin/60, 0);
        

        myTra.localPosition = Vector3.MoveTowards(myTra.localPosition, plaTra.position, Time.deltaTime * speed) + SinVec;
        
        // countCreate caps the timed spawns at 5, so a boss has at most 7 children in total.
        if(IsBoss && countCreate < 5)
        {
            createDelta += Time.deltaTime;
            if(createDelta >= 2)
            {
                children.Add(Instantiate(child, new Vector3(myTra.localPosition.x + Random.Range(-1f, 1), myTra.localPosition.y + Random.Range(-1f, 1f)), Quaternion.identity));
                createDelta = 0;
                countCreate++;
            }
        }
        
    }

    private void OnDestroy()
    {
        if (IsBoss)
        {
            for(int i = 0; i < children.Count; i++)
            {
                Destroy(children[i]);
            }
        }
        else
        {
            // Lowers the count only for a bat removed while its hp is above zero.
            if(GetComponent<EnemyHp>().myHp > 0)
            {
                BattleSystem.Enemy2DCount--;
            }
           
        }
    }
}
