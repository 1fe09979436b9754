/*
 * Base for ship parts: on Awake each part finds the SimShipController on its own GameObject, which
 * holds the energy and compute the part spends.
 */
using UnityEngine;

// All ship components inherit from this
[System.Serializable]
public class ShipComponent : MonoBehaviour {
    // Part description
    public ShipComponentType type;
    public string manufacturer;
    public string model;
    public float mass;
    public AudioSource sound;

    // Set in Awake()
    protected float initial_volume;
    protected SimShipController ship;

    public ShipComponent() {
        manufacturer = "Cormerica Space Sciences";
        model = string.Empty;
        type = ShipComponentType.None;
    }

    public virtual void Awake() {
        ship = GetComponent(typeof(SimShipController)) as SimShipController;
        if(!ship) {
            Debug.Log("No SimShipController found (component)!");
        }
        // The sound's starting volume is saved as initial_volume and then muted until the part is
        // used.
        if(sound) {
            initial_volume = sound.volume;
            sound.volume = 0;
        }
    }
}
