/*
 * Moves a 2D enemy around a closed path of movePoint positions and draws a line from it to
 * both_Tra every frame. It needs at least one point in movePoint. On destruction it raises
 * progress on the both component of both_Tra, and on start it adds itself to
 * BattleSystem.Enemy2DCount.
 */
using System.Collections.Generic;
using UnityEngine;

public class Both_tomegane : MonoBehaviour
{
    public Transform both_Tra;
    private LineRenderer myLine;
    
    public List<Vector3> movePoint = new List<Vector3>();

    public float moveSpeed = 2.0f;

    private Transform myTra;

    private float moveDelta;
    private int moveCount;
    // Start is called before the first frame update
    void Start()
    {
        BattleSystem.Enemy2DCount++;
        myTra = transform;
        myLine = GetComponent<LineRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // With the default moveSpeed of 2, moveDelta reaches 1 after 1 s, so each leg takes 1 s.
        moveDelta += Time.deltaTime * moveSpeed * 0.5f;

       

        myLine.SetPositions(new Vector3[]{ myTra.localPosition,both_Tra.localPosition });
        
        if (moveCount + 1 != movePoint.Count)
        {
            // Lerp starts from the current position, not the leg's start, so the motion eases in.
            // At the end the position is snapped exactly onto the point.
            myTra.localPosition = Vector3.Lerp(myTra.localPosition, movePoint[moveCount + 1], moveDelta);
            if (moveDelta >= 1)
            {
                moveDelta = 0;
                
                myTra.localPosition = movePoint[moveCount + 1];
                moveCount++;
            }
        }
        else
        {
            // After the last point the path closes back to movePoint[0] and starts over.
            myTra.localPosition = Vector3.Lerp(myTra.localPosition, movePoint[0], moveDelta);
            if (moveDelta >= 1)
            {
                moveDelta = 0;

                myTra.localPosition = movePoint[0];
                moveCount = 0;
            }
        }
        
    }
    

    private void OnDestroy()
    {
        both_Tra.GetComponent<both>().progress++;
    }
}
