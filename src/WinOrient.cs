/*
 * Wins the level once the player's ship stays aimed at the target within allowedErrorDeg for
 * holdTime seconds in a row. FixedUpdate measures the aim error, then adds to time_on_target or
 * resets it. draw_gui_top turns a full hold into winner 0, records the energy left and draws the
 * error and hold bars. gui_win_text then chooses the closing message from that recorded energy.
 */
using UnityEngine;
using System;

// Orient the ship towards a target
[System.SerializableAttribute()]
public class WinOrient : WinCondition {
	public GameObject target;
	public float allowedErrorDeg = 0.5f;
	public float holdTime = 5;
	private float time_on_target; //An accumulator, only succeeds at once
	private TargetInfo target_info;//only valid inside of match OnGUI
	private float energy_remaining;
	
	
	public override void draw_gui_top () {
		base.draw_gui_top();
		
		// Check for victory condition (has accumulated enough time on target)
		if(winner < 0 && time_on_target >= holdTime)
		{
			winner = 0;
			energy_remaining = player_ship.energy;
		}
		
		// Start layout and instructions
		base.gui_start(this.level_data.name,"You must orient your ship towards the target " +
			"and hold within "+allowedErrorDeg+" degrees for "+holdTime+" seconds");
		
		// Colors the error bar with the primary color while the ship is on target and with the
		// caution color otherwise.
		var has_accumulated_time = (time_on_target > 0);
		
		GUILayout.BeginVertical(insetBox);
		
		
		GUILayout.BeginHorizontal();
		
		var error = Mathf.Abs(target_info.angle*Mathf.Rad2Deg);
		base.info_label("Orientation Error (degrees)",error,true);
		// The angle lies in (-π, π], so the error runs from 0 to 180 and 90° fills half the bar.
		base.draw_standard_bar(error/180,has_accumulated_time ? primary_color : caution_color);
		
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		
		base.info_label("Time on Target (seconds)",time_on_target,!is_winner);
		base.draw_standard_bar(time_on_target/holdTime,is_winner ? primary_color_dim : primary_color);

		GUILayout.EndHorizontal();
		
		
		GUILayout.EndVertical();
		// Close layout
		base.gui_end();
	}
	
	protected override string gui_win_text ()
	{
		string text = null;
		
		if(energy_remaining > 500)
			text = "Smooth moves. Never turn your back on the enemy.\n" +
				"Those drones are your enemies for the duration of your training here.";
		else
			text = "You're using too much gas in that maneuver, Trainee.\n" +
				"Let's run it again.";
		return text;
	}
	
	public override void FixedUpdate () {
		var info = player.get_simstate();
		
		target_info = base.locate_target(this.target, info);
		
		// Any step outside tolerance resets the count, so with a 0.5° tolerance a single 0.6°
		// reading starts the hold over.
		if(Mathf.Abs(target_info.angle*Mathf.Rad2Deg) <= allowedErrorDeg)
			time_on_target += Time.deltaTime;
		else 
			time_on_target = 0;
		
		
		
	}
}
