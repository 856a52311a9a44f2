/*
 * Steps through a sprite sequence each time S is pressed: this renderer shows cells[n] and
 * yourRenderer shows cells[n+1], then the two cross-fade over about a second.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class opning : MonoBehaviour
{
    [SerializeField] Sprite[] cells;
    int cellCount;
    [SerializeField] SpriteRenderer yourRenderer;
    SpriteRenderer myRenderer;
    float fadeDelta;
    void Start()
    {
        myRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        // Once the last pair is shown, further presses do nothing.
        if (Input.GetKeyDown(KeyCode.S) && cellCount + 1 < cells.Length)
        {
            myRenderer.sprite = cells[cellCount];
            yourRenderer.sprite = cells[cellCount + 1];
            cellCount++;
            fadeDelta = 0;
        }
        // Both alphas start 0.1 ahead, so the fade is already partly done on the first frame, and
        // it stops updating once fadeDelta passes 1.
        if (fadeDelta <= 1)
        {
            fadeDelta += Time.deltaTime;
            yourRenderer.color = new Color(1, 1, 1, fadeDelta + 0.1f);
            myRenderer.color = new Color(1, 1, 1, Mathf.Lerp(1, 0, fadeDelta + 0.1f));
        }
    }
}
