/*
 * Drives two thruster particle emitters from the ship's thruster force and shows only one side at
 * a time. Awake searches up the transform hierarchy for the SimShipController. Start records the
 * port emitter's lifetime and size and zeroes both emitters. Update then scales one emitter
 * between zero and those recorded values and zeroes the other.
 */
using UnityEngine;

[System.SerializableAttribute()]
public class ThrusterParticleEffect : MonoBehaviour {
	public GameObject portThruster;//These are definitely misnomers, as the ships change for the title screen >.>
	public GameObject starboardThruster;

	private ParticleSystem port_thruster;
	private ParticleSystem starboard_thruster;
	
	private float m_OriginalStartSize;
	private float m_OriginalLifetime;
	private SimShipController m_Ship;
	
	public virtual void Awake () {
		Transform _me = transform;
		while(_me != null && m_Ship == null) {
			m_Ship = _me.GetComponent(typeof(SimShipController)) as SimShipController;
			if(m_Ship == null)
				_me = _me.parent;
		}
		
		if(!m_Ship)
			Debug.Log("No connected ship found!");
	}
	
	// Use this for initialization
	public virtual void Start () {
		port_thruster = portThruster.GetComponent<ParticleSystem>();
		starboard_thruster = starboardThruster.GetComponent(typeof(ParticleSystem)) as ParticleSystem;
		
		m_OriginalLifetime = port_thruster.startLifetime;
		port_thruster.startLifetime = 0;
		starboard_thruster.startLifetime = 0;
		
		m_OriginalStartSize = port_thruster.startSize;
		port_thruster.startSize = 0;
		starboard_thruster.startSize = 0;
		
		port_thruster.Play(true);
		starboard_thruster.Play(true);
	}
	
	// Update is called once per frame
	public virtual void Update () {
		float blend;
		bool port;
		var simstate = m_Ship.get_simstate();
		
		// A positive force selects the port emitter; zero or negative selects starboard.
		blend = simstate.ship.thruster.current_force/(Mathf.PI/2);
		port = (blend > 0);
		
		blend = Mathf.Abs(blend) * 100;
		// Below 0.04 after scaling, the emitters go dark; otherwise the blend is held to [0.2, 1].
		// For example, a force of 0.01 gives 0.01/1.5708*100 ≈ 0.64, while 0.0005 gives about 0.03
		// and becomes 0.
		if(!(blend < 0.04f))
			blend = Mathf.Clamp(Mathf.Abs(blend),0.2f,1);
		else
			blend = 0;
		if(port)
		{
			port_thruster.startLifetime = Mathf.Lerp(0f, m_OriginalLifetime, blend);
			port_thruster.startSize = Mathf.Lerp(0f, m_OriginalStartSize, blend);
			starboard_thruster.startLifetime = 0;
			starboard_thruster.startSize = 0;
		}
		else
		{
			starboard_thruster.startLifetime = Mathf.Lerp(0f, m_OriginalLifetime, blend);
			starboard_thruster.startSize = Mathf.Lerp(0f, m_OriginalStartSize, blend);
			port_thruster.startLifetime = 0;
			port_thruster.startSize = 0;
		}
	}
}
