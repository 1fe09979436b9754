/*
 * Looks up the ship controller and its SimLaser on Awake and registers with the controller on
 * Start. While the ship is under player control, it calls fire with 0 on the laser every fixed
 * step.
 */
using UnityEngine;

[System.Serializable]
public class ShipFireLaser : MonoBehaviour {
    SimShipController sim_controller;
    SimLaser laser;

    public virtual void Awake() {
        sim_controller = GetComponent(typeof(SimShipController)) as SimShipController;
        if(!sim_controller) {
            Debug.Log("No SimShipController found!");
        }
        laser = GetComponent(typeof(SimLaser)) as SimLaser;
        if(!laser) {
            Debug.Log("No SimLaser found!");
        }
    }

    /// <summary>
    /// Registration runs in Start, so the Awake lookups have already filled sim_controller.
    /// </summary>
    public virtual void Start() {
        if(!sim_controller.register()) {
            Debug.Log("SimController registration failed!");
        }
    }

    public virtual void FixedUpdate() {
        ShipSimState simstate = sim_controller.get_simstate();
        ShipInfo ship = simstate.ship;

        if(simstate.player_control) {
            Vector2 nose = Vector2.up;
            Vector2 forward = sim_controller.rotate_vector(nose, ship.angular_velocity);
            laser.fire(0);
        }
    }
}
