/*
 * Gathers the ParticleSystem of each child at Start and applies speed, stop or emission-rate
 * changes to those whose GameObject is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticlesController : MonoBehaviour
{
    int particleCount;
    List<ParticleSystem> myParticles = new List<ParticleSystem>();
    void Start()
    {
        Transform myTra = transform;
        // The child count is taken once, so children added after Start are never included.
        particleCount = myTra.childCount;
        for (int i = 0; i < particleCount; i++)
        {
            myParticles.Add(myTra.GetChild(i).GetComponent<ParticleSystem>());
        }
    }
    public void particleSpeedChange(float speed)
    {
        for (int i = 0; i < particleCount; i++)
        {
            if (myParticles[i].gameObject.activeSelf)
            {
                // The main and emission modules are handles, so writing through the local copy
                // still changes the system.
                var main = myParticles[i].main;
                main.simulationSpeed = speed;
            }
        }
    }
    public void particleStop()
    {
        for (int i = 0; i < particleCount; i++)
        {
            if (myParticles[i].gameObject.activeSelf)
            {
                // Stopping deactivates the GameObject, so later speed and density calls skip it
                // until something re-enables it.
                myParticles[i].gameObject.SetActive(false);
            }
        }
    }
    public void particleDencity(float dencity)
    {
        for (int i = 0; i < particleCount; i++)
        {
            if (myParticles[i].gameObject.activeSelf)
            {
                var emission = myParticles[i].emission;
                emission.rateOverTime = dencity;
            }
        }
    }
}
