/*
 * Shows a screen-space HP bar that follows an enemy. OnEnable reads the target's EnemyHp to size
 * the bar from maxHp and places it at the target's position plus pivot. Each Update moves the bar,
 * shifts the inner bar with current HP and turns it grey while IsViewtiful is set. The bar also
 * resizes when HP changes. Once the target is destroyed the gauge deactivates itself, which
 * returns it to the pool as idle.
 */
using UnityEngine;
using UnityEngine.UI;

public class enemyHpGauge : MonoBehaviour
{
    public Transform tagetTra;
    Camera mainCam;
    EnemyHp targetEnemyHp;
    Image myImage;
    RectTransform myTra;
    RectTransform hpBar;
    Vector3 myPivot;
    int BeforeEnemyHp;
    bool IsViewtiful, IsChange;
    void Awake()
    {
        mainCam = Camera.main;
        myTra = GetComponent<RectTransform>();
        hpBar = myTra.GetChild(0).GetComponent<RectTransform>();
        myImage = hpBar.GetComponent<Image>();
        // The whole gauge is drawn at half scale.
        myTra.localScale = Vector2.one * 0.5f;
    }
    void OnEnable()
    {
        targetEnemyHp = tagetTra.GetComponent<EnemyHp>();
        // Width is two units per maximum HP, so 10 HP makes the bar 20 wide.
        myTra.sizeDelta = new Vector2(targetEnemyHp.maxHp * 2, 10);
        hpBar.sizeDelta = new Vector2(targetEnemyHp.maxHp * 2, 10);
        BeforeEnemyHp = targetEnemyHp.myHp;
        myPivot = targetEnemyHp.myPivot;
        Vector2 GaugePos = mainCam.WorldToScreenPoint(tagetTra.position + myPivot);
        myTra.position = GaugePos;
    }
    void Update()
    {
        // A destroyed Unity object compares equal to null, so this catches a target that has been
        // removed.
        if (tagetTra == null)
        {
            gameObject.SetActive(false);
            return;
        }
        Vector2 GaugePos = mainCam.WorldToScreenPoint(tagetTra.position + myPivot);
        myTra.position = GaugePos;
        float hp = targetEnemyHp.myHp;
        float maxHp = targetEnemyHp.maxHp;
        // hp / maxHp * maxHp reduces to current HP, so x = hp - maxHp; e.g. 6 of 10 HP
        // shifts the bar 4 left.
        hpBar.localPosition = new Vector2(hp / maxHp * maxHp - maxHp, 0);
        // IsChange records which colour was last applied, so the colour is set only on a change.
        // IsViewtiful is read after this check, so the colour follows one frame behind.
        if (!IsViewtiful)
        {
            if (IsChange)
            {
                myImage.color = Color.green;
                IsChange = false;
            }
        }
        else
        {
            if (!IsChange)
            {
                myImage.color = Color.gray;
                IsChange = true;
            }
        }
        IsViewtiful = targetEnemyHp.IsViewtiful;
        if (BeforeEnemyHp != targetEnemyHp.myHp)
        {
            UpdateHpGauge();
            BeforeEnemyHp = targetEnemyHp.myHp;
        }
    }

    void UpdateHpGauge()
    {
        float hp = targetEnemyHp.myHp;
        // Two units per HP point, so 6 HP gives a width of 12.
        hpBar.sizeDelta = new Vector2(hp * 2, 10);
    }
}
