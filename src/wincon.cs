/*
 * Defines four training-level win conditions, each a WinCondition subclass that sets winner to 0
 * once its goal is met and draws a progress panel. The goal check and the bar rendering both
 * happen in draw_gui_top, between gui_start and gui_end. WinSensor and WinVelocity accumulate time
 * on target in FixedUpdate from the player's sim state, which the GUI pass then reads. WinThrust
 * and WinTorque instead keep a running peak updated during drawing. Each overrides gui_win_text
 * for the closing message, and two of them choose it by how well the goal was met.
 */
using System;
using UnityEngine;

[System.Serializable]
public class WinSensor : WinCondition
{
    public GameObject target;
    public float allowedErrorDeg;
    public float timeAllowed;
    public float holdTime;
    /// <summary>
    /// Seconds of unbroken on-target sensing, reset to 0 whenever the error exceeds the tolerance.
    /// </summary>
    float time_on_target;
    /// <summary>
    /// Holds time_elapsed at the first on-target step, and 0 means not yet acquired.
    /// </summary>
    float time_to_acquire;
    
    TargetInfo target_info;
    
    /// <summary>
    /// These are defaults only, because serialized values stored for these public fields replace
    /// them after construction.
    /// </summary>
    public WinSensor() {
        allowedErrorDeg = 20;
        timeAllowed = 15;
        holdTime = 5;
    }
    
    public override void Start() {
        base.Start();
    }
    
    public override void draw_gui_top() {
        base.draw_gui_top();
        // The win check runs in the GUI pass and reads the time_on_target that FixedUpdate
        // accumulates.
        if (time_on_target >= holdTime) winner = 0;
        gui_start(level_data.name, "Use your sensor to find the target within " + timeAllowed + " seconds and track its position for " + holdTime + " seconds\n<i>\"Track its position\" means actively paint the target. Don't assume it's not moving.</i>");
        GUILayout.BeginVertical(insetBox);
            GUILayout.BeginHorizontal();
                info_label("Time Elapsed", time_elapsed, !is_winner);
                draw_standard_bar(time_elapsed / timeAllowed, (!is_winner) ? caution_color : caution_color_dim);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
                // The error is the normalized, absolute difference between the target angle and
                // the sensor bearing, converted from radians to degrees, and the bar is scaled
                // against 180 degrees.
                float deg_error = Mathf.Abs(player.normalize_angle(target_info.angle - player_ship.sensor.bearing)) * Mathf.Rad2Deg;
                info_label("Sensor Pulse Error (degrees)", deg_error, !is_winner);
                draw_standard_bar(deg_error / 180.0F, (!is_winner) ? enemy_color : enemy_color_dim);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
                info_label("Time on Target (seconds)", time_on_target, !is_winner);
                draw_standard_bar(time_on_target / holdTime, (!is_winner) ? primary_color : primary_color_dim);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
                // Until acquisition the label follows the running clock, and after it the label
                // shows the fixed acquisition time.
                float time_to_acquire_label = (time_to_acquire != 0) ? time_to_acquire: time_elapsed;
                info_label("Time to Acquire (seconds)", time_to_acquire_label, true);
                draw_standard_bar(time_to_acquire_label / timeAllowed, primary_color);
            GUILayout.EndHorizontal();
        GUILayout.EndVertical();
        gui_end();
    }
    
    protected override string gui_win_text() {
        // Acquiring in under one second picks the passing message; otherwise the measured time is
        // shown to one decimal place.
        if (time_to_acquire < 1)
            return "That was a lot better that time, Trainee. Ship orientation is next.\nNow, get a good look at the drone while it's sleeping.";
        else
            return string.Format("{0:F1}", time_to_acquire) + " seconds. You'll need to do much better.\nLet's run that again.";
    }
    
    public override void FixedUpdate(){
        ShipSimState player_state = player.get_simstate();
        ShipInfo player_info = player_state.ship;
        // Refreshes target_info every physics step, and draw_gui_top reads this cached value.
        target_info = this.locate_target(target, player_state);
        // The else belongs to the inner if, so past timeAllowed time_on_target is neither
        // increased nor reset. With allowedErrorDeg at 20, a 15 degree error adds Time.deltaTime
        // and a 25 degree error resets it to 0.
        if (time_elapsed <= timeAllowed) if (Mathf.Abs(player.normalize_angle(target_info.angle - player_info.sensor.bearing)) * Mathf.Rad2Deg <= allowedErrorDeg) {
            time_on_target += Time.deltaTime;
            if (time_to_acquire == 0) time_to_acquire = time_elapsed;
        }
        else time_on_target = 0;
    }
}

[System.Serializable]
public class WinThrust : WinCondition {
    public float thrustTarget;
    private int max_thrust_achieved;
    
    public WinThrust() {
        thrustTarget = 100;
    }
    
