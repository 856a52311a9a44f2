using UnityEngine;

/// <summary>
/// The second boss's own controller, beside its Both_attack. Each clasp drone (Both_tomegane) that
/// is destroyed raises progress, and each new value changes the attack phase.
/// </summary>
public class both : MonoBehaviour
{
    public int progress;
    Both_attack both_attack;
    int beforeProgress;

    // Start is called before the first frame update
    void Start()
    {
        both_attack = GetComponent<Both_attack>();
    }

    // Update is called once per frame
    void Update()
    {
        // Every value is handed on, even when two drones go in the same frame.
        while (beforeProgress < progress)
        {
            beforeProgress++;
            // The first two losses enter the two loops (StartLoop 0 and 1); each later one enters
            // the aimed phase, state 4 for the third and state 8 after it.
            if (beforeProgress <= 2)
            {
                both_attack.StartLoop(beforeProgress - 1);
            }
            else
            {
                both_attack.StartAimedPhase(beforeProgress - 3);
            }
        }
    }
}
