using UnityEngine;

/// <summary>
/// Darkens the screen in the final seconds of a timed wait, then moves to the next stage.
/// </summary>
public class ConnectScene : MonoBehaviour
{
    SceneController scene;
    SpriteRenderer myRendrer;
    float waitDelta = -0.5f;
    // Start is called before the first frame update
    void Start()
    {
        SceneController.SpecialRestart = false;
        scene = GetComponent<SceneController>();
        myRendrer = transform.GetChild(0).GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Runs at half speed from -0.5, so the scene change at 10 comes about 21 seconds after
        // start.
        waitDelta += Time.deltaTime * 0.5f;
        if(waitDelta >= 10f) scene.GotoNextStage();
        // The fade starts at waitDelta 8 and reaches full black at 10, about 4 real seconds.
        myRendrer.color = new Color(0f, 0f, 0f, Mathf.Lerp(0f, 1f, (waitDelta - 8f) * 0.5f));
    }
}
