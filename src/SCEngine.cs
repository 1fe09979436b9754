using UnityEngine;

// Thrusts the ship along our nose
[System.Serializable]
public class SCEngine : ShipComponent {
    // Stats
    public float maxThrust = 100;      // Max thrust, in Newtons
    public float efficiency = 1;       // How much energy is required per unit of thrust

    // Set by code
    [HideInInspector] public float current_thrust;

    public SCEngine() {
        type = ShipComponentType.Engine;
    }

    // Applies a thrust vector to the rigidbody
    public virtual void thrust(float desired_thrust) {
        // Negative requests give zero thrust, so the engine only ever pushes along transform.up.
        float actual_thrust = Mathf.Clamp(desired_thrust, 0, maxThrust);
        float energy_needed = actual_thrust * efficiency;
        // Caps spending at the ship's stored energy, then converts back to thrust. Efficiency 2,
        // request 50, energy 40: needs 100, spends 40, pushes 20.
        float energy_to_use = Mathf.Clamp(energy_needed, 0, ship.energy) / efficiency;
        ship.rigidbody().AddForce(transform.up * energy_to_use);
        // Set volume by thrust
        current_thrust = energy_to_use;
        if(sound)
            sound.volume = current_thrust / maxThrust;
        ship.energy -= energy_to_use * efficiency;
    }
}
