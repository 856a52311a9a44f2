/*
 * Chases the Player-tagged object, bobbing and flapping its first two children as wings from one
 * sine wave; Start must cache these transforms first.
 */
using UnityEngine;

public class enm_handbat : MonoBehaviour
{
    [SerializeField]
    private float speed=1f;
    private Transform   myTra;
    private Transform   lefiwing;
    private Transform   rightwing;
    private Transform   plaTra;
    private void Start()
    {
        BattleSystem.Enemy2DCount++;
        myTra   =transform;
        lefiwing=myTra.GetChild(0);
        rightwing=myTra.GetChild(1);
        plaTra  =GameObject.FindGameObjectWithTag("Player").transform;
    }
    private void Update()
    {
        float   sin         =Mathf.Sin(Time.time*8);
        Vector3 bob         =new Vector3(0,sin/60,0);
        // The bob is added to the moved position and stored, so it builds up across frames instead
        // of being a fixed offset.
        myTra.position      =Vector3.MoveTowards(myTra.position,plaTra.position,Time.deltaTime*speed)+bob;
        // Each wing swings 20 degrees around ±60, mirrored so both flap together.
        lefiwing.localRotation      =Quaternion.AngleAxis(-60+(sin*20),Vector3.forward);
        rightwing.localRotation     =Quaternion.AngleAxis( 60+(sin*-20),Vector3.forward);
    }
}
