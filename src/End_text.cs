/*
 * Clears the save on start, then shows the entries of Words one by one every span seconds, and
 * reveals the button and cursor once ten have been shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class End_text : MonoBehaviour
{
    private Text myText;
    [SerializeField]
    private string[] Words;
    [SerializeField]
    private GameObject button;
    [SerializeField]
    private float span = 3f;
    private float delta = 0f;
    int Count = 0;
    [SerializeField]
    SceneController scene;
    // Start is called before the first frame update
    void Start()
    {
        myText = GetComponent<Text>();
        scene.ClearSave();
    }

    // Update is called once per frame
    void Update()
    {
        if (Count != Words.Length)
        {
            delta += Time.deltaTime;
            if(delta >= span)
            {
                myText.text = Words[Count];
                Count++;
                if(Count == 10)
                {
                    button.SetActive(true);
                    Cursor.visible = true;
                }
                // Subtracting span instead of zeroing carries over each frame's overshoot, so the
                // timing does not drift.
                delta -= span;
            }
        }
    }
}
