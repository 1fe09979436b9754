/*
 * Searches for targets with the sensor without turning the ship. Before any hit, it splits the
 * circle into ever smaller intervals breadth-first and pulses at each midpoint. After a hit, it
 * steps the sensor five degrees per fixed step and reverses each time the target drops out.
 */
using UnityEngine;

[System.Serializable]
public class ShipSweepScanner : MonoBehaviour {
    SimShipController sim_controller;
    ScanType scan_state = ScanType.Scan;
    float acquire_interval = 5 * Mathf.Deg2Rad;
    float scan_interval = 10 * Mathf.Deg2Rad;
    System.Collections.Generic.List<Vector2> scan_queue = new System.Collections.Generic.List<Vector2>();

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
        bool target = (ship.sensor.distance < ship.sensor.range && ship.sensor.distance > 0);
        float bearing = 0;
        if(target) {
            scan_state = ScanType.Track;
        }
        else if(scan_state == ScanType.Track) {
            scan_state = ScanType.Acquire;
            acquire_interval = -acquire_interval;
        }
        bearing = ship.sensor.bearing + acquire_interval;
        if(scan_state == ScanType.Scan) {
            if(scan_queue.Count == 0) {
                bearing = 0;
                scan_queue.Add(new Vector2(0, 2 * Mathf.PI));
            }
            else {
                Vector2 interval = scan_queue[0];
                scan_queue.RemoveAt(0);
                // Intervals narrower than ten degrees are dropped without aiming, so the sensor
                // pulses at its last bearing plus the step. Once every interval is dropped the
                // queue is empty, and the next call restarts at 0.
                if(interval.y - interval.x >= scan_interval) {
                    bearing = (interval.x + interval.y) / 2;
                    scan_queue.Add(new Vector2(interval.x, bearing));
                    scan_queue.Add(new Vector2(bearing, interval.y));
                }
            }
        }
        ship.sensor.pulse(bearing);
    }
}
