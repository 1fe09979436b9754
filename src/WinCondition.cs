using UnityEngine;
using System;

/// <summary>
/// Base class for a level's goal: runs Pregame -&gt; StartSound -&gt; Countdown -&gt; Started -&gt;
/// Postgame and draws the shared panels; subclasses set winner.
/// </summary>
[System.SerializableAttribute()]
public class WinCondition : MonoBehaviour {
	//Win Condition may not be needed anymore,
	//Except for the banner that tells the player to begin (but maybe sound will do the trick)
	
	public int winner = -1;
	public bool is_winner; // Local player won?
	
	//These should be valid immediately upon awake()
	protected SimShipController player;
	protected SimShipController enemy;//Possibly null if only 1 ship
	
	//These should be valid by start()
	protected GameManager GM;
	protected level_data level_data;
	
	
	
	protected float bar_height = 20; //1.33333 cm
	protected GUIFader fader;
	
	protected AudioSource current_sound;
	protected float cached_volume = 0;
	
	protected float start_time = 0;
	protected float time_elapsed = 0;


	
	//GUI
	protected GUIStyle insetBox;
	protected GUIStyle label;
	protected GUIStyle label_dim;
	protected GUIStyle rightAlignedLabel;
	protected GUIStyle rightAlignedLabel_dim;
	
	protected Color primary_color;
	protected Color primary_color_dim;
	protected Color enemy_color;
	protected Color enemy_color_dim;
	protected Color caution_color;
	protected Color caution_color_dim;
	
	protected ShipSimState player_sim;
	protected ShipInfo player_ship;

	private WinState state = WinState.Pregame;
	
