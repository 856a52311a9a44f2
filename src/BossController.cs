/*
 * Runs a boss that fades in its health bar, bobs and spins its face, and tilts into a flat view
 * where two star emitters and a hit collider switch on. Update reads progressCount on the parent's
 * RushController: in phases 7, 17 and 29 it raises moveDelta toward 1 and asks BattleSystem for
 * one orthographic switch. BossHpDecreased is the damage entry point; at 500, 250 and 0 HP it
 * advances progressCount, calls ChangeOrthographic and sets IsRotate so Update winds moveDelta
 * back to 0. Start and OnDestroy keep BattleSystem.Enemy2DCount in step with this boss's lifetime.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossController : MonoBehaviour
{
    private Transform baseTra;
    private Transform faceTra;
    private Transform parentTra;

    private float rotateSpeed = 10;

    private Vector3 sinPos;
    private Vector3 introOffset;
    private GameObject colliderObject;

    private Transform BossHp;
    [SerializeField]
    private Transform star01;
    [SerializeField]
    private Transform star02;
    private BattleSystem battleSystem;
    private AudioSource myAudio;
    [SerializeField]
    private AudioClip damage;

    private Image myHpGauge;
    RushController rushController;

    private ParticleSystem myParticleSystem;
    private ParticleSystem myParticle2;
    private float startDelta;
    private float starSpeed = 1;

    [SerializeField]
    GameObject bossPar01;
    [SerializeField]
    GameObject bossPart02;
    private FrameSystem frameSystem;
    /// <summary>
    /// Starts at 750 to match the 750f divisor in BossHpDecreased; the thresholds 500, 250 and 0
    /// split the fight into three parts.
    /// </summary>
    private int MyHp = 750;

    private bool IsStart = false;
    private bool IsFaceRotate = true;
    /// <summary>
    /// Tilt progress, from 0 (flat-on) to past 1 (fully tilted); raised during phases 7, 17 and 29
    /// and lowered while IsRotate is set.
    /// </summary>
    public float moveDelta;
    private bool Is2D = false;
    private bool IsRotate = false;
    private int BeforeChildCount;

    private bool IsOrthographic;

    // Start is called before the first frame update
    void Start()
    {
        baseTra = transform;
        parentTra = baseTra.parent;
        // Relies on child order: index 0 is the spinning face and index 2 is the hit collider
        // object.
        faceTra = baseTra.GetChild(0);
        colliderObject = baseTra.GetChild(2).gameObject;
        myParticleSystem = star01.GetComponent<ParticleSystem>();
        myParticle2 = star02.GetComponent<ParticleSystem>();
        BossHp = GameObject.Find("bossHp").transform;
        battleSystem = GameObject.FindGameObjectWithTag("GameController").GetComponent<BattleSystem>();
        frameSystem = GameObject.FindGameObjectWithTag("GameController").GetComponent<FrameSystem>();
        rushController = parentTra.GetComponent<RushController>();
        myAudio = GetComponent<AudioSource>();
        myHpGauge = BossHp.GetChild(0).GetComponent<Image>();
        BattleSystem.Enemy2DCount++;
    }

    // Update is called once per frame
    void Update()
    {
        if (startDelta >= 1f)
        {
            if (!IsStart)
            {
                IsStart = true;
                bossPar01.GetComponent<ParticleSystem>().Play();
                bossPart02.GetComponent<ParticleSystem>().Play();
                BossHp.localPosition = Vector3.zero;
                myHpGauge.fillAmount = 1f;
            }
        }
        else
        {
            // Dividing by 3 stretches the intro to about three seconds; SmoothStep then eases the
            // gauge fill, the bar's slide down from y 50 and the boss's drop from 15 units above.
            startDelta += Time.deltaTime / 3f;
            myHpGauge.fillAmount = Mathf.SmoothStep(0f,1f, startDelta);
            BossHp.localPosition = Vector3.Lerp(new Vector3(0f, 50f, 0f), new Vector3(0f, 0f, 0f), Mathf.SmoothStep(0f, 1f, startDelta));
            introOffset = Vector3.Lerp(new Vector3(0f, 15f, 0f), new Vector3(0f, 0f, 0f), Mathf.SmoothStep(0f, 1f, startDelta));
        }


        if (IsFaceRotate)
        {
            faceTra.Rotate(0f, 15 * Time.deltaTime * rotateSpeed, 0f);
            // At 10.869565 per second the speed falls from 10 to 0 in about 0.92 s, and adding 10
            // when it goes negative restarts the ramp, giving repeated spin bursts.
            rotateSpeed -= Time.deltaTime * 10.869565f;

            if (rotateSpeed < 0f) rotateSpeed += 10;

            baseTra.localPosition = sinPos + introOffset;
            sinPos = new Vector3(0f, Mathf.Sin(Time.time) * 0.5f + 0.5f, 0f);
        }

        if (moveDelta <= 1f)
        {
            // The target quaternion is a fixed tilt about the x axis; Update snaps to the same
            // value once moveDelta passes 1.
            baseTra.rotation = Quaternion.Lerp(Quaternion.identity, new Quaternion(-0.258819f,0f,0f,0.9659259f),moveDelta);
        }
        else if (!Is2D)
        {
            colliderObject.SetActive(true);
            myParticleSystem.Play();
            myParticle2.Play();
            baseTra.rotation = new Quaternion(-0.258819f, 0f, 0f, 0.9659259f);
            Is2D = true;
        }
        else
        {
            // Both stars sway 5 units either side of x -9 and x 9 in the same phase; starSpeed,
            // raised at the HP thresholds, shortens the period.
            star01.localPosition = new Vector3(-9f + Mathf.Sin(Time.time * 0.5f * starSpeed) * 5f, 6f, 0.25f);
            star02.localPosition = new Vector3(9f + Mathf.Sin(Time.time * 0.5f * starSpeed) * 5f, 6f, 0.25f);
        }

        if (IsRotate)
        {
            // Rewinds the tilt after a threshold hit; reaching 0 clears Is2D, so the next tilt
            // phase runs the activation block again.
            moveDelta -= Time.deltaTime;
            if (moveDelta <= 0)
            {
                IsRotate = false;
                Is2D = false;
            }
        }

        switch (rushController.progressCount)
        {
            case 7:
            case 17:
            case 29:
                // The check comes before the addition, so moveDelta can overshoot 1 by one frame's
                // delta, and that overshoot is what lets the activation branch above run.
                if (moveDelta < 1f) moveDelta += Time.deltaTime;
                // IsOrthographic limits the camera switch to once per visit to these phases; any
                // other phase clears it.
                if (!IsOrthographic)
                {
                    battleSystem.ChangeOrthographic();
                    IsOrthographic = true;
                }
               
                break;
            default:
                IsOrthographic = false;
                break;
        }

        BeforeChildCount = parentTra.childCount;
    }

    public void BossHpDecreased()
    {
        // The fill is set before the decrement, so it shows HP as it was before this hit: the
        // first call shows 750/750 = 1.
        myHpGauge.fillAmount = MyHp / 750f;
        MyHp--;
        switch (MyHp)
        {
            case 500:
                myParticleSystem.Stop();
                myParticleSystem.Clear();
                myParticle2.Stop();
                myParticle2.Clear();
                // Advances the shared phase; if that leaves 7, 17 or 29, Update stops raising
                // moveDelta while IsRotate runs it back to 0.
                rushController.progressCount++;
                colliderObject.SetActive(false);
                IsRotate = true;
                // Speed rises by 0.25 here and by 0.5 at 250 HP, and is set back to 1 at 0 HP.
                Time.timeScale += 0.25f;
                battleSystem.ChangeOrthographic();
                starSpeed += 1;
                myAudio.PlayOneShot(damage);
                break;
            case 250:
                myParticleSystem.Stop();
                myParticleSystem.Clear();
                myParticle2.Stop();
                myParticle2.Clear();
                rushController.progressCount++;
                colliderObject.SetActive(false);
                IsRotate = true;
                Time.timeScale += 0.5f;
                battleSystem.ChangeOrthographic();
                starSpeed += 0.5f;
                myAudio.PlayOneShot(damage);
                break;
            case 0:
                myParticleSystem.Stop();
                myParticleSystem.Clear();
                myParticle2.Stop();
                myParticle2.Clear();
                rushController.progressCount++;
                colliderObject.SetActive(false);
                IsRotate = true;
                IsFaceRotate = false; Time.timeScale = 1f;
                battleSystem.ChangeOrthographic();
                // The final hit stops the parent's RushController, removes the HP bar and boss
                // particle objects, and starts the volume fade through FrameSystem.
                rushController.enabled = false;
                Destroy(BossHp.gameObject);
                Destroy(bossPar01);
                Destroy(bossPart02);
                frameSystem.DecreaseVolume();
                myAudio.PlayOneShot(damage);
                break;
        }
        if (MyHp <= 0)
        {
            GetComponent<Animator>().Play("boss_end", 0);
            Destroy(gameObject,2);
        }
    }

    private void OnDestroy()
    {
        BattleSystem.Enemy2DCount--;
    }
}
