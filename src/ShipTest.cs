/*
 * Test behaviour that, under player control, asks the engine for a thrust that pulses with the
 * sine of elapsed time and grows as time goes on.
 */
using UnityEngine;

[System.Serializable]
public class ShipTest : MonoBehaviour {
    SimShipController sim_controller;

    public virtual void Awake() {
        sim_controller = GetComponent(typeof(SimShipController)) as SimShipController;
        if(!sim_controller) {
            Debug.Log("No SimShipController found! (ShipCode)");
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
            // Example: at Time.time 2 the request is about 0.909 × 100 × 0.5 ≈ 45.5 N, before the
            // engine's clamp.
            float thrust = Mathf.Abs(Mathf.Sin(Time.time)) * 100 * (Time.time / 4);
            ship.engine.thrust(thrust);
        }
    }
}
