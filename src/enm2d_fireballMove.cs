/*
 * Moves an enemy in repeated lunges at the player. Each cycle it waits, records the player's
 * position, eases toward that point over one second, then idles. Every frame it also turns to face
 * the player.
 */
using UnityEngine;

public class enm2d_fireballMove: MonoBehaviour
{
    private Transform myTra;
    private Transform plaTra;
    private Vector3 startPos, targetPos;

    private float MoveDelta = -1f;
    private bool IsMove = true;
    private bool IsRotate;

    private void Start()
    {
        myTra = transform;
        plaTra = GameObject.FindGameObjectWithTag("Player").transform;
        startPos = myTra.position;
        targetPos = plaTra.position;

        // The random offset puts MoveDelta between -4 and 0, so the first lunge comes after 1 to 5
        // seconds and separate enemies fall out of step.
        MoveDelta += (Random.value * 4f - 3f);

        // This starts IsRotate opposite to the current side, so the first Update writes the facing
        // rotation.
        if (myTra.position.x < plaTra.position.x)
        {
            IsRotate = true;
        }

        BattleSystem.Enemy2DCount++;
    }
    private void Update()
    {
        if (myTra.position.x > plaTra.position.x)
        {
            if (!IsRotate)
            {
                IsRotate = true;
                myTra.rotation = new Quaternion(0f, 1f, 0f, 0f);
            }
        }
        else
        {
            if (IsRotate)
            {
                IsRotate = false;
                myTra.rotation = Quaternion.identity;
            }
        }

        // The cycle runs from 0 to 4 seconds: below 1 waits, 1 to 2 lunges, above 2 idles.
        if (MoveDelta >= 4f)
        {
            MoveDelta = 0f;
        }
        else
        {
            MoveDelta += Time.deltaTime;
        }

        if (MoveDelta >= 1f)
        {
            if (!IsMove)
            {
                // The formula t = (MoveDelta - 1)^2 makes the move start slow; at 1.5, t is 0.25.
                // Past 2, Lerp clamps t to the target.
                myTra.position = Vector3.Lerp(startPos, targetPos, (MoveDelta - 1f) * (MoveDelta - 1f));
            }
            if (MoveDelta > 2f)
            {
                IsMove = true;
            }
            else
            {
                if (IsMove)
                {
                    // The first frame past 1 fixes both endpoints for the whole lunge.
                    IsMove = false;
                    startPos = myTra.position;
                    targetPos = plaTra.position;
                }
            }
        }
    }
}
