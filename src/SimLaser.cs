/*
 * Runs a timed beam weapon as a cycle from Idle to Firing to Cooling and back, and only calls to
 * fire move it along. While firing, each call casts a 2D ray from just ahead of the ship and sends
 * apply_damage to whatever it hits. It then draws the line renderer up to the hit point, or at
 * full length on a miss. burstTime and rechargeTime count from time_in_state, which is reset at
 * each state change.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(LineRenderer)), System.SerializableAttribute()]
public class SimLaser : MonoBehaviour {
	public float range = 10f;
	public float damagePerSec = 1;
	public float energyCostPerSec = 1;
	public float burstTime = 3;
	public float rechargeTime = 5;

	public Material lineMaterial;
	
	private LineRenderer line;

	LaserState state = LaserState.Idle;
	float time_in_state;

	// Use this for initialization
	public virtual void Start () {
		line = GetComponent(typeof(LineRenderer)) as LineRenderer;
		line.SetVertexCount (2);
		
		line.gameObject.GetComponent<Renderer>().material = lineMaterial;
		line.SetWidth(0.1f, 0.25f);
	}
	
	public virtual void fire (float angle) {
		switch(state)
		{
		case LaserState.Idle:
			line.enabled = true;
			state = LaserState.Firing;
			time_in_state = Time.time;
			// Falls through so the call that starts a burst also fires on that same frame.
			goto case LaserState.Firing;
		case LaserState.Firing:
		{
			if (Time.time - time_in_state > burstTime)
			{
				line.enabled = false;
				state = LaserState.Cooling;
				time_in_state = Time.time;
			}
			else
			{
				Vector2 trueDir = rotate_vector(transform.up,angle);
				RaycastHit2D trueHit;
				var shipSize = 1.5f;
				// The ray starts 1.5 units out along the beam and is shortened by the same amount,
				// so a range of 10 casts 8.5 units.
				var shipPos = transform.position + (Vector3)(trueDir*shipSize);
				var shipDist = range - shipSize;
				Debug.DrawLine(shipPos, shipPos+(Vector3)(trueDir*shipDist),Color.red);
				trueHit = Physics2D.Raycast(shipPos,trueDir,shipDist);
				if(trueHit.collider != null)
				{
					Debug.Log("hit");
					var gameObject = trueHit.transform.gameObject;
					gameObject.SendMessage("apply_damage", damagePerSec*Time.deltaTime);
					shipDist = trueHit.distance;
				}
				else
					Debug.Log("No hit");
				line.SetPosition(0, shipPos);
				line.SetPosition(1, shipPos + (Vector3)(trueDir*shipDist));
			}
			break;
		}
		case LaserState.Cooling:
			// Cooling ends only on a call to fire; that call just returns to Idle, and the next
			// call fires.
			if (Time.time - time_in_state > rechargeTime)
				state = LaserState.Idle;
			break;
		}
	}
	
	public virtual Vector2 rotate_vector (Vector2 vector, float angle)
	{
		float sin_angle = Mathf.Sin (angle);
		float cos_angle = Mathf.Cos (angle);
		Vector2 rotated_vector;
		
		rotated_vector.x = (cos_angle*vector.x) - (sin_angle*vector.y);
		rotated_vector.y = (cos_angle*vector.y) + (sin_angle*vector.x);
		return rotated_vector;
	}
}
