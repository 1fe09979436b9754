using UnityEngine;

// Rotates the ship on a torque
// Positive values turn CCW
[System.Serializable]
public class SCThruster : ShipComponent {
    // Stats
    public float efficiency = 1;    // How much energy is required per unit of force

    // Set by code
    [HideInInspector] public float current_force;

    public SCThruster() {
        type = ShipComponentType.Thruster;
    }

    // Two-direction torque
    // Positive torque spins the ship CCW
    public virtual void torque(float desired_force) {
        float energy_needed = desired_force * efficiency;
        // Clamps to plus or minus stored energy, keeping the sign so either turn direction is
        // limited the same way.
        float energy_to_use = Mathf.Clamp(energy_needed, -ship.energy, ship.energy) / efficiency;
        // Input is scaled by Rad2Deg, about 57.3, before being applied as torque.
        ship.rigidbody().AddTorque(energy_to_use * Mathf.Rad2Deg);
        // Set volume by force
        current_force = energy_to_use;
        if(sound)
            sound.volume = Mathf.Clamp(Mathf.Abs(current_force) * Mathf.Rad2Deg / 10, 0, 1) * initial_volume;
        // Both directions cost energy, so the magnitude is charged.
        ship.energy -= Mathf.Abs(current_force) * efficiency;
    }
}
