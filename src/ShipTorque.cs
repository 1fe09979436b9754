/*
 * Under player control, pushes the ship's angular velocity toward 91 degrees expressed in radians.
 * It requests torque in proportion to the angular velocity error and the ship's inertia.
 */
using UnityEngine;

[System.Serializable]
public class ShipTorque : MonoBehaviour {
    SimShipController sim_controller;

    public virtual void Awake() {
        sim_controller = GetComponent(typeof(SimShipController)) as SimShipController;
        if(!sim_controller) {
            Debug.Log("No SimShipController found!");
        }
    }

    public virtual void Start() {
        if(!sim_controller.register()) {
            Debug.Log("SimShipController registration failed!");
        }
    }

    public virtual void FixedUpdate() {
        ShipSimState simstate = sim_controller.get_simstate();
        ShipInfo ship = simstate.ship;

        if(simstate.player_control) {
            float vel_diff = 91 * Mathf.Deg2Rad - ship.angular_velocity;
            // Example: at rest with inertia 2, the error is about 1.588 rad and the request about
            // 1.588; the thruster then limits it by the available energy.
            float force = vel_diff * ship.inertia * 0.5f;
            ship.thruster.torque(force);
        }
    }
}
