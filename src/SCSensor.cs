/*
 * Casts a 2D ray at a bearing relative to the ship's nose and stores the hit distance, or the full
 * range on a miss, for ship code to read. Each pulse spends ship energy and compute and draws a
 * line along the ray; FixedUpdate hides the line once pulses stop.
 */
using UnityEngine;

// Returns the distance to the first object of interest along a pointing vector
[System.Serializable]
[RequireComponent (typeof(LineRenderer))]
public class SCSensor : ShipComponent {
    // Stats
    public float range = 100;
    public float energyPerPulse = 1;
    public float computePerPulse = 1;

    // Helpers
    public Material lineMaterial; // Set to any material to show lines on screen;

    // Set by code
    [HideInInspector] public float distance;
    [HideInInspector] public float bearing;
    LineRenderer line;
    float last_pulse_time;

    public SCSensor() {
        type = ShipComponentType.Sensor;
    }

    public virtual void Start() {
        line = GetComponent(typeof(LineRenderer)) as LineRenderer;
        line.SetVertexCount(2);
        line.GetComponent<Renderer>().material = lineMaterial;
        line.SetWidth(0.01f, 0.02f);
        line.enabled = false;
    }

    // Sets the bearing and distance
    public virtual void pulse(float angle) {
        // A pulse that cannot pay both costs changes nothing, so distance and bearing keep their
        // previous values.
        if(ship.energy >= energyPerPulse && ship.compute >= computePerPulse) {
            line.enabled = true;
            last_pulse_time = Time.fixedTime;
            ship.energy -= energyPerPulse;
            ship.compute -= computePerPulse;
            bearing = angle;
            distance = range;
            Vector2 vector2 = ship.rotate_vector(transform.up, angle);
            RaycastHit2D hit;
            // The ray starts 2.5 units out and is shortened by the same amount, so it still ends
            // at range; a hit adds the offset back.
            float offset = 2.5f;
            Vector2 start_point = transform.position + (Vector3)vector2 * offset;
            float check_distance = range - offset;
            hit = Physics2D.Raycast(start_point, vector2, check_distance);
            if(hit.collider != null)
                distance = hit.distance + offset;
            line.SetPosition(0, transform.position);
            line.SetPosition(1, transform.position + (Vector3)vector2 * distance);

            if(sound) {
                sound.volume = initial_volume;
                sound.pitch = 1 - distance / range * 0.3f;
            }
        }
    }

    public virtual void FixedUpdate() {
        // With a 0.02 s fixed step, the line and sound turn off once 0.04 s pass without a pulse.
        if(Time.fixedTime - last_pulse_time > Time.fixedDeltaTime * 2) {
            line.enabled = false;
            if(sound)
                sound.volume = 0;
        }
    }
}
