/*
 * Counts down a number and shows it as two digit sprites, with an optional icon beside them. Start
 * caches three child renderers by index, so it must run before CountDown is called. Each CountDown
 * lowers Count by one, splits it into tens and ones with GetPointDigit, and updates the sprites.
 * It also places the whole display at a height that depends on BattleSystem.Is2Dor3D.
 */
using UnityEngine;

public class NumberCount : MonoBehaviour
{
    //////////////////カウント数///////////////////
    public int Count = 100;
    //////////////////数字の画像///////////////////
    [SerializeField] Sprite[] numbers = new Sprite[10];
    //////////////////画像を紐付け///////////////////
    [SerializeField] Sprite speed;
    [SerializeField] Sprite level;
    Transform myTra;
    //////////////////数字の各画像///////////////////
    SpriteRenderer tensRenderer;
    SpriteRenderer onesRenderer;
    //////////////////速度の画像///////////////////
    SpriteRenderer typeRenderer;

    void Start()
    {
        myTra = transform;
        // Children are looked up by position: child 0 is the tens digit, child 1 the ones digit
        // and child 2 the icon, so the hierarchy order must match.
        tensRenderer = transform.GetChild(0).GetComponent<SpriteRenderer>();
        onesRenderer = transform.GetChild(1).GetComponent<SpriteRenderer>();
        typeRenderer = transform.GetChild(2).GetComponent<SpriteRenderer>();
    }
    public void CountDown(int Type = 0)
    {
        Count--;
        // For example, Count 57 gives tens 5 and ones 7.
        int tens = GetPointDigit(Count, 2);
        int ones = GetPointDigit(Count, 1);
        if (tens > 0)
        {
            tensRenderer.sprite = numbers[tens];
        }
        else
        {
            // Once the tens digit is zero or below, the ones sprite is moved to z = 10 and is not
            // moved back, even if Count later rises.
            onesRenderer.transform.localPosition = new Vector3(0, 0, 10);
            tensRenderer.sprite = null;
        }
        if (BattleSystem.Is2Dor3D)
        {
            myTra.localPosition = new Vector3(0, 4.4f, 0);
        }
        else
        {
            myTra.localPosition = new Vector3(0, 3.4f, 0);
        }
        // At Count -1 the ones digit is -1, because the C# remainder keeps the sign, so this check
        // keeps a negative index out of numbers.
        if (Count < 0)
        {
            onesRenderer.sprite = null;
        }
        else
        {
            onesRenderer.sprite = numbers[ones];
        }
        // Any Type other than 0, 1 or 2 leaves the previous icon in place.
        switch (Type)
        {
            case 0:
                typeRenderer.sprite = null;
                break;
            case 1:
                typeRenderer.sprite = speed;
                break;
            case 2:
                typeRenderer.sprite = level;
                break;
        }

    }
    /// <summary>
    /// Divides by 10^(digit-1) in float, truncates, then keeps the last digit. For num 57 and digit
    /// 2, 57/10 = 5.7 truncates to 5, and 5 % 10 = 5. Only two digits are shown, so 123 would
    /// display as 2 and 3.
    /// </summary>
    int GetPointDigit(int num, int digit)
    {
        return (int)(num / (Mathf.Pow(10, (digit - 1)))) % 10;
    }
}
