/*
 * Swings the first child back and forth about the axis it faced at start, by up to 200 degrees
 * either way. A random phase of 0 to 2 radians keeps copies out of step.
 */
using UnityEngine;

public class Enm_antena : MonoBehaviour
{
    

    Transform childTra;
    Vector3 firstForward;

    float randomPhase = 0;

    // Start is called before the first frame update
    void Start()
    {
        childTra = transform.GetChild(0);
        BattleSystem.Enemy3DCount++;
        firstForward = childTra.forward;
        randomPhase += Random.value * 2;
    }
    void Update()
    {
        childTra.rotation = Quaternion.AngleAxis(Mathf.Sin(Time.time * 3 + randomPhase) * 200, firstForward);
    }
    
}