	private bool win_sound_played = false;
	
	
	//Sounds
	WaitSound wait_sound;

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
			Debug.Log("No GameManager found! (WinC)");
	}
	
	public virtual void Start () {
		enable_ambient_sound(true);
		fade_in();
	}
	
	public virtual void Update () {
		switch(state)
		{
		case WinState.StartSound:
			// Waits for the accept sound, then the countdown sound, before the sim runs.
			if(wait_sound.is_finished())
				change_state(WinState.Countdown);
			break;
		case WinState.Countdown:
			if(wait_sound.is_finished())
				change_state(WinState.Started);
			break;
			
		case WinState.Started:
			time_elapsed = Time.time - start_time;
			// Any winner index of 0 or more ends the level.
			if(winner >= 0)
				change_state(WinState.Postgame);
			break;
		case WinState.Pregame:
		case WinState.Postgame:
			update_fader();
			break;
		}
	}
	
	protected virtual void change_state (WinState p_state) {
		switch(p_state)
		{
		case WinState.StartSound:
			// Replaces wait_sound; the Update cases read it, so it must be set before state
			// changes.
			wait_sound = new WaitSound(GM.acceptSound);
			break;
		case WinState.Countdown:
			GM.sim_controller.change_state(SimPauseState.Warmup);
			wait_sound = new WaitSound(GM.countdownSound);
			break;
		case WinState.Started:
			GM.sim_controller.change_state(SimPauseState.Running);
			start_time = Time.time;
			break;
		case WinState.Postgame:
			is_winner = winner == 0;
			GM.successSound.Play();
			break;
		}
		
		// The state is set after the side effects, so the next Update sees the new sound.
		state = p_state;
	}
	
	public virtual void FixedUpdate () {
	}
	
	public virtual void OnDisable () {
		enable_ambient_sound(false);
	}
	
	// Current design would not be able to allow for multiple winners of a single game.
	// Which is the intent (you can assign this to multiplayer later)
	public virtual void init (SimShipController p1_controller, SimShipController p2_controller) {
		player = p1_controller;
		enemy = p2_controller;
		
		// A negative current_level leaves level_data at its default.
		if(GM.current_level >= 0)
			this.level_data = GM.level_info[GM.current_level];
	}
	
	// Top GUI, boss level points and other things
	public virtual void draw_gui_top () {
		// We can't do this until GUI begins, so might as well check if we have a valid sim state
		if(insetBox == null)
		{
			insetBox = GM.gui_helper.insetBox;
			label = GUI.skin.GetStyle("WinLabel");
			var lc = label.normal.textColor; //lc = label color
			// Dims RGB to half while keeping the original alpha.
			var dc = lc/2f; //dc = dim color
			dc.a = lc.a;
			label_dim = new GUIStyle(label);
			label_dim.normal.textColor = dc;
			
			rightAlignedLabel = new GUIStyle(label);
			rightAlignedLabel.alignment = TextAnchor.MiddleRight;
			rightAlignedLabel.fixedWidth = 60;
			
			rightAlignedLabel_dim = new GUIStyle(rightAlignedLabel);
			rightAlignedLabel_dim.normal.textColor = dc;

			primary_color = GUIHelper.primary_color;
			primary_color_dim = GUIHelper.primary_color/2;
			enemy_color = GUIHelper.enemy_color;
			enemy_color_dim = GUIHelper.enemy_color/2;
			caution_color = GUIHelper.caution_color;
			caution_color_dim = GUIHelper.caution_color/2;
		}
		
		if(player)
		{
			player_sim = player.get_simstate();
			player_ship = player_sim.ship;
		}
	}
	
	// Win/lose banners, and buttons for next level
	// Continue button
	public virtual void draw_gui_bottom () {
		gui_win();
	}
	
	protected virtual void gui_start(string level_name, string goal_text)
	{
		GUILayout.BeginVertical("box");
		GUILayout.Label(level_name,"SmallHeader");
		
		GUILayout.BeginHorizontal(insetBox);
		GUILayout.Label(goal_text,"TextParagraph");
		GUILayout.EndHorizontal();
	}
	
	
	
	protected virtual void gui_end() 
	{
		// The begin button shows only while the sim and the level are in Pregame, so the level starts once.
		if(GM.sim_controller.get_state() == SimPauseState.Pregame && state == WinState.Pregame)
		{
			if(GUILayout.Button("Begin Simulation",GM.gui_helper.cautionButton))
				change_state(WinState.StartSound);
		}
		
		GUILayout.EndVertical();
	}
	
	// Defined by winners
	protected virtual void gui_win()
	{
		if(state == WinState.Postgame)
		{
			string win_text = gui_win_text();
			// Called on every GUI pass while in Postgame.
			GM.sim_controller.change_state(SimPauseState.Postgame);
			//Layout and border
			GUILayout.BeginVertical("box");
			if(!string.IsNullOrEmpty(win_text))
			{
				GUILayout.BeginVertical(insetBox);
				GUILayout.Label(win_text,"TextParagraph");
				GUILayout.EndVertical();
			}
			
			gui_final();
			
	        GUILayout.EndVertical();
		}
		
		
		do_fade_effect();
	}
	
	protected virtual void gui_final() {
		if(GUILayout.Button("Exit to Main Menu",GM.gui_helper.cautionButton))
			fade_out_and_exit();
	}

	protected virtual void fade_in() {
		fader = new GUIFader(GM.gui_helper,2);
		fader.start_fade(FadeType.FadeIn,null,null,0,cached_volume,false);
	}
	protected virtual void fade_out_and_exit() {
		
		fader.start_fade(FadeType.FadeOut,exit,null,cached_volume,0,true);
	}
	protected virtual void do_fade_effect() {
		fader.do_fade_effect();
	}
	
	
	protected virtual void update_fader() {
		fader.is_complete();
	}
	
	// Rotate to next level
	protected virtual void exit()
	{
		Application.LoadLevel("Levels");
	}
	
	// Default; overridden
	protected virtual string gui_win_text()
	{
		return string.Empty;
	}
	
	// !active means gray-out
	// This is not referenced against the live object model, so changes to it after calling gui_start have no affect
	protected virtual void info_label(string name, float value, bool active)
	{
		var style = active ? label : label_dim;
		var style2 = active ? rightAlignedLabel : rightAlignedLabel_dim;
		GUILayout.BeginHorizontal();
		GUILayout.Label(name,style);
		// Left-aligned within 12 characters, with 2 decimals.
		GUILayout.Label(string.Format("{0,-12:F2}", value),style2);
		GUILayout.EndHorizontal();
	}
	
	protected virtual void draw_standard_bar(float complete, Color color)
	{
		GM.gui_helper.draw_progress_bar(300,bar_height,complete,color,5);
	}
	
	
	protected virtual void enable_ambient_sound (bool enable) {
		if(enable)
		{
			current_sound = GM.spaceSound;
			// The listener's master volume is cached and restored when the sound stops.
			cached_volume = AudioListener.volume;
			current_sound.Play();
		}
		else if (GM.spaceSound)
		{
			current_sound.Stop();
			AudioListener.volume = cached_volume;
		}
	}
	
	// Point to a GameObject to track it. space should be at the level of the ship,
	// ignoring all translations and rotations of the ship.
	protected virtual TargetInfo locate_target (GameObject target_object, ShipSimState sim) {
		TargetInfo target_info = new TargetInfo();//return value to avoid out parameters
		
		if(target_object != null)
		{
			// Display location of target relative to ship
			Vector2 direction_to_target = target_object.transform.position - (Vector3)sim.ship_rbody.position;
			Vector2 direction_to_relative = sim.ship_rbody.GetVector(direction_to_target);
			// The angle is normalized through the player controller, so player must be set by
			// init.
			target_info.angle = player.normalize_angle(-Mathf.Atan2(direction_to_relative.x,direction_to_relative.y));
			target_info.distance = direction_to_target.magnitude;
		}
		else
		{
			target_info.angle = 0;
			target_info.distance = 0;
		}
			
		return target_info;
	}
}
