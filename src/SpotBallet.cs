using UnityEngine;

/// <summary>
/// Bullet that flies from where it was enabled toward the player's position as it was on its first
/// update, and turns off after 3 s.
/// </summary>
public class SpotBallet : MonoBehaviour
{
    Transform plaTra;
    Transform myTra;
    SpriteRenderer myRenderer;
    CapsuleCollider capsuleCollider;

    Vector3 targetPos;
    Vector3 firstPos;

    int colorIndex = 0;
    float LifeTime = 0;
    void Awake()
    {
        plaTra = GameObject.FindGameObjectWithTag("Player").transform;
        myTra = transform;
        capsuleCollider = GetComponent<CapsuleCollider>();
        myRenderer = GetComponent<SpriteRenderer>();
        firstPos = myTra.position;
    }
   
    void OnEnable()
    {
        LifeTime = 0;
        firstPos = myTra.position;
        if (!BattleSystem.Is2Dor3D)
        {
            myRenderer.sortingOrder = 1;
            capsuleCollider.height = 60;
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        
        // LifeTime is 0 only on the first Update after OnEnable, so the target is fixed once for
        // each launch.
        if(LifeTime == 0) { targetPos = plaTra.position; }
        LifeTime += Time.deltaTime;
        if (LifeTime >= 3)
        {
            gameObject.SetActive(false);
        }

        // After the first cycle, case 2 sets colorIndex to 0 and the increment then makes it 1.
        // Magenta therefore shows only on the very first frame, and later frames alternate yellow
        // and cyan.
        switch (colorIndex)
        {
            case 0:
                myRenderer.color = Color.magenta;
                break;
            case 1:
                myRenderer.color = Color.yellow;
                break;
            case 2:
                myRenderer.color = Color.cyan;
                colorIndex = 0;
                break;
        }
        colorIndex++;
        // LifeTime/2 reaches the target at 2 s and keeps going unclamped, to 1.5 times the path at
        // 3 s.
        myTra.position = Vector3.LerpUnclamped(firstPos, targetPos, LifeTime / 2);

    }
}
