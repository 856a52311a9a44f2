/*
 * Slides the boss health bar into place over about a second and shrinks its fill by one point on
 * each Damage call.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossHPSystem : MonoBehaviour
{
    private RectTransform bossHpTra;
    private Image hpGauge;
    private float Firstdelta = 0f;
    
    public float HitPoint = 5000f;
    private float MaxHitPoint;
    // Start is called before the first frame update
    void Start()
    {
        // The inspector value of HitPoint becomes the full-gauge reference; with 5000, one Damage
        // leaves a fill of 4999/5000 = 0.9998.
        MaxHitPoint = HitPoint;
        bossHpTra = GameObject.Find("bossHp").GetComponent<RectTransform>();
        hpGauge = bossHpTra.GetChild(0).GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if(Firstdelta <= 1f)
        {
            Firstdelta += Time.deltaTime;
            bossHpTra.anchoredPosition = Vector2.Lerp(new Vector2(0f,50f),new Vector2(0f,0f), Mathf.SmoothStep(0f, 1f, Firstdelta));
        }
    }

    public void Damage()
    {
        HitPoint -= 1f;
        hpGauge.fillAmount = HitPoint / MaxHitPoint;
    }
}
