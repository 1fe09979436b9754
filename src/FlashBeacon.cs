using UnityEngine;

public class FlashBeacon : MonoBehaviour {
	// Public member data
	public BeaconFlashType flashType = BeaconFlashType.Solid;	// Type of flash cycle
	public float cycleTime = 1;		// Total time in seconds for one full cycle of the light
	public float cycleOffset = 0;		// Time in secoinds to shift the light cycle
	/// <summary>
	/// Stays false until set_state is given a state other than Disabled, so the beacon starts dark.
	/// </summary>
	bool is_enabled = false;
	
	// General member data
	Light beacon_light;					// Light component
	float beacon_light_intensity;		// Initial light intensity
	Material beacon_mat;				// Copy of the material
	Color beacon_emit;					// Initial material emission color

	public void Awake()
	{
		// Get a reference to the child light compenent (if it exists)
		beacon_light = GetComponentInChildren<Light>();
		if(beacon_light)
			beacon_light_intensity = beacon_light.intensity;
		
		// Create a (private) instance of the beacon material
		Renderer beacon_renderer = GetComponent<Renderer>();
		if (beacon_renderer)
		{
			// A per-beacon copy of the material, so changing its emission does not affect other
			// objects.
			beacon_mat = (Material)Instantiate(beacon_renderer.material);
			
			// Store the beacons material's original emission color
			beacon_emit = beacon_mat.GetColor("_EmissionColor");
			
			// Replace the old object's material with the new one
			beacon_renderer.material = beacon_mat;
		}
		else
			Debug.Log("No Renderer!");
		

	}

	// Use this for initialization
	public void Start()
	{
		illuminate();
	}
	
	// Update is called once per frame
	public void Update () {
		// Solid is not refreshed per frame; it changes only in Start and set_state.
		switch(flashType)
		{
			case BeaconFlashType.PingPong:
				illuminate();
				break;
			case BeaconFlashType.SineWave:
				illuminate();
				break;
			case BeaconFlashType.Navigation:
				illuminate();
				break;
		}
	}
	
		
	public void set_state(ShipState new_state)
	{
		is_enabled = new_state == ShipState.Disabled ? false : true;
		illuminate();
	}
	
	void illuminate()
	{
		// Stays 0 when disabled, which darkens both the emission and the light.
		float light_percent = 0;
		
		//only illuminate when not disabled
		if(is_enabled)
		{
			// Set the beacons intensity based on the current time
			switch(flashType)
			{
				case BeaconFlashType.Solid:
					light_percent = 1.0f;
					break;
				case BeaconFlashType.PingPong:
					// Rises linearly from 0 to 1 over the first half of the cycle and falls back
					// over the second.
					light_percent = Mathf.PingPong((Time.time + cycleOffset)*2.0f/cycleTime, 1.0f);
					break;
				case BeaconFlashType.SineWave:
					// One sine period per cycle, moved from [-1,1] into [0,1].
					light_percent = (Mathf.Sin((Time.time + cycleOffset)*2.0f*Mathf.PI/cycleTime) + 1.0f)/2.0f;
					break;
				case BeaconFlashType.Navigation:
					// The cycle is split into 24 slots, lit in slots 0 and 2, giving two short
					// flashes. With cycleTime 1, the light is on from 0 to 0.042 s and from 0.083
					// to 0.125 s. cycleOffset shifts the pattern.
					int slot = Mathf.FloorToInt((Time.time + cycleOffset)*24.0f/cycleTime) % 24;
					if(slot == 0 || slot == 2)
						light_percent = 1.0f;
					else
						light_percent = 0.0f;
					break;
			}
		}
				
		// The the EmissionColor value of the beacon material
		if (beacon_mat)
			beacon_mat.SetColor("_EmissionColor", light_percent * beacon_emit);
		
		// Set the intensity of the ships child light (if it exists)
		if (beacon_light)
		{
			// When disabled, the light is switched off as a whole, not just dimmed.
			beacon_light.enabled = is_enabled;
			beacon_light.intensity = beacon_light_intensity * light_percent;
		}
	}
	
}
