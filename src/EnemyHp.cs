using UnityEngine;

/// <summary>
/// Holds an enemy's hit points, updates the live enemy count for its view on death, and attaches a
/// pooled HP gauge.
/// </summary>
public class EnemyHp : MonoBehaviour
{
    [Header("falseだと2D、trueだと3D")]
    [SerializeField] bool Is3D = false;
    [SerializeField] bool UseHpGauge = true;
    public int maxHp = 10;
    public int myHp = 10;
    public Vector3 myPivot;
    public bool IsViewtiful;

    GameObject hpGaugePool;

    bool IsHpOn;
    // Start is called before the first frame update
    void Start()
    {
        hpGaugePool = GameObject.FindGameObjectWithTag("EnemyHpGauge");
        if (Is3D == false)
        {

            if (UseHpGauge == true)
            {
                hpGaugePool.GetComponent<ObjectPool>().ActivePoolObj(transform);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The count drops and the enemy is destroyed on the first frame its HP is zero or below.
        if (myHp <= 0)
        {
            if (Is3D == false)
            {
                BattleSystem.Enemy2DCount--;
            }
            else
            {
                BattleSystem.Enemy3DCount--;
            }
            Destroy(this.gameObject);
        }

        // A 3D enemy's gauge is requested once, on the first frame the 3D view is active.
        if (IsHpOn == false && Is3D == true && UseHpGauge == true)
        {
            if (BattleSystem.Is2Dor3D == false)
            {
                HpGaugeOn();
                IsHpOn = true;
            }
        }

    }


    public void HpGaugeOn()
    {
        hpGaugePool.GetComponent<ObjectPool>().ActivePoolObj(transform);
    }

    public void HpDecreased(int damage)
    {
        // While IsViewtiful is set, damage is ignored.
        if (IsViewtiful == false)
        {
            myHp -= damage;

        }
    }
}
