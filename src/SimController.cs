/*
 * Runs a match's pause state machine and heads-up display. Awake finds the GameManager marked
 * legit, the WinCondition and both players' ship controllers; Start hands the controllers to the
 * win condition and enters Pregame. Only change_state assigns the state: it sets the time scale,
 * mutes or restores audio and pushes a run state to each ship. OnGUI draws the ship panels, the
 * win-condition areas, and either the code pane or the pause menu.
 */
using UnityEngine;

[System.Serializable]
public class SimController : MonoBehaviour {
    public GameObject player1;
    public GameObject player2;
    GameManager GM;
    /// <summary>
    /// Starts as None, so the Pregame request in Start always counts as a change.
    /// </summary>
    SimPauseState state = SimPauseState.None;
    SimShipController HUD_controller1 = null;
    SimShipController HUD_controller2 = null;
    WinCondition win_condition = null;
    bool show_code = false;
    /// <summary>
    /// Holds the listener volume saved on pausing; it is put back on leaving Paused or on exiting
    /// to the menu.
    /// </summary>
    float cached_volume = 0;

	public virtual void Awake () {
        // If several GameManagers are marked legit, the last one found is kept.
        foreach(GameManager i in FindObjectsOfType(typeof(GameManager))) {
            if(i.legit) GM = i;
        }
        if(!GM) Debug.Log("No GameManager found! (SimC)");
        win_condition = gameObject.GetComponent (typeof(WinCondition)) as WinCondition;
        if(!win_condition) Debug.Log("No WinCondition found!");
        // A missing player leaves its HUD controller null, and enable_ships skips it.
        if(player1 != null)
            HUD_controller1 = player1.GetComponent (typeof(SimShipController)) as SimShipController;
        if(player2 != null)
            HUD_controller2 = player2.GetComponent (typeof(SimShipController)) as SimShipController;
	}

    public virtual void Start () {
        // Start runs after the Awake calls, so the controllers are already set when the win
        // condition receives them.
        win_condition.init (HUD_controller1, HUD_controller2);
        change_state (SimPauseState.Pregame);
    }
	
	public virtual void Update () {
        // Pause only toggles between Running and Paused, and only in a map (current_level 0 or
        // more); Pregame, Warmup and Postgame ignore it.
        if(Input.GetButtonUp("Pause") && GM.current_level >= 0) { // In a map
            if(state == SimPauseState.Paused)
                change_state(SimPauseState.Running);
            else if(state == SimPauseState.Running)
                change_state(SimPauseState.Paused);
        }
	}

    public virtual void change_state (SimPauseState new_state) {
        // Repeating the current state does nothing, so a second Paused request cannot overwrite
        // cached_volume with the muted 0.
        if(new_state != state) {
            update_cursor(new_state);
            if(new_state == SimPauseState.Paused) {
                // Mute the game
                cached_volume = AudioListener.volume;
                AudioListener.volume = 0;
            }
            else {
                // Volume is restored only when leaving Paused; state still holds the old value
                // here because it is overwritten below.
                if(state == SimPauseState.Paused)
                    AudioListener.volume = cached_volume;
            }
            // Running, Warmup and Postgame run at normal speed. Every other state, Paused and
            // Pregame included, freezes time at scale 0 and disables the ships.
            if(new_state == SimPauseState.Running || new_state == SimPauseState.Warmup || new_state == SimPauseState.Postgame) {
                Time.timeScale = 1;
                // Turn on the ship(s)
                if(new_state == SimPauseState.Warmup)
                    enable_ships(ShipState.Warmup);
                else
                    enable_ships(ShipState.Run);
            }
            else {
                Time.timeScale = 0;
                // Turn off the ship(s)
                enable_ships(ShipState.Disabled);
            }
            state = new_state;
        }
    }

    void enable_ships (ShipState new_state) {
        if(HUD_controller1 != null)
            HUD_controller1.runState = new_state;
        if(HUD_controller2 != null)
            HUD_controller2.runState = new_state;
    }

    public virtual SimPauseState get_state () {
        return state;
    }

    public virtual void update_cursor(SimPauseState new_state) {
    }

    public virtual void OnGUI () {
        GUI.skin = GM.UISkin;
        draw_HUD ();
        if(!show_code && GM.current_level >= 0) // In a legit map
            draw_code_button();
    }

    public virtual void draw_code_button () {
        GUILayout.BeginArea (new Rect (0, 0, Screen.width, Screen.height));
        GUILayout.FlexibleSpace ();
        GUILayout.BeginHorizontal ();
        GUILayout.FlexibleSpace ();
        if(GUILayout.Button ("Show Code", GM.gui_helper.smallButton)) {
            GM.clickSound.Play();
            show_code = true;
        }
        GUILayout.EndHorizontal ();
        GUILayout.EndArea ();
    }

