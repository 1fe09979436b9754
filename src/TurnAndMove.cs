/*
 * Spins its object about its own x axis at angleX degrees per second.
 */
using UnityEngine;

public class TurnAndMove : MonoBehaviour
{
	public float angleX = 45.0f;
	public float angleY = 45.0f;
	public float angleZ = 45.0f;
	
	void Update()
	{
		transform.Rotate(new Vector3(1, 0, 0) * angleX * Time.deltaTime);
	}
}
