/*
 * Slides this sprite along Z from 50 to -12 at its starting height while fading its alpha up to 1,
 * both driven by seconds accumulated in delta, and destroys the object after one second.
 */
using UnityEngine;

public class FrameRunner : MonoBehaviour
{
    Transform myTra;
    SpriteRenderer myRenderer;

    Color myColor;
    float FirstY;

    float delta;
    // Start is called before the first frame update
    void Start()
    {
        myTra = transform;
        myRenderer = GetComponent<SpriteRenderer>();

        myColor = myRenderer.color;
        FirstY = myTra.position.y;
    }

    // Update is called once per frame
    void Update()
    {
        delta += Time.deltaTime;

        myTra.localPosition = Vector3.Lerp(new Vector3(0f, FirstY, 50f), new Vector3(0f, FirstY ,-12f), delta);

        // The 1.1 factor makes the fade finish first: by delta 0.91 the color is already fully
        // opaque.
        myRenderer.color = Color.Lerp(myColor, new Color(myColor.r, myColor.g, myColor.b, 1f), delta * 1.1f);

        if(delta >= 1f)
        {
            Destroy(gameObject);
        }
    }
}
