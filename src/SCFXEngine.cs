using UnityEngine;

[System.Serializable]
public class SCFXEngine : SCEngine {

    /// <summary>
    /// current_thrust stays at this value because the thrust override below never changes it.
    /// </summary>
    public SCFXEngine() {
        model = "Engine thrust FX only";
        current_thrust = 100;
    }

    public virtual void Start() {
        // Do nothing
    }

    // Doesn't actually move the ship
    public override void thrust(float desired_thrust) {
        // Do nothing
    }
}
