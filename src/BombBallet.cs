/*
 * Drives a pooled bomb that flies from its spawn point to where the player stood when it was
 * enabled, explodes there, then resets and deactivates itself. Awake caches components and the
 * spawn position, and OnEnable re-targets and restarts the clock. Update runs the whole timeline
 * off LifeTime: flight until 1 s, an explosion collider until 2.5 s, and deactivation at 3 s, with
 * the sprite flashing faster the older it gets.
 */
using UnityEngine;

public class BombBallet : MonoBehaviour
{
    private Transform myTra;
    private Transform plaTra;
    private SpriteRenderer myRenderer;
    private SphereCollider mySphereCollider;
    private CapsuleCollider myCapsuleCollider;
    private ParticleSystem myParticle;

    private Vector3 firstPos;
    private Vector3 endPos;
    private float LifeTime;
    private float ChangeSpan;
    private bool IsExprotion = false;
    private bool IsColliderOn = false;
    private bool nowColor = false;

    private void Awake()
    {
        myTra = transform;
        myRenderer = GetComponent<SpriteRenderer>();
        mySphereCollider = GetComponent<SphereCollider>();
        myCapsuleCollider = GetComponent<CapsuleCollider>();
        myParticle = GetComponent<ParticleSystem>();

        plaTra = GameObject.FindGameObjectWithTag("Player").transform;
        firstPos = myTra.position;
        endPos = plaTra.position;
    }

    private void OnEnable()
    {
        // Captured here rather than each frame, so the bomb lands where the player was at launch
        // even if they move.
        endPos = plaTra.position;
        LifeTime = 0;

        if (!BattleSystem.Is2Dor3D)
        {
            myRenderer.sortingOrder = 1;
            myCapsuleCollider.height = 60;
        }
    }

    void Update()
    {
        LifeTime += Time.deltaTime;

        if (LifeTime >= 3)
        {
            myTra.position = firstPos;
            LifeTime = 0;
            myRenderer.enabled = true;
            IsExprotion = false;

            gameObject.SetActive(false);
        }

        if (LifeTime >= 2.5f)
        {
            if (IsColliderOn)
            {
                IsColliderOn = false;
                mySphereCollider.enabled = false;
            }
        }
        else if (LifeTime >= 1&&!IsExprotion)
        {
            IsExprotion = true;
            myTra.position = endPos;
            myRenderer.enabled = false;
            mySphereCollider.enabled = true;
            IsColliderOn = true;
            myParticle.Play();
        }

        if (ChangeSpan >= 0.05f)
        {
            if (!nowColor)
            {
                nowColor = true;
                myRenderer.color = Color.white;
            }
            else if (nowColor)
            {
                nowColor = false;
                myRenderer.color = Color.red;
            }
            ChangeSpan = 0;
        }
        // Scaling by LifeTime speeds up the flashing: at LifeTime 0.5 a colour swap takes 0.1 s,
        // and at 2 it takes 0.025 s.
        ChangeSpan += Time.deltaTime * LifeTime;

        if (!IsExprotion)
        {
            // The factor equals (1 - LifeTime) squared: 1 at launch (firstPos), 0.25 at 0.5 s and
            // 0 at 1 s (endPos), so the bomb starts fast and slows as it arrives.
            myTra.position = Vector3.Lerp(endPos, firstPos, LifeTime * LifeTime - 2 * LifeTime + 1);
        }
    }
}
