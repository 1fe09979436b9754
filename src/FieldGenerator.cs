using UnityEngine;

public class FieldGenerator : MonoBehaviour {
	public int objectCount; //the total number of objects to show on the screen
	public GameObject @object; //the object that will be instantiated

	//scaling constants for the sizes of the object that will instantiate object
	public float minScale = 0.1f;
	public float maxScale = 1.0f;
	
	ParticleSystem particleField;
	ParticleSystem.Particle[] particlePoints;
	Vector3[] particlePositions;

	bool do_spawn;

	// Use this for initialization
	public void Start () {
		// The first ParticleSystem on this object or its children is used only to pick spawn
		// positions.
		particleField = GetComponentInChildren<ParticleSystem>();
		do_spawn = true;
	}

	public void Update()
    {
		// Spawning runs once, on the first Update, and then the flag is cleared.
		if(do_spawn)
        {
			getPositions ();
			placeObjects ();
			do_spawn = false;
        }
	}
	
	public void placeObjects () {
		if(particlePositions.Length > 0)
		{
			for(int i = 0; i < particlePositions.Length; i++)
			{
				objectCount = particlePositions.Length;
				GameObject t = (GameObject)Instantiate(@object);
				t.transform.parent = gameObject.transform;
				
				t.transform.position = particlePositions[i] + transform.position;
				
				t.transform.rotation = Random.rotation;
				
				// For example, with minScale 0.1, maxScale 1 and a random value of 0.5, the scale
				// is 0.55. It multiplies the prefab's own scale.
				float scale = Random.value * (maxScale - minScale) + minScale;
				t.transform.localScale = t.transform.localScale * scale;
			}
		}	
	}
	
	public void getPositions()
	{
		particleField.Emit(objectCount);
		
		particlePoints = new ParticleSystem.Particle[particleField.particleCount];
		particleField.GetParticles(particlePoints);
		particlePositions = new Vector3[particlePoints.Length];
		
		// objectCount is replaced by the number of particles actually read back, which may differ
		// from the number requested.
		objectCount = particlePoints.Length;
		
		for(int i = 0; i < objectCount; i ++)
		{
			// TransformDirection applies only the field's rotation; this object's position is
			// added in placeObjects.
			particlePositions[i] = particleField.transform.TransformDirection(particlePoints[i].position);
		}
	}
}
