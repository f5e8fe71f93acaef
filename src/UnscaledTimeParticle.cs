/*
 * Plays a ParticleSystem on unscaled time, so it keeps animating while Time.timeScale is 0. DoPlay
 * turns on manual simulation and starts a real-time timer for the system's main duration. Update
 * advances the effect each frame until DoStop clears the flag.
 */
using System.Collections;
using UnityEngine;

public class UnscaledTimeParticle : MonoBehaviour
{
    public bool autoPlay;

    ParticleSystem particle;
    bool isPlaying;

    private void Awake()
    {
        particle = GetComponent<ParticleSystem>();
    }

    void Start()
    {
        if (autoPlay)
        {
            DoPlay();
        }
    }

    void Update()
    {
        if (particle && isPlaying)
        { 
            particle.Simulate(Time.unscaledDeltaTime, true, false); 
        }
    }

    public void DoPlay()
    {
        if (!isPlaying)
        {
            isPlaying = true;
            StartCoroutine(StopAfterRealtime(particle.main.duration));
        }

        // Passing restart as true rewinds the effect on every call, even if it is already playing.
        // The stop timer keeps its first deadline.
        particle.Simulate(Time.unscaledDeltaTime, true, true);
    }

    // Waits in real time, as the effect may play while Time.timeScale is 0.
    IEnumerator StopAfterRealtime(float seconds)
    {
        yield return new WaitForSecondsRealtime(seconds);
        DoStop();
    }
    public void DoStop()
    {
        isPlaying = false;
        particle.Stop();
    }
}
