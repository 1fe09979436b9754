/*
 * Under player control, drives the ship's y velocity toward velocity by asking the engine for
 * thrust in proportion to the speed error and the ship's mass.
 */
using UnityEngine;

[System.Serializable]
public class ShipSeekVelocity : MonoBehaviour {
    public float velocity = 1;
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
            // Example: velocity 1, velocity.y 0.4 and mass 10 give 6 N. SCEngine clamps a negative
            // request to zero, so this code never brakes.
            float vel_diff = velocity - ship.velocity.y;
            float force = vel_diff * ship.mass;
            ship.engine.thrust(force);
        }
    }
}
