using UnityEngine;

public class enm_keeper : MonoBehaviour
{
    Transform myTra;
    Transform plaTra;
    Transform parentTra;

    /// <summary>
    /// Quarter turn in radians, so Sin(attack_delta * harfPI) reaches its peak when attack_delta is
    /// 1.
    /// </summary>
    float harfPI = 1.5707964f;
    float attack_delta;
    float moveScale = 2f;

    CapsuleCollider myCollider;
    EnemyHp enemyHp;

    bool IsAttack, IsHpOn;

    // Start is called before the first frame update
    void Start()
    {
        myTra = transform;

        parentTra = myTra.parent;
        myCollider = parentTra.GetComponent<CapsuleCollider>();
        enemyHp = parentTra.GetComponent<EnemyHp>();

        plaTra = GameObject.FindGameObjectWithTag("Player").transform;

        BattleSystem.Enemy3DCount++;
    }

    // Update is called once per frame
    void Update()
    {
        if (!IsAttack)
        {
            // Squared distance, so the chase stops once the player is within about 3.87 units
            // (sqrt 15).
            if ((myTra.position - plaTra.position).sqrMagnitude >= 15f)
            {
                parentTra.position += myTra.forward * Time.deltaTime * 2f;

                // The parent moves along this child's forward, so turning the child steers the
                // whole enemy.
                myTra.localRotation = Quaternion.Slerp(myTra.localRotation, Quaternion.LookRotation(plaTra.position - myTra.position, myTra.forward), 0.6f);
            }
            else
            {
                attack_delta = 0f;
                moveScale = 2f;
                IsAttack = true;
            }
        }
        else
        {
            // At 1.5 per second the attack lasts about 1.33 seconds (attack_delta 0 to 2).
            attack_delta += Time.deltaTime * 1.5f;

            if (attack_delta >= 1f)
            {
                // Past the peak, moveSpeed is still negative and moveScale is negative, so a small
                // backing-off becomes a fast lunge toward where it faces.
                moveScale = -20f;
            }
            if (attack_delta >= 2f)
            {
                IsAttack = false;
            }

            // Sin runs 0 to 1 and back to 0 over attack_delta 0 to 2; negated, it backs away while
            // moveScale is 2.
            float moveSpeed = -Mathf.Sin(attack_delta * harfPI);

            parentTra.position += myTra.forward * Time.deltaTime * moveSpeed * moveScale;
        }

        // The HP gauge and collider switch on once, the first frame the game is in 3D mode.
        if (!IsHpOn && !BattleSystem.Is2Dor3D)
        {
            enemyHp.HpGaugeOn();
            myCollider.enabled = true;
            IsHpOn = true;
        }
    }
}
