/*
 * Emits a stream of Frame copies during a fixed window. delta starts at -10, so the 6.5 to 13
 * window runs from 16.5 to 23 seconds after the object starts. Each copy is placed at z = 50, with
 * its height following a sine wave of amplitude 3. The copies are tinted yellow, magenta and cyan
 * in turn, each with zero alpha.
 */
using UnityEngine;

public class Round_and_Round : MonoBehaviour
{
    [SerializeField]
    private GameObject Frame;
    float delta = -10;
    float spawnDelta;
    GameObject go;
    int SwithCount;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        delta += Time.deltaTime;

        if (delta>=6.5f && delta<=13)
        {
            spawnDelta += Time.deltaTime;

            // Resetting to 0 instead of subtracting drops the remainder, so at most one copy
            // spawns per frame and fewer spawn at low frame rates.
            if(spawnDelta>=0.05f)
            {
                spawnDelta = 0;

                switch (SwithCount)
                {
                    case 0:

                        go = Instantiate(Frame, new Vector3(0, Mathf.Sin(delta-5.5f)*3, 50), Quaternion.identity);
                        go.GetComponent<SpriteRenderer>().color = new Color(1, 1, 0, 0);
                        break;
                    case 1:

                        go = Instantiate(Frame, new Vector3(0, Mathf.Sin(delta-5.5f)*3, 50),Quaternion.identity);
                        go.GetComponent<SpriteRenderer>().color = new Color(1, 0, 1, 0);
                        break;
                    case 2:

                        go = Instantiate(Frame, new Vector3(0, Mathf.Sin(delta-5.5f)*3, 50),Quaternion.identity);
                        go.GetComponent<SpriteRenderer>().color = new Color(0, 1, 1, 0);
                        break;
                }

                if (SwithCount == 2)
                {
                    SwithCount = 0;
                }else
                {
                    SwithCount++;
                }


            }
            
        }
    }

}
