/*
 * Acts as a two-second spawn marker: it creates copyObject at its own x and y under its parent,
 * then deactivates itself.
 */
using UnityEngine;

public class enmSpot : MonoBehaviour
{
    public GameObject copyObject;

    private Transform myTra;
    private Transform parentTra;

    private float deathDelta;

    private void Awake()
    {
        myTra = transform;
        parentTra = myTra.parent;
    }
    private void OnEnable()
    {
        // Resetting here restarts the countdown whenever the marker is enabled again.
        deathDelta = 0f;
    }
    private void Update()
    {
        deathDelta += Time.deltaTime;
        if (deathDelta >= 2f)
        {
            Instantiate(copyObject, new Vector3(myTra.position.x, myTra.position.y, 0.25f), Quaternion.identity, parentTra);
            gameObject.SetActive(false);
        }
    }
}
