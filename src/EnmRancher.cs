/*
 * Creates one bullet from ballet at start and turns this enemy to face the player every frame. It
 * reactivates that same bullet every 4.5 s and destroys it with itself.
 */
using UnityEngine;

public class EnmRancher : MonoBehaviour
{
    [SerializeField]
    GameObject ballet;
    GameObject bullet;

    Transform myTra;
    Transform plaTra;
    float delta;
    // Start is called before the first frame update
    void Start()
    {
        myTra = transform;
        BattleSystem.Enemy3DCount++;
        plaTra = GameObject.FindGameObjectWithTag("Player").transform;
        bullet = Instantiate(ballet, myTra.position, new Quaternion(0,1,0,0));
        // A random 0 to 3 s head start makes the first shot come after 1.5 to 4.5 s.
        delta += Random.Range(0f, 3f);
    }

    // Update is called once per frame
    void Update()
    {
        delta += Time.deltaTime;
        if(delta >= 4.5f)
        {
            delta = 0;
            // SetActive(true) on an already active bullet changes nothing, so a bullet still in
            // flight keeps going.
            bullet.SetActive(true);
        }
        myTra.LookAt(plaTra);

    }
    private void OnDestroy()
    {
        Destroy(bullet);
    }
}
