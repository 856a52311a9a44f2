/*
 * Creates three copies of Ballet as children, which it reuses as shots. At start it probes four
 * directions up to 5 units on layer 2, draws a line to the nearest surface and increments
 * BattleSystem.Enemy3DCount. Every 0.4 s, Update reactivates the first inactive copy at the
 * enemy's centre with a sound, and it spins the head child continuously.
 */
using UnityEngine;

public class enm_spotMove : MonoBehaviour
{
    /// <summary>
    /// This fixed pool of three limits how many shots can be active at once.
    /// </summary>
    GameObject[] chirdren = new GameObject[3];

    [SerializeField] AudioClip shotClip;
    [SerializeField] GameObject Ballet;

    AudioSource shotSource;
    EnemyHp enemyHp;

    LineRenderer myLine;
    Transform myTra, headTra;

    float shotDelta = -2;

    bool IsFired;

    void Start()
    {
        myLine = GetComponent<LineRenderer>();
        myTra = transform;
        headTra = myTra.GetChild(1);

        enemyHp = GetComponent<EnemyHp>();
        // Shot sounds play through the main camera's AudioSource instead of one on this object.
        shotSource = Camera.main.GetComponent<AudioSource>();

        for (int i = 0; i < chirdren.Length; i++)
        {
            // The copies are parented here, so a local position of zero puts each one at the
            // enemy's centre.
            chirdren[i] = Instantiate(Ballet, myTra.position, Quaternion.identity, myTra);
        }

        Vector3 direction = Vector3.zero;
        // Index 0 is down, 1 right, 2 up and 3 left. A distance of 50 marks a ray that hit
        // nothing.
        float[] distante = new float[4];

        float nearest = 0f;
        int nearestIndex = 0;

        for (int i = 0; i < 4; i++)
        {
            switch (i)
            {
                case 0 :
                    direction = -myTra.up;
                    break;

                case 1 :
                    direction = myTra.right;
                    break;

                case 2 :
                    direction = myTra.up;
                    break;

                case 3 :
                    direction = -myTra.right;
                    break;
            }

            Ray ray = new Ray(myTra.position, direction);

            distante[i] = 50f;

            if (Physics.Raycast(ray, out RaycastHit hit1, 5f, (1 << 2)))
            {
                // Odd indices are horizontal rays, so the gap is measured in x; even ones are
                // vertical and measured in y.
                if (i % 2 == 1)
                {
                    distante[i] = Mathf.Abs(hit1.point.x - myTra.position.x);
                }
                else
                {
                    distante[i] = Mathf.Abs(hit1.point.y - myTra.position.y);
                }
            }

            // Index 0 sets the starting value, and later rays replace it only if strictly closer,
            // so ties keep the earlier index. For example, down misses (50), right hits at 1.2 and
            // up at 3, so right wins with 1.2.
            if (i != 0)
            {
                if(distante[i] < nearest)
                {
                    nearestIndex = i;
                    nearest = distante[i];
                }
            }
            else
            {
                nearestIndex = i;
                nearest = distante[i];
            }
        }

        // If all four rays miss, nearest stays 50 and no line positions are set.
        if (nearest != 50f)
        {
            switch (nearestIndex)
            {
                case 0:
                    direction = -myTra.up;
                    break;

                case 1:
                    direction = myTra.right;
                    break;

                case 2:
                    direction = myTra.up;
                    break;

                case 3:
                    direction = -myTra.right;
                    break;
            }

            // The line starts 0.25 out from the centre in the chosen direction and ends at the
            // surface.
            myLine.SetPosition(0, myTra.position + (direction * 0.25f));
            myLine.SetPosition(1, myTra.position + (direction * nearest));
        }

        BattleSystem.Enemy3DCount++;
        // shotDelta starts at -2 plus a random value from 0 to 2, so the first shot comes 0.4 to
        // 2.4 seconds after start.
        shotDelta += Random.value * 2;
    }

    // Update is called once per frame
    void Update()
    {
        shotDelta += Time.deltaTime;

        // Subtracting 0.4 keeps leftover time, so the period holds steady. If all three copies are
        // active, the period passes without a shot.
        if (shotDelta >= 0.4f)
        {
            for (int i = 0; i < chirdren.Length; i++)
            {
                // IsFired stops the loop after one shot is launched in a tick.
                if (!IsFired)
                {
                    if (chirdren[i].activeInHierarchy == false)
                    {
                        shotSource.PlayOneShot(shotClip);
                        chirdren[i].transform.localPosition = Vector3.zero;
                        chirdren[i].SetActive(true);
                        IsFired = true;
                    }
                }
            }

            IsFired = false;
            shotDelta -= 0.4f;
        }

        // The head turns 25 degrees per second about its local Y axis.
        headTra.Rotate(0, 25f * Time.deltaTime, 0f);
    }
}
