/*
 * Prewarms the particle effect on start and, for objects whose name contains "P01", stops emission
 * then deactivates the object.
 */
using UnityEngine;

public class ParticleTest : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // Simulates 40 seconds at once so the effect starts already running.
        particleEmitter.Simulate(40);

        if (name.Contains("P01"))
        {
            // Invoke finds these methods by name, so renaming them silently breaks both timers.
            Invoke("StopEmitting", 1f);
            Invoke("DisableObject", 9.9f);
        }
	}

    void StopEmitting()
    {
        particleEmitter.emit = false;
    }

    void DisableObject()
    {
        gameObject.SetActive(false);
    }
}
