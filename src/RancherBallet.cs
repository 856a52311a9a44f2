/*
 * Launches one bullet that speeds up and homes on the player for 2.2 s, flies straight on, and
 * turns itself off at 4 s so its owner can reactivate it. Each activation restores the start
 * position and rotation saved in Awake.
 */
using UnityEngine;

public class RancherBallet : MonoBehaviour
{
    Transform myTra;
    Transform childTra;
    Transform plaTra;

    Vector3 startPos;

    float Speed = 0.5f;
    float delta;
    private void Awake()
    {
        myTra = transform;
        childTra = myTra.GetChild(0);
        plaTra = GameObject.FindGameObjectWithTag("Player").transform;
        startPos = myTra.localPosition;
    }
    void OnEnable()
    {
        myTra.localPosition = startPos;
        // The same half-turn about y that the spawning code in EnmRancher uses.
        myTra.rotation = new Quaternion(0, 1, 0, 0);
        childTra.rotation = Quaternion.identity;
        delta = 0;
        if (!BattleSystem.Is2Dor3D)
        {
            // In 3D mode the child's capsule is lengthened to 30.
            childTra.GetComponent<CapsuleCollider>().height = 30;
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        delta += Time.deltaTime;
        // The speed grows linearly: 0.5 at launch, 4.9 at 2.2 s and 8.5 at 4 s.
        Speed = delta * 2 + 0.5f;
        myTra.Translate(0, 0 , Speed * Time.deltaTime);
        if (delta <= 2.2f)
        {
            
            // Turns toward the player at a rate of 10 × deltaTime per frame. The child's world
            // rotation is held at identity while the parent turns.
            myTra.rotation = Quaternion.Slerp(myTra.rotation, Quaternion.LookRotation(plaTra.position - myTra.localPosition), 10 * Time.deltaTime);
            childTra.rotation = Quaternion.identity;
        }
        if(delta >= 4)
        {
            gameObject.SetActive(false);
        }
        
    }
    
}
