/*
 * Advances this object's ParticleSystem by unscaled time each frame, so it plays while time is
 * paused.
 */
using UnityEngine;

public class UnscaledTimeParticle : MonoBehaviour {

    private void Update() {
        GetComponent<ParticleSystem>().Simulate(Time.unscaledDeltaTime, true, false);
    }
}
