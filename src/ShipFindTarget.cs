/*
 * Under player control, sweeps the sensor one degree per fixed step and reverses whenever a target
 * it was seeing drops out, so the sweep rocks back and forth across the target.
 */
using UnityEngine;

[System.Serializable]
public class ShipFindTarget : MonoBehaviour {
    SimShipController sim_controller;
    float direction = 1 * Mathf.Deg2Rad;
    bool  tracking;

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
            player_code(ship);
        }
    }

    public virtual void player_code(ShipInfo ship) {
        // A target counts as seen when the last pulse hit something closer than range; a zero
        // distance counts as nothing.
        bool target = (ship.sensor.distance < ship.sensor.range && ship.sensor.distance > 0);

        // Reversal happens only on the step the target is lost, not on every empty pulse.
        if(tracking && !target) {
            tracking = false;
            direction = -direction;
        }
        else if(!tracking && target) {
            tracking = true;
        }

        ship.sensor.pulse(ship.sensor.bearing + direction);
    }
}