    // Called in OnGUI()
    public virtual void draw_pause_menu () {
        GUILayout.BeginArea (new Rect (0, 0, Screen.width, Screen.height));
        GUILayout.FlexibleSpace ();
        GUILayout.BeginHorizontal ();
        GUILayout.FlexibleSpace ();
        GUILayout.BeginVertical ("box");
        GUILayout.Label ("SIMULATION PAUSED", GM.gui_helper.bigHeaderSystem);
        if(GUILayout.Button ("Continue Simulation", GM.gui_helper.cautionButton))
            change_state (SimPauseState.Running);
        // Exiting from the pause screen first restores audio and time scale, because the paused
        // state set both to 0 and they carry over to the loaded level.
        if(GUILayout.Button ("Exit to Main Menu")) {
            AudioListener.volume = cached_volume;
            Time.timeScale = 1;
            Application.LoadLevel ("Levels");
        }
        GUILayout.EndVertical ();
        GUILayout.FlexibleSpace ();
        GUILayout.EndHorizontal ();
        GUILayout.FlexibleSpace ();
        GUILayout.EndArea ();
    }

    // Called in OnGUI()
    // Draw ship info, code pane, win condition logic
    public virtual void draw_HUD () {
        GUILayout.BeginArea (new Rect (0, 0, Screen.width, Screen.height));
        GUILayout.BeginHorizontal ();
        draw_ship_info (HUD_controller1);
        GUILayout.FlexibleSpace ();
        win_condition.draw_gui_top();
        GUILayout.FlexibleSpace ();
        draw_ship_info (HUD_controller2);
        GUILayout.EndHorizontal ();
        GUILayout.Space (Screen.height / 20);
        // The helper's return value decides whether the code pane stays open on the next frame;
        // while the pane is open, the pause menu is not drawn.
        if(show_code)
            show_code = GM.gui_helper.show_code(GM.current_level, Screen.width * 0.7f, true, GM.cancelSound);
        else if(state == SimPauseState.Paused) {
            draw_pause_menu ();
        }
        GUILayout.Space (Screen.height / 20);
        GUILayout.FlexibleSpace ();
        GUILayout.BeginHorizontal ();
        GUILayout.FlexibleSpace ();
        win_condition.draw_gui_bottom();
        GUILayout.FlexibleSpace ();
        GUILayout.EndHorizontal ();
        GUILayout.Space (Screen.height / 10);
        GUILayout.EndArea ();
    }

    public virtual void draw_ship_info (SimShipController controller) {
        // A null controller gets only an empty 200-wide label, which keeps the same width as a
        // drawn panel.
        if(controller != null) {
            ShipSimState simstate = controller.get_simstate ();
            ShipInfo ship = simstate.ship;
            // The panel's colours and name come from the style list, indexed by the controller's
            // type.
            ship_style style = GM.gui_helper.shipStyles[controller.type];
            GUIStyle valLabel = new GUIStyle (GUI.skin.label);
            float pb_width = 60;
            float pb_height = 10;

        valLabel.alignment = TextAnchor.MiddleRight;
        valLabel.fixedWidth = 60;

            // Panels of ships not under player control are drawn disabled, and GUI.enabled is
            // reset once the panel is drawn.
            GUI.enabled = simstate.player_control;
            GUILayout.BeginVertical(style.box, GUILayout.Width(200));
            // Ship name
            GUILayout.Label (style.name, style.header);
            // Progress bars
            info_progress_bar ("Health", pb_width, pb_height, ship.health / simstate.max_health, style.color);
            // Bars take a 0–1 fraction, so 30 energy out of a 120 maximum fills a quarter.
            info_progress_bar ("Energy", pb_width, pb_height, ship.energy / simstate.max_energy, style.color);
            info_progress_bar ("Compute Units", pb_width, pb_height, ship.compute / simstate.max_compute, style.color);
            // Labels
            info_label ("Ship Velocity", ship.velocity.magnitude, valLabel);
            info_label ("Ship Angular Velocity", ship.angular_velocity * Mathf.Rad2Deg, valLabel);
            info_label ("Ship Mass", ship.mass, valLabel);
            info_label ("Ship Inertia", ship.inertia * Mathf.Rad2Deg, valLabel);
            GUILayout.EndVertical();
            GUI.enabled = true;
        }
        else
            GUILayout.Label (string.Empty, GUILayout.Width (200));
    }

    public virtual void info_label (string name, float value, GUIStyle value_label) {
        GUILayout.BeginHorizontal ();
        GUILayout.Label (name);
        // Shows two decimals, left-aligned and padded to 12 characters, so 3.14159 shows as "3.14"
        // followed by eight spaces.
        GUILayout.Label (string.Format ("{0,-12:F2}", value), value_label);
        GUILayout.EndHorizontal ();
    }

    public virtual void info_progress_bar (string name, float width, float height, float complete, Color color) {
        GUILayout.BeginHorizontal ();
        GUILayout.Label (name);
        GM.gui_helper.draw_progress_bar (width, height, complete, color, 9);    
        GUILayout.EndHorizontal ();
    }
}
