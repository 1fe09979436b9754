/*
 * Scales an engine exhaust particle system by the thrust of the nearest SimShipController at or
 * above it. Start stores the authored lifetime, size and colour, and Update interpolates toward
 * them by throttle.
 */
using UnityEngine;

/// <summary>
/// Scales the engine particle effect with the thrust of the connected ship
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class EngineParticleEffect : MonoBehaviour
{
    public Color minColour;

    ParticleSystem m_System;
    float m_OriginalStartSize;
	float m_OriginalLifetime;
    Color m_OriginalStartColor;

	SimShipController m_Ship;
	
    /// <summary>
    /// Walks up from this object through its parents to the first SimShipController found.
    /// </summary>
    public void Awake()
    {
		//navigate upwards until we find
		Transform parent = transform;
		while(parent != null && m_Ship == null)
		{
			m_Ship = (SimShipController)parent.GetComponent(typeof(SimShipController));
			if (m_Ship == null)
				parent = parent.parent;
		}
			
		if(!m_Ship)
			Debug.Log("No connected ship found!");
    }
	
    // Use this for initialization
    public void Start()
    {
        m_System = (ParticleSystem)GetComponent(typeof(ParticleSystem));

		m_OriginalLifetime = m_System.startLifetime;

		// Zeroed after being saved, so the exhaust shows nothing until Update applies the
		// throttle.
		m_System.startLifetime = 0;
        
		m_OriginalStartSize = m_System.startSize;
		m_System.startSize = 0;

        m_OriginalStartColor = m_System.startColor;

        m_System.Play(true);        
    }

    // Update is called once per frame
    public void Update()
    {
		ShipSimState state = m_Ship.get_simstate();
        float throttle = state.ship.engine.current_thrust/100f;
        // Thrust under 10 gives no exhaust, and anything above is held between 20% and full. For
        // example, thrust 15 gives 0.15, which is raised to 0.2, and thrust 150 gives 1.
        if (throttle >= 0.1f)
            throttle = Mathf.Clamp(throttle, 0.2f, 1);
        else
            throttle = 0;

        m_System.startLifetime = Mathf.Lerp(0.0f, m_OriginalLifetime, throttle);

        m_System.startSize = Mathf.Lerp(0.0f, m_OriginalStartSize, throttle);

        m_System.startColor = Color.Lerp(minColour, m_OriginalStartColor, throttle);
    }
}
