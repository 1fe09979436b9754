/*
 * Declares an empty laser behaviour that has no fields or methods.
 */
using UnityEngine;

[System.Serializable]
public class SCLaser : MonoBehaviour {
}
