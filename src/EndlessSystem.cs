/*
 * Runs the endless-mode loop. After a gap timer a gate appears and the current enemy wave is
 * removed; IntoTheGate starts an entry animation, and when it ends control returns and a new wave
 * from the current level's array spawns. IntoTheGate also counts gates toward the next speed or
 * level change, updates NumberCount, and keeps the score and the PlayerPrefs high score.
 * DecreaseVolume starts a two-second fade of the main audio source.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndlessSystem : MonoBehaviour
{
    [SerializeField]
    private BattleSystem battleSystem;
    [SerializeField]
    private GameObject[] Enemys01;
    [SerializeField]
    private GameObject[] Enemys02;
    [SerializeField]
    private GameObject[] Enemys03;
    [SerializeField]
    private Transform gateTra;
    private Transform playerTra;
    public bool CanMove = false;
    private AudioSource mainSource;
    [SerializeField]
    private NumberCount numberCount;

    private float intoTheGate_delta = 0f;
    /// <summary>
    /// Time since the last gate entry ended; the gate appears when this reaches 2, and it only
    /// grows while no entry is running.
    /// </summary>
    private float intoTheGate_span = 0f;
    public int Level = 0;
    [SerializeField]
    private Text score;
    private int frameCount;
    private int levelChangeSpan;
    /// <summary>
    /// Speed-ups done within the current level; the third change moves to the next level instead.
    /// </summary>
    private int HowManyChange;
    private int progress;
    private int HighScore;
    private bool Is_frameMove = false;
    private bool Isplayer_intoTheGate = false;
    private bool IsSetActive_gate = false;
    private bool IsvolRegulate = false;
    private bool IsEnd;
    [SerializeField]
    private float StartGateSpan = 6f;
    private float VolumeRegulate = 1f;
    // Start is called before the first frame update
    void Start()
    {
        HighScore = PlayerPrefs.GetInt("aaa");
        score.text = "Score:" + progress.ToString("000") + " High Score:" + HighScore.ToString("000");
        playerTra = GameObject.FindGameObjectWithTag("Player").transform;

        mainSource = Camera.main.GetComponent<AudioSource>();
        CanMove = true;
        // The int range excludes 8, so the first change comes after 4 to 7 gates.
        levelChangeSpan = Random.Range(4, 8);

        // Starting at 2 minus StartGateSpan makes the first gate appear after StartGateSpan
        // seconds: with 6, the timer runs from -4 up to 2.
        intoTheGate_span = -StartGateSpan+2f;
        Time.timeScale = 0.75f;
    }

    /// <summary>
    /// Holds the spawned wave so it can be destroyed when the next gate appears.
    /// </summary>
    GameObject enemyGroup;
    /// <summary>
    /// Added to the entry timings after a speed or level change, stretching that entry by 1.5 s;
    /// cleared when the entry finishes.
    /// </summary>
    float GateExtraTime = 0;
    void Update()
    {
        if (CanMove && !IsSetActive_gate && intoTheGate_span >= 2f && !gateTra.gameObject.activeInHierarchy)
        {
            IsSetActive_gate = true;      
            Destroy(enemyGroup);
            gateTra.gameObject.SetActive(true);
        }

        if (Isplayer_intoTheGate)
        {
            if (!IsEnd)
            {
                intoTheGate_delta += Time.deltaTime;
            }
            
            // For the first 1.2 s the player is pulled to the centre at 10 units per second while
            // shrinking and spinning.
            if (intoTheGate_delta <= 1.2f)
            {
                playerTra.position = Vector3.MoveTowards(playerTra.position, new Vector3(0f, 0f, 0.25f), 10f * Time.deltaTime);
                playerTra.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, intoTheGate_delta);
                playerTra.rotation *= Quaternion.AngleAxis(80*Time.deltaTime,Vector3.forward);
            }
            else if(!Is_frameMove)
            {
                if (!BattleSystem.Is2Dor3D)
                {
                    battleSystem.ChangeOrthographic();                    
                }
                Is_frameMove = true;
            }

            if (intoTheGate_delta >= 2.3f + GateExtraTime)
            {
                PlayerMove.player_CanMove = true;
                playerTra.GetComponent<Rigidbody>().useGravity = true;
                playerTra.localScale = Vector3.one;
                intoTheGate_delta = 0f;
                intoTheGate_span = 0f;

                gateTra.GetComponent<GateController>().IsShrink = true;
                Isplayer_intoTheGate = false;
                Is_frameMove = false;

                // The int Random.Range excludes its upper bound, so every wave in the level's array
                // can be chosen. A Level above 2 spawns nothing.
                switch (Level)
                {
                    case 0: enemyGroup = Instantiate(Enemys01[Random.Range(0, Enemys01.Length)]); break;
                    case 1: enemyGroup = Instantiate(Enemys02[Random.Range(0, Enemys02.Length)]); break;
                    case 2: enemyGroup = Instantiate(Enemys03[Random.Range(0, Enemys03.Length)]); break;
                }
                battleSystem.SpriteUpdate();
                GateExtraTime= 0;
            }
            else if (intoTheGate_delta >= 1.3f + GateExtraTime&&!IsEnd)
            {
                // From 1.3 s to 2.3 s (plus any extra time) the player is held at the centre and
                // grows back while spinning the other way.
                CanMove = false;
                IsSetActive_gate = false;
                playerTra.position = new Vector3(0f, 0f, 0.25f);
                playerTra.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, intoTheGate_delta - (1.3f+ GateExtraTime));
                playerTra.rotation *= Quaternion.AngleAxis(-40 * Time.deltaTime, Vector3.forward);
            }
        }
        else
        {
            intoTheGate_span += Time.deltaTime;
        }

        if (IsvolRegulate)
        {
            // Falls 0.5 per second, so a fade from 1 reaches 0 in two seconds.
            VolumeRegulate -= Time.deltaTime * 0.5f;
            mainSource.volume = VolumeRegulate;

            if (VolumeRegulate < 0f) IsvolRegulate = false;
        }

    }

    public void DecreaseVolume()
    {
        IsvolRegulate = true;
        VolumeRegulate = 1f;
    }

    public void IntoTheGate()
    {
        Isplayer_intoTheGate = true;
        battleSystem.SpriteUpdate();
        playerTra.GetComponent<Rigidbody>().useGravity = false;

        frameCount++;

        if (frameCount >= levelChangeSpan)
        {
            GateExtraTime += 1.5f;
            // Later changes come every 4 or 5 gates, since the int range excludes 6.
            levelChangeSpan = Random.Range(4, 6);
            frameCount = 0;

            if (Level < 2)
            {
                // Starting from 0.75, the first two changes raise the time scale to 1.0 and then
                // 1.25; the third moves up a level and resets speed and pitch to 1.
                if (HowManyChange <= 1)
                {

                    HowManyChange++;
                    numberCount.CountDown(1);
                    Time.timeScale += 0.25f;
                    mainSource.pitch += 0.25f;
                }
                else
                {
                    HowManyChange = 0;
                    Level++;
                    numberCount.CountDown(2);
                    Time.timeScale = 1f;
                    mainSource.pitch = 1f;
                }
            }
            else 
            {
                // At level 2, each change keeps adding 0.15 to speed and pitch.
                numberCount.CountDown(1);
                Time.timeScale += 0.15f;
                mainSource.pitch += 0.15f;
            }
        }
        else
        {
            numberCount.CountDown(0);
        }


        progress++;
        // Using >= means a tie also rewrites the stored value; scores are padded to three digits,
        // so 7 shows as 007.
        if(progress >= HighScore)
        {
            PlayerPrefs.SetInt("aaa", progress);
            PlayerPrefs.Save();
            HighScore = progress;
        }
        score.text = "Score:" + progress.ToString("000")+ " High Score:" + HighScore.ToString("000");
    }
}
