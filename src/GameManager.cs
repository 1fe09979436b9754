/*
 * Keeps one GameManager alive across scene loads and holds the game's catalogue of levels and
 * sample control listings. Awake either destroys a duplicate or marks this instance legit, makes
 * it persistent and creates its GUIHelper. It then fills level_info and code_info and looks up the
 * scene's SimController. Each later scene load repeats that lookup and turns the scene's build
 * index into a level number, keeping the previous one in last_level. OnGUI hands the skin to the
 * helper on every GUI pass, so the helper must exist by the first GUI event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Skin passed to GUIHelper.init_GUI on each OnGUI call.
    /// </summary>
    public GUISkin UISkin;

    /// <summary>
    /// The Inspector value is used only during Awake; each later scene load overwrites it from the
    /// build index.
    /// </summary>
    public int current_level;

    /// <summary>
    /// Subtracted from a loaded scene's build index to get current_level; e.g. index 2 gives level
    /// 0, index 5 gives level 3, and indices 0 and 1 give negative numbers.
    /// </summary>
    [NonSerialized]
    private static int level_offset = 2;

    /// <summary>
    /// Defaults to true in the constructor and is not read in this class.
    /// </summary>
    public bool skipIntro;

    /// <summary>
    /// Set true only on the instance that passes Awake's single-instance check.
    /// </summary>
    public bool legit;

    /// <summary>
    /// These sources are assigned in the Inspector; this class stores them but never plays them.
    /// </summary>
    public AudioSource acceptSound;

    public AudioSource clickSound;

    public AudioSource cancelSound;

    public AudioSource slideSound;

    public AudioSource computerSound;

    public AudioSource spaceSound;

    public AudioSource successSound;

    public AudioSource countdownSound;

    /// <summary>
    /// Level number before the latest scene load; equals current_level right after Awake.
    /// </summary>
    [HideInInspector]
    public int last_level;

    /// <summary>
    /// Looked up again in every loaded scene; null when the scene has no SimController.
    /// </summary>
    [HideInInspector]
    public SimController sim_controller;

    [HideInInspector]
    public GUIHelper gui_helper;

    /// <summary>
    /// Entries are appended in Awake, in the order of the Add calls in init_level_data.
    /// </summary>
    [HideInInspector]
    public List<level_data> level_info;

    [HideInInspector]
    public List<text_data> code_info;

    /// <summary>
    /// The lists are created here so the Add calls in Awake never meet null. Unity applies
    /// serialized Inspector values after construction, and these can replace these defaults.
    /// </summary>
    public GameManager()
    {
        this.skipIntro = true;
        this.level_info = new List<level_data>();
        this.code_info = new List<text_data>();
    }

    public virtual void Awake()
    {
        // Counts active GameManagers. A persistent one from an earlier scene plus the new scene's
        // copy gives 2, so the newcomer removes itself.
        if (GameObject.FindObjectsOfType(typeof(GameManager)).Length != 1)
        {
            // Destroy takes effect at the end of the frame, so the init calls below still run on
            // the duplicate, which never gets a gui_helper.
            GameObject.Destroy(this.gameObject);
        }
        else
        {
            this.legit = true;
            // Keeps this object through scene loads, so OnLevelWasLoaded fires for every later
            // scene.
            GameObject.DontDestroyOnLoad(this.gameObject);
            // Creates the helper by type name. The as-cast yields null if the name does not
            // produce a GUIHelper, and the check below catches that.
            this.gui_helper = ScriptableObject.CreateInstance("GUIHelper") as GUIHelper;
            if (this.gui_helper)
            {
                this.gui_helper.init(this);
            }
            else
            {
                Debug.Log("Couldn't create GUIHelper!");
            }
        }
        // Runs for surviving and duplicate instances alike. The data lists are filled before the
        // level lookup, and last_level starts equal to current_level.
        this.init_game();
        this.init_level(this.current_level);
        this.last_level = this.current_level;
    }

    public virtual void Start()
    {
    }

    /// <summary>
    /// Unity passes the build index of the scene just loaded. last_level is saved before
    /// current_level is overwritten; swapping the two lines would lose the previous level.
    /// </summary>
    public virtual void OnLevelWasLoaded(int level_num)
    {
        this.last_level = this.current_level;
        this.current_level = level_num - GameManager.level_offset;
        this.init_level(this.current_level);
    }

    /// <summary>
    /// Unity calls OnGUI for each GUI event, possibly several times a frame, so init_GUI runs
    /// repeatedly.
    /// </summary>
    public virtual void OnGUI()
    {
        this.gui_helper.init_GUI(this.UISkin);
    }

    private void init_game()
    {
        this.init_level_data();
        this.init_code_data();
    }

    /// <summary>
    /// Takes the first active SimController in the loaded scenes. A missing one is only logged,
    /// which leaves sim_controller null for callers to handle.
    /// </summary>
    private void init_level(int level_num)
    {
        this.sim_controller = (SimController)GameObject.FindObjectOfType(typeof(SimController));
        if (!this.sim_controller)
        {
            Debug.Log("No level SimController found!");
        }
    }

    /// <summary>
    /// Each level_data takes a name, icon name, description, commentary and scene name. The strings
    /// carry &lt;i&gt; rich-text tags for GUI display, and the last two entries use "none" as their
    /// scene.
    /// </summary>
    private void init_level_data()
    {
        this.level_info.Add(new level_data("Fire Engines", "thrust_icon", "Hook your code up to the ship's controller and fire it up, Trainee.", "This first simple level requires only that the player access the engine component and give it power. It introduces the player to the code environment and how ship components are controlled.", "Thrust"));
        this.level_info.Add(new level_data("Turn Thrusters", "torque_icon", "Now that you've got mobility, use the thrusters to rotate the ship. <i>Do not</i> exceed the maximum safe angular velocity.", "This second level introduces the Thruster component. Here, the player cannot simply mash on the gas as the simulation will detect dangerous angular velocity and compel the player to moderate their use of thrust.", "Torque"));
        this.level_info.Add(new level_data("Velocity", "velocity_icon", "Here, you'll have to match a target velocity. Control your thrust and approach the indicated velocity within the test limits.", "This level builds on the concepts of the first two, now <i>requiring</i> the player to moderate the throttle such that they do not overshoot the velocity target.", "Velocity"));
        this.level_info.Add(new level_data("Sensors", "sensors_icon", "Meet the drone, this one is passive. Use your sensor to scan the area and find it.", "This level introduces the Sensor ship component which allows the player to shoot a ranged sensor beam in any direction. The result indicates only the range at which the beam was reflected.", "Sensor"));
        this.level_info.Add(new level_data("Sensors - V2", "sensors_icon", "Let's run that again, Trainee. You'll need to find targets <i>much</i> faster than that.", "The first version works, but is quite slow. This second attempt repeatedly cuts the scan circle in halves until it finds a target, resulting in a huge improvement in target acquisition time.", "Sensor-v2"));
        this.level_info.Add(new level_data("Orientation", "orient_icon", "Time to put those skills together. Orient your ship <i>directly</i> toward the drone... and keep it there.", "In this level, the user must combine their ability to turn the ship and track a target with the skill they developed in the velocity level of not overshooting the goal.", "Orient"));
        this.level_info.Add(new level_data("Orientation - V2", "orient_icon", "One more time, Trainee, you're bleeding too much energy holding position.", "I improved the first version when I added sound to the thrusters and realized they were oscillating back and forth while tracking the moving sensor beam. This version estimates the true center of the target and improves orientation significantly. An even better version would take into account the fact that the ship is turning.", "Orient-v2"));
        this.level_info.Add(new level_data("Multiple Bogeys", "mult_bogey_icon", "You'll often face more than one enemy in battle. Try your hand at tracking these two drones simultaneously.", "In this level, the player must improve their tracking code and will likely generalize it to handle an arbitrary number of targets. There are a number of very interesting approaches to a solution here and the player is likely to begin defining reusable code modules for ship control.", "none"));
        this.level_info.Add(new level_data("Energy Weapons", "laser_icon", "Lasers are the most common offensive weapon and you'll need to use them well. It's time to take some pot shots at the drones.", "Everyone loves lasers and blowing things up. The Laser component works similarly to the sensor beam and this level provides some fun as the player expands their control code.", "none"));
    }

    /// <summary>
    /// Each text_data pairs a listing name with one string per display line. An empty string is a
    /// blank line, and &lt;color&gt; tags are GUI rich text. The listings are UnityScript-style
    /// source kept as text and are never run here. Their names do not all equal the scene names in
    /// level_info, e.g. "ImprovedSensor" against "Sensor-v2".
    /// </summary>
    private void init_code_data()
    {
        this.code_info.Add(new text_data("Thrust", new string[] {"<color=green>// the simple version is:</color>", "function ShipControl(ship : ShipInfo) {", "  ship.engine.thrust(100);", "}", "", "<color=green>// a slightly more interesting version is actually shown in the simulation</color>", "function ShipControl(ship : ShipInfo) {", "  var thrust = Math.Abs(Math.Sin(Time.time * 2)) * 100 * (Time.time / 4);", "  ship.engine.thrust(thrust);", "}"}));
        this.code_info.Add(new text_data("Torque", new string[] {"function ShipControl(ship : ShipInfo) {", "  var delta_v = (91 * Math.Deg2Rad) - ship.angular_velocity;", "  var desired_torque = delta_v * ship.inertia * .5;", "  ship.torque(desired_torque);", "}"}));
        this.code_info.Add(new text_data("Velocity", new string[] {"function ShipControl(ship : ShipInfo) {", "  var delta_v = velocity - ship.velocity.y;", "  var thrust = delta_v * ship.mass;", "  ship.engine.thrust(thrust);", "}"}));
        // The listed sweep reverses direction each time a hit is lost, so the beam swings back and
        // forth across the target's edge.
        this.code_info.Add(new text_data("Sensor", new string[] {"private var direction : float = 1 * Math.Deg2Rad;", "private var tracking : boolean = false;", "function ShipControl(ship : ShipInfo) {", "  var hit : boolean = ((ship.sensor.distance < ship.sensor.range) && (ship.sensor.distance > 0));", "  if (tracking && !hit) {", "    tracking = false;", "    direction = -direction;", "  } else if (!tracking && hit) {", "    tracking = true;", "  }", "  ship.sensor.pulse(ship.sensor.bearing + direction);", "}"}));
        // The listed scan bisects breadth-first. An empty queue seeds 0 to 2π and pulses at 0;
        // each later frame pops the front interval, pulses its midpoint and queues both halves
        // while the width is at least 10°. E.g. popping 0..2π pulses π, and the next two pops
        // pulse π/2 and 3π/2. A hit switches to Track, and losing it switches to Acquire and flips
        // the step sign so the beam sweeps back.
        this.code_info.Add(new text_data("ImprovedSensor", new string[] {"private var scan_state : ScanType = ScanType.Scan;", "private var acquire_interval : float = 5 * Math.Deg2Rad; // pulse angle increment of the track/re-acquire state", "private var scan_interval : float = 10 * Math.Deg2Rad; // don't bisect an angle smaller than this", "private var scan_queue = new List.<Vector2>();", "", "function ShipControl(ship : ShipInfo) {", "  var hit : boolean = ((ship.sensor.distance < ship.sensor.range) && (ship.sensor.distance > 0));", "  var pulse_dir : float = 0;", "  if (hit) {", "    scan_state = ScanType.Track;", "  } else if (scan_state == ScanType.Track) {", "    scan_state = ScanType.Acquire;", "    acquire_interval = -acquire_interval;", "  }", "  pulse_dir = ship.sensor.bearing + acquire_interval; // any state except for Scan progresses incrementally", "", "  if (scan_state == ScanType.Scan) {  // unfolded recursive bisection, breadth-first using queue", "    if (scan_queue.Count == 0) {", "      pulse_dir = 0; // new full scan so start at the front", "      scan_queue.Add(Vector2(0, 2 * Math.PI));  // seed the recursive bisection", "    } else {", "      var interval = scan_queue[0];", "      scan_queue.RemoveAt(0); // queue pop", "      if ((interval.y - interval.x) >= scan_interval) {", "        pulse_dir = (interval.x + interval.y) / 2;  // bisect the interval", "        scan_queue.Add(Vector2(interval.x, pulse_dir));  // send both sections to the queue", "        scan_queue.Add(Vector2(pulse_dir, interval.y));", "      } // wasted milliseconds here, should keep popping until a valid interval is found", "    }", "  }", "  ship.sensor.pulse(pulse_dir);", "}"}));
        // Same scan as the previous listing; it also saves target_angle on each hit and applies
        // torque toward it while tracking.
        this.code_info.Add(new text_data("ShipOrient", new string[] {"private var scan_state : ScanType = ScanType.Scan;", "private var target_angle : float = 0;", "", "function ShipControl(ship : ShipInfo) {", "  if (scan_state == ScanType.Track) {", "    var heading = Vector2.up;", "    var predicted_heading = Math.rotate_vector(heading, ship.angular_velocity);", "    var predicted_target_angle = target_angle - ship.angular_velocity;", "    var correction = Math.normalize_angle(predicted_target_angle - Math.vector_angle(predicted_heading));", "    ship.ship_torque(correction);", "  }", "  scan_for_target(ship); // keep scanning", "}", "", "private var acquire_interval : float = 5 * Math.Deg2Rad; // pulse angle increment of the track/re-acquire state", "private var scan_interval : float = 10 * Math.Deg2Rad; // don't bisect an angle smaller than this", "private var scan_queue = new List.<Vector2>();", "", "function scan_for_target(ship : ShipInfo) {", "  var hit : boolean = ((ship.sensor.distance < ship.sensor.range) && (ship.sensor.distance > 0));", "  var pulse_dir : float = 0;", "  if (hit) {", "    scan_state = ScanType.Track;", "    target_angle = ship.sensor.bearing;", "  } else if (scan_state == ScanType.Track) {", "    scan_state = ScanType.Acquire;", "    acquire_interval = -acquire_interval;", "  }", "  pulse_dir = ship.sensor.bearing + acquire_interval; // any state except for Scan progresses incrementally", "", "  if (scan_state == ScanType.Scan) {  // unfolded recursive bisection, breadth-first using queue", "    if (scan_queue.Count == 0) {", "      pulse_dir = 0; // new full scan so start at the front", "      scan_queue.Add(Vector2(0, 2 * Math.PI));  // seed the recursive bisection", "    } else {", "      var interval = scan_queue[0];", "      scan_queue.RemoveAt(0); // queue pop", "      if ((interval.y - interval.x) >= scan_interval) {", "        pulse_dir = (interval.x + interval.y) / 2;  // bisect the interval", "        scan_queue.Add(Vector2(interval.x, pulse_dir));  // send both sections to the queue", "        scan_queue.Add(Vector2(pulse_dir, interval.y));", "      } // wasted milliseconds here, should keep popping until a valid interval is found", "    }", "  }", "  ship.sensor.pulse(pulse_dir);", "}"}));
        // Lines wrapped in GUIHelper.caution_color_hex mark what ShipOrient lacks: the two target
        // bounds, the bound updates and the thresholded thruster call. When the target is lost,
        // the bearing becomes the high or low bound depending on the step sign. target_angle then
        // becomes the bounds' midpoint, or the bearing itself while target_angle is still 0.
        this.code_info.Add(new text_data("ImprovedShipOrient", new string[] {"private var scan_state : ScanType = ScanType.Scan;", "private var target_angle : float = 0; // this will remain the predicted target angle, now more accurate", "<color=" + GUIHelper.caution_color_hex + ">private var tgt_low_bound : float = 0;</color>", "<color=" + GUIHelper.caution_color_hex + ">private var tgt_high_bound : float = 0;</color>", "", "function ShipControl(ship : ShipInfo) {", "  if (scan_state == ScanType.Track) {", "    var heading = Vector2.up;", "    var predicted_heading = Math.rotate_vector(heading, ship.angular_velocity);", "    var predicted_target_angle = target_angle - ship.angular_velocity;", "    var correction = Math.normalize_angle(predicted_target_angle - Math.vector_angle(predicted_heading));", "    <color=" + GUIHelper.caution_color_hex + ">if (Mathf.Abs(correction) > .01) { ship.thruster.torque(correction); }</color>", "  }", "  scan_for_target(ship); // keep scanning", "}", "", "private var acquire_interval : float = 5 * Math.Deg2Rad; // pulse angle increment of the track/re-acquire state", "private var scan_interval : float = 10 * Math.Deg2Rad; // don't bisect an angle smaller than this", "private var scan_queue = new List.<Vector2>();", "", "function scan_for_target(ship : ShipInfo) {", "  var hit : boolean = ((ship.sensor.distance < ship.sensor.range) && (ship.sensor.distance > 0));", "  var pulse_dir : float = 0;", "  if (hit) {", "    scan_state = ScanType.Track;", "  } else if (scan_state == ScanType.Track) {", "    scan_state = ScanType.Acquire;", "    <color=" + GUIHelper.caution_color_hex + ">if (acquire_interval > 0) { tgt_high_bound = ship.sensor.bearing; }</color>", "    <color=" + GUIHelper.caution_color_hex + ">else { tgt_low_bound = ship.sensor.bearing; }</color>", "    <color=" + GUIHelper.caution_color_hex + ">target_angle = (target_angle == 0) ? ship.sensor.bearing : (tgt_low_bound + tgt_high_bound) / 2;  // target center should be midway between the scan edges</color>", "    acquire_interval = -acquire_interval;", "  }", "  pulse_dir = ship.sensor.bearing + acquire_interval; // any state except for Scan progresses incrementally", "", "  if (scan_state == ScanType.Scan) {  // unfolded recursive bisection, breadth-first using queue", "    if (scan_queue.Count == 0) {", "      pulse_dir = 0; // new full scan so start at the front", "      scan_queue.Add(Vector2(0, 2 * Math.PI));  // seed the recursive bisection", "    } else {", "      var interval = scan_queue[0];", "      scan_queue.RemoveAt(0); // queue pop", "      if ((interval.y - interval.x) >= scan_interval) {", "        pulse_dir = (interval.x + interval.y) / 2;  // bisect the interval", "        scan_queue.Add(Vector2(interval.x, pulse_dir));  // send both sections to the queue", "        scan_queue.Add(Vector2(pulse_dir, interval.y));", "      } // wasted milliseconds here, should keep popping until a valid interval is found", "    }", "  }", "  ship.sensor.pulse(pulse_dir);", "}"}));
    }
}
