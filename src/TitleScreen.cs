using UnityEngine;

/// <summary>
/// Title screen that orbits the camera rig around the hero ship, fades in the ambient sound and
/// loads the level list on Start.
/// </summary>
[System.SerializableAttribute()]
public class TitleScreen : MonoBehaviour {
	public GameObject heroShip; //One-ship-to-rule-them-all (or the dual-use, as it were)
	public GameObject camera_rig; //What you take to the camera dealership
	
	public float zoom = -6;
	public float offsetRotation;
	public float rotationTime = 12;//Seconds to rotate a full 360 degrees
	public float offsetElevation = 20;//Offset from center of sinusoid
	public float minElevation = 70;
	public float maxElevation = 90;
	public float cycleOffset;
	
	private GameManager GM;
	private SimShipController ship_controller;
	private Transform child_camera;
	
	private GUIFader fader;
	
	private AudioSource current_sound;
	private float cached_volume;
	
	//Resources
	private Texture2D title_image;

	// Use this for initialization
	public virtual void Awake () {
		// Takes a manager marked legit, or the only one when exactly one exists.
		foreach (GameManager gm in GameManager.FindObjectsOfType(typeof(GameManager))) {
			if(gm.legit == true || GameManager.FindObjectsOfType(typeof(GameManager)).Length == 1)
			{
				GM = gm;
			}
		}
		if(!GM)
			Debug.Log("No GameManager found!");
		
		child_camera = ((Camera)camera_rig.GetComponentInChildren(typeof(Camera))).transform;
		
		if( child_camera == null)
			Debug.Log("No child Camera found!");
		ship_controller = heroShip.GetComponent(typeof(SimShipController)) as SimShipController;
	}
	
	public virtual void Start ()
	{
		title_image = Resources.Load("title_graphic") as Texture2D;
		
		fader = new GUIFader(GM.gui_helper,3);
		current_sound = GM.spaceSound;
		cached_volume = current_sound.volume;
		// Fades the ambient sound from 0 up to its original volume over 3 seconds.
		fader.start_fade(FadeType.FadeIn,null,current_sound,0,cached_volume,false);
		
		set_camera(90,90);
		// Warmup keeps the hero ship from running under player control.
		ship_controller.runState = ShipState.Warmup;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		// Full turns every rotationTime seconds; with 12, after 3 seconds the offset is 90
		// degrees.
		var time_offset = cycleOffset + Time.time/rotationTime * 360f;
		var rot = offsetRotation + time_offset;
		// The sine term is mapped into [0,1], so elevation swings between minElevation and
		// maxElevation, 70 to 90 by default.
		var el = minElevation + (Mathf.Sin((time_offset+offsetElevation)*Mathf.Deg2Rad)+1)/2 * (maxElevation-minElevation);
		set_camera(rot,el);
		// Called every frame so the fader can advance and fire its callback.
		fader.is_complete();
	}
	
	public virtual void OnGUI () {
		GUI.skin = GM.UISkin;
		
		//Full screen for now
		GUILayout.BeginArea(new Rect(0,0,Screen.width,Screen.height));
		GUILayout.Space(50);//Starburst
	
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(title_image);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Start"))
		{
			GM.acceptSound.Play();
			fader.start_fade(FadeType.FadeOut,exit_title,current_sound,cached_volume,0,true);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.Space(50);//Starburst
		GUILayout.EndArea();
		
		// Drawn after the layout so the fade overlay covers the menu.
		fader.do_fade_effect();
	}
	
	// sets the camera rig, adjusting it to be at the specified angle
	void set_camera(float rotation, float elevation)
	{
		var rot = normalize_angle(rotation);
		
		//The order of these operations is very important
		camera_rig.transform.localRotation = Quaternion.identity;
		// Tilt goes first, then the spin about world Z, so the orbit stays level around the ship.
		camera_rig.transform.Rotate(new Vector3(-elevation,0,0),Space.World);
		camera_rig.transform.Rotate(new Vector3(0,0,-rot),Space.World);
		
		child_camera.localPosition = new Vector3(0,0,zoom);
	}
	
	// normalize the angle to be in [0,360]
	private float normalize_angle (float angle)
	{
		while(angle < 0) { angle += 360f; }
		while(angle > 360f) { angle -= 360f; }
		return angle;
	}
	
	/// <summary>
	/// Restores the cached volume after the fade-out, so the next scene's ambient sound starts at
	/// full volume.
	/// </summary>
	public virtual void exit_title () {
		if(current_sound)
		{
			current_sound.Stop();
			current_sound.volume = cached_volume;
		}
				
		Application.LoadLevel("Levels");
	}
}
