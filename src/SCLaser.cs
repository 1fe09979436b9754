using UnityEngine;

[System.Serializable]
public class SCLaser : MonoBehaviour {

    public SCLaser() {}

    public virtual void Main() { }
}
