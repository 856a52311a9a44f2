using UnityEngine;

/// <summary>
/// Loops through cells, one every span seconds.
/// </summary>
public class SimpleAnim : MonoBehaviour
{
    public float span = 0.2f;
    [SerializeField]
    private Sprite[] cells;
    SpriteRenderer myRend;
    float delta;
    int  cellIndex;

    // Start is called before the first frame update
    void Start()
    {
        myRend = GetComponent<SpriteRenderer>();

        
    }

    // Update is called once per frame
    void Update()
    {
        

        delta += Time.deltaTime;

        if (delta >= span)
        {
            // Resetting to zero drops the overshoot, so the real period is slightly longer than
            // span.
            delta = 0;

            cellIndex++;

            if (cellIndex >= cells.Length)
            {
                cellIndex = 0;
            }

            // The first cell shown is index 1; cells must not be empty.
            myRend.sprite = cells[cellIndex];
        }

    }
}
