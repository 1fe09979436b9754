/*
 * Finds the SimShipController on its GameObject during Awake and registers with it in Start,
 * logging a message if either step fails. Start relies on the Awake lookup having run.
 */
using UnityEngine;

[System.Serializable]
public class ShipSeekPosition : MonoBehaviour {
    public float velocity = 1;
    public float maxForce = 10;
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
    }
}