    public override void draw_gui_top() {
        base.draw_gui_top();
        // The peak is stored as an int, so fractional thrust is truncated: 99.9 records 99 and
        // does not meet a target of 100.
        max_thrust_achieved = (int)Mathf.Max(max_thrust_achieved, player_ship.engine.current_thrust);
        if (max_thrust_achieved >= thrustTarget) winner = 0;
        gui_start(level_data.name, "Your goal is to achieve " + thrustTarget + " thrust. Just mash down on the engine API.");
        GUILayout.BeginVertical(insetBox);
            GUILayout.BeginHorizontal();
                info_label("Current Thrust", player_ship.engine.current_thrust, !is_winner);
                draw_standard_bar(player_ship.engine.current_thrust / 100, (!is_winner) ? caution_color : caution_color_dim);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
                info_label("Maximum Thrust Achieved", max_thrust_achieved, true);
                // An int divided by a float yields a float fraction, for example 50 / 100 gives
                // 0.5.
                draw_standard_bar(max_thrust_achieved / thrustTarget, primary_color);
            GUILayout.EndHorizontal();
        GUILayout.EndVertical();
        gui_end();
    }
    
    protected override string gui_win_text()
    {
        return "Look at her go...\nCongratulations. Let's move on.";
    }
}

[System.Serializable]
public class WinTorque : WinCondition
{
    public float angularVTarget;
    private float max_achieved;
    
    public WinTorque()
    {
        angularVTarget = 90;
    }
    
    public override void draw_gui_top()
    {
        base.draw_gui_top();
        // Taking the absolute value makes clockwise and counterclockwise spins count alike.
        float current = Mathf.Abs(player_ship.angular_velocity) * Mathf.Rad2Deg;
        max_achieved = Mathf.Max(max_achieved, current);
        if (max_achieved >= angularVTarget) winner = 0;
        gui_start(level_data.name, "Your ship must achieve an angular velocity of at least " + angularVTarget + " degrees per second");
        GUILayout.BeginVertical(insetBox);
            GUILayout.BeginHorizontal();
                info_label("Current Angular Velocity", current, !is_winner);
                // The current bar is scaled to one full turn per second, 360 degrees.
                draw_standard_bar(current / 360.0F, (!is_winner) ? caution_color : caution_color_dim);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
                info_label("Maximum Angular Velocity", max_achieved, true);
                draw_standard_bar(max_achieved / angularVTarget, primary_color);
            GUILayout.EndHorizontal();
        GUILayout.EndVertical();
        gui_end();
    }
    
    protected override string gui_win_text()
    {
        // The peak picks the message: up to 120 degrees per second earns praise, while anything
        // faster, such as 150, is called too fast.
        if (max_achieved <= 120)
            return "Nice job with your throttle control. Keep it up.";
        else
            return "A bit fast, don't you think? Show some control.";
    }
}

[System.Serializable]
public class WinVelocity : WinCondition
{
    public float velocityTarget;
    public float allowedErrorPct;
    public float holdTime;
    float time_on_target;
    
    public WinVelocity()
    {
        velocityTarget = 1;
        // This is a fraction, not a percent, so 0.01 means 1%, and the instructions multiply it by
        // 100 for display.
        allowedErrorPct = 0.01F;
        holdTime = 5;
    }
    
    public override void draw_gui_top()
    {
        base.draw_gui_top();
        
        if (time_on_target >= holdTime) winner = 0;
        gui_start(level_data.name, "You must reach a velocity of " + velocityTarget + " and hold within " + (allowedErrorPct * 100) + "% for " + holdTime + " seconds");
        
        // Any accumulated hold time counts as moving and switches the bar colors.
        bool moving = time_on_target > 0;
        GUILayout.BeginVertical(insetBox);
            GUILayout.BeginHorizontal();
                info_label("Current Velocity", player_ship.velocity.y, true);
                // Scaled to twice the target, which puts the target at the bar's midpoint, level
                // with the fixed 0.5 Target Velocity bar.
                draw_standard_bar(player_ship.velocity.y / (velocityTarget*2.0F), (!moving) ? caution_color : primary_color);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
                info_label("Target Velocity", velocityTarget, !is_winner);
                draw_standard_bar(0.5F, (!moving) ? primary_color : primary_color_dim);
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
                info_label("Time on Target (seconds)", time_on_target, !is_winner);
                draw_standard_bar(time_on_target / holdTime, !is_winner ? primary_color : primary_color_dim);
            GUILayout.EndHorizontal();
        GUILayout.EndVertical();
        gui_end();
    }
    
    protected override string gui_win_text()
    {
        return "Nice job. You'll be needing that steady hand soon.\nTime for you to meet the drone, Trainee.";
    }
    
    public override void FixedUpdate()
    {
        ShipSimState player_state = player.get_simstate();
        ShipInfo player_info = player_state.ship;
        // Uses relative error: with a target of 1 and a tolerance of 0.01, velocity 0.995 gives
        // 0.005 and adds Time.deltaTime, while 1.02 gives 0.02 and resets the count.
        if (Mathf.Abs((player_info.velocity.y / velocityTarget) - 1.0F) <= allowedErrorPct) time_on_target += Time.deltaTime;
        else time_on_target = 0;
    }
}
