/*
 * Checks single rules of the game's components one at a time: angle helpers and their compute
 * cost, the sim-state snapshot, clamps on engine, thruster and sensor, fades and sound waits,
 * win-condition phases, game-manager copies, particle effects and beacons. Most tests build a
 * small world with Host.Build, using Ship to make a ship object. They then call component methods
 * directly and step time with PlayerLoop.Frame or Player.Wait. The rest play the real scenes
 * through Scenes.Boot and Host.Steps.
 */
using UnityEngine;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests {
    /// <summary>
    /// Makes a ship with a controller, a Rigidbody2D and the given parts. Called inside a build
    /// callback, so the parts wake only after the whole scene exists.
    /// </summary>
    static GameObject Ship(params System.Type[] parts) {
        var ship = new GameObject("Ship");
        ship.AddComponent<SimShipController>();
        ship.AddComponent<Rigidbody2D>();
        foreach (System.Type part in parts)
            ship.AddComponent(part);
        return ship;
    }

    [Fact]
    public void Angle_helpers_wrap_and_measure_and_the_costly_ones_stop_when_compute_runs_out() {
        SimShipController ship = null;
        Host.Build(() => ship = Ship().GetComponent<SimShipController>());

        // 3π/2 wraps to −π/2, and −π comes back as π, so π is the end of the range that is kept.
        Assert.Equal(-Mathf.PI / 2, ship.normalize_angle(3 * Mathf.PI / 2), 5);
        Assert.Equal(Mathf.PI, ship.normalize_angle(-Mathf.PI), 5);
        // The absolute form moves −π/2 up by a full turn to 3π/2.
        Assert.Equal(3 * Mathf.PI / 2, ship.normalize_angle_abs(-Mathf.PI / 2), 5);
        // A vector along +x gives −90°, which matches atan2(−x, y): angles are counted
        // counter-clockwise from up, as in the Rigidbody2D stub.
        Assert.Equal(-90, ship.vector_angle_deg(new Vector2(1, 0)), 4);

        // With 3 units of compute, the two calls that follow take 2 between them. Rotating up by
        // π/2 counter-clockwise gives (−1, 0).
        ship.compute = 3;
        Vector2 turned = ship.rotate_vector(Vector2.up, Mathf.PI / 2);
        Assert.Equal(-1, turned.x, 5);
        Assert.Equal(0, turned.y, 5);
        Assert.Equal(-Mathf.PI / 2, ship.vector_angle(new Vector2(1, 0)), 5);
        Assert.Equal(1, ship.compute);
        // With 1 unit left, both helpers refuse: they return zero and take no compute.
        Assert.Equal(Vector2.zero, ship.rotate_vector(Vector2.up, 1));
        Assert.Equal(0, ship.vector_angle(new Vector2(1, 0)));
        Assert.Equal(1, ship.compute);
    }

    [Fact]
    public void Sim_state_is_taken_once_per_physics_step_and_gives_control_only_to_a_running_ship() {
        SimShipController ship = null;
        Host.Build(() => ship = Ship().GetComponent<SimShipController>());

        // The first snapshot is taken in the current physics step. Changing health afterwards does
        // not show until a FixedUpdate has run, which PlayerLoop.Frame does while time is running.
        ShipSimState first = ship.get_simstate();
        ship.health = 50;
        Assert.Equal(100, ship.get_simstate().ship.health);
        Assert.True(first.player_control);

        ship.runState = ShipState.Warmup;
        PlayerLoop.Frame();
        Assert.Equal(50, ship.get_simstate().ship.health);
        // A ship in Warmup gets a snapshot without player control.
        Assert.False(ship.get_simstate().player_control);
    }

    [Fact]
    public void Engine_and_thrusters_clamp_to_their_limits_and_to_the_energy_left() {
        GameObject ship = null;
        Host.Build(() => ship = Ship(typeof(SCEngine), typeof(SCThruster)));
        var controller = ship.GetComponent<SimShipController>();
        var engine = ship.GetComponent<SCEngine>();
        var thruster = ship.GetComponent<SCThruster>();

        // A request of 500 is held at 100 and charges 100 of the starting 100000 energy. A
        // negative request is held at 0.
        engine.thrust(500);
        Assert.Equal(100, engine.current_thrust);
        Assert.Equal(100000 - 100, controller.energy);
        engine.thrust(-5);
        Assert.Equal(0, engine.current_thrust);

        controller.energy = 30;
        // With only 30 energy left, a request of 50 gives 30 thrust and empties the store.
        engine.thrust(50);
        Assert.Equal(30, engine.current_thrust);
        Assert.Equal(0, controller.energy);

        controller.energy = 10;
        // The clamp to energy keeps the sign: −50 with 10 energy gives −10.
        thruster.torque(-50);
        Assert.Equal(-10, thruster.current_force);
        Assert.Equal(0, controller.energy);
    }

    [Fact]
    public void Sensor_reports_the_distance_to_what_it_hits_or_its_range_and_needs_compute_and_energy() {
        GameObject ship = null;
        Host.Build(() => {
            ship = Ship(typeof(SCSensor));
            var drone = new GameObject("Drone");
            // The drone sits 20 units along −x from the ship at the origin, with a radius of 1.5.
            drone.transform.position = new Vector3(-20, 0, 0);
            drone.AddComponent<CircleCollider2D>().radius = 1.5f;
        });
        var controller = ship.GetComponent<SimShipController>();
        var sensor = ship.GetComponent<SCSensor>();
        var line = ship.GetComponent<LineRenderer>();

        // An angle of π/2, counter-clockwise from up, points along −x, so the ray meets the circle
        // at 20 − 1.5 = 18.5.
        sensor.pulse(Mathf.PI / 2);
        Assert.Equal(18.5f, sensor.distance, 3);
        Assert.True(line.enabled);
        // Straight up misses the drone, so the distance reads as the sensor's full range.
        sensor.pulse(0);
        Assert.Equal(sensor.range, sensor.distance);
        Assert.Equal(0, sensor.bearing);

        controller.compute = 0.5f;
        // With too little compute, and then with too little energy, the pulse is refused and the
        // bearing keeps its last value of 0.
        sensor.pulse(Mathf.PI / 2);
        Assert.Equal(0, sensor.bearing);
        controller.compute = 100;
        controller.energy = 0.5f;
        sensor.pulse(Mathf.PI / 2);
        Assert.Equal(0, sensor.bearing);

        // The sensor's line is only shown for a short while after a pulse.
        Player.Wait(0.1f);
        Assert.False(line.enabled);
    }

    [Fact]
    public void Fader_reports_its_end_once_runs_its_callback_and_leaves_the_final_volume() {
        AudioSource sound = null;
        Host.Build(() => sound = new GameObject("Sound").AddComponent<AudioSource>());
        int calls = 0;
        // A fader made with a GUIHelper from CreateInstance. It fades the source from volume 1 to
        // 0 over one second.
        var fader = new GUIFader((GUIHelper)ScriptableObject.CreateInstance("GUIHelper"), 1);

        fader.start_fade(FadeType.FadeOut, () => calls++, sound, 1, 0, true);
        Assert.Equal(1, sound.volume);
        Player.Wait(0.5f);
        Assert.Equal(FadeType.None, fader.is_complete());
        // Halfway through the fade, the volume is halfway at 0.5, and the callback has not run
        // yet.
        Assert.Equal(0.5f, sound.volume, 2);
        Assert.Equal(0, calls);

        Player.Wait(0.5f);
        // The end is reported once, as FadeOut, and the callback runs once. Later calls give None
        // and do not call it again.
        Assert.Equal(FadeType.FadeOut, fader.is_complete());
        Assert.Equal(0, sound.volume);
        Assert.Equal(1, calls);
        Assert.Equal(FadeType.None, fader.is_complete());
        Assert.Equal(1, calls);
        Assert.False(fader.is_fading());
    }

    [Fact]
    public void Wait_sound_finishes_only_after_its_sound_was_seen_playing() {
        AudioSource sound = null;
        Host.Build(() => sound = new GameObject("Sound").AddComponent<AudioSource>());

        var wait = new WaitSound(sound);
        // Not finished while the sound is still playing.
        Assert.False(wait.is_finished());
        Player.Wait(1);
        Assert.True(wait.is_finished());

        // A wait made after the sound stopped never saw it play, so it never finishes.
        var unseen = new WaitSound(sound);
        sound.Stop();
        Assert.False(unseen.is_finished());
    }

    [Fact]
    public void Win_condition_waits_for_the_accept_sound_then_the_countdown_before_the_sim_runs_and_marks_the_local_winner() {
        Host.Log(Scenes.Boot);
        Host.Steps("Start", "Fire Engines", "wait:0.02");
        SimController sim = Host.Find<SimController>();
        WinCondition win = Host.Find<WinCondition>();
        // Before Begin Simulation, the level sits in Pregame with time stopped.
        Assert.Equal(SimPauseState.Pregame, sim.get_state());
        Assert.Equal(0, Time.timeScale);

        Host.Steps("Begin Simulation", "wait:0.5");
        // Half a second after the click, the state is still Pregame while the accept sound plays.
        // A further second reaches Warmup, which has no player control. Two more seconds reach
        // Running.
        Assert.Equal(SimPauseState.Pregame, sim.get_state());
        Host.Steps("wait:1");
        Assert.Equal(SimPauseState.Warmup, sim.get_state());
        Assert.False(sim.player1.GetComponent<SimShipController>().get_simstate().player_control);
        Host.Steps("wait:2");
        Assert.Equal(SimPauseState.Running, sim.get_state());
        Assert.False(win.is_winner);

        Host.Steps("Exit to Main Menu");
        Assert.Equal(SimPauseState.Postgame, sim.get_state());
        // Exiting ends the game in Postgame with winner 0, which counts as the local winner.
        Assert.Equal(0, win.winner);
        Assert.True(win.is_winner);
    }

    [Fact]
    public void Game_manager_copies_destroy_themselves_and_the_level_is_the_build_index_less_two() {
        Host.Log(Scenes.Boot);
        GameManager original = Host.Find<GameManager>();
        // The title scene gives −2, so it is build index 0. The list scene gives −1, at index 1.
        Assert.Equal(-2, original.current_level);

        Host.Steps("Start");
        Host.Log(() => Player.Wait(3));
        // The copy of the game manager in the newly loaded scene has destroyed itself, and only
        // the original remains.
        Assert.Equal(new Object[] { original }, Object.FindObjectsOfType(typeof(GameManager)));
        Assert.Equal(-1, original.current_level);

        Host.Steps("Velocity");
        Assert.Equal(new Object[] { original }, Object.FindObjectsOfType(typeof(GameManager)));
        // Velocity reports level 2, so it is build index 4. The original now points at that
        // scene's SimController.
        Assert.Equal(2, original.current_level);
        Assert.Same(Host.Find<SimController>(), original.sim_controller);
    }

    [Fact]
    public void Exhaust_scales_with_thrust_and_jets_show_on_the_side_of_the_torque() {
        GameObject ship = null;
        ParticleSystem exhaust = null, port = null, starboard = null;
        Host.Build(() => {
            ship = Ship(typeof(SCEngine), typeof(SCThruster), typeof(ThrusterParticleEffect));
            exhaust = Child(ship, "Exhaust");
            exhaust.gameObject.AddComponent<EngineParticleEffect>();
            port = Child(ship, "Port");
            starboard = Child(ship, "Starboard");
            ship.GetComponent<ThrusterParticleEffect>().portThruster = port.gameObject;
            ship.GetComponent<ThrusterParticleEffect>().starboardThruster = starboard.gameObject;
        });
        var engine = ship.GetComponent<SCEngine>();
        var thruster = ship.GetComponent<SCThruster>();

        engine.current_thrust = 5;
        PlayerLoop.Frame();
        // Low thrust shows no exhaust, and 15 gives a size of 0.2.
        Assert.Equal(0, exhaust.startSize);
        engine.current_thrust = 15;
        PlayerLoop.Frame();
        Assert.Equal(0.2f, exhaust.startSize, 5);

        // Negative torque shows the starboard jet and positive torque the port jet. The other jet
        // is hidden each time.
        thruster.torque(-1);
        PlayerLoop.Frame();
        Assert.Equal(0, port.startSize);
        Assert.Equal(1, starboard.startSize);
        thruster.torque(1);
        PlayerLoop.Frame();
        Assert.Equal(1, port.startSize);
        Assert.Equal(0, starboard.startSize);
    }

    /// <summary>
    /// Adds a particle system on a new child of the given object.
    /// </summary>
    static ParticleSystem Child(GameObject parent, string name) {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child.AddComponent<ParticleSystem>();
    }

    [Fact]
    public void Beacons_flash_through_their_cycles_and_go_dark_when_disabled() {
        Light ping_pong = null, shifted = null, sine = null, navigation = null;
        Host.Build(() => {
            ping_pong = Beacon(BeaconFlashType.PingPong, 0);
            shifted = Beacon(BeaconFlashType.PingPong, 0.5f);
            sine = Beacon(BeaconFlashType.SineWave, 0);
            navigation = Beacon(BeaconFlashType.Navigation, 0);
        });
        // The beacons start flashing only once their state is set to Run.
        foreach (FlashBeacon beacon in Object.FindObjectsOfType(typeof(FlashBeacon)))
            beacon.set_state(ShipState.Run);

        Assert.Equal(1, navigation.intensity);
        Player.Wait(0.04f);
        // The navigation light goes dark 0.04 s in and is lit again 0.04 s later.
        Assert.Equal(0, navigation.intensity);
        Player.Wait(0.04f);
        Assert.Equal(1, navigation.intensity);

        // Waits by the difference to reach the absolute time 0.5 s. At that moment the ping-pong
        // light is full, the one offset by 0.5 is dark, and the sine light is at half.
        Player.Wait(0.5f - Time.time);
        Assert.Equal(1, ping_pong.intensity, 2);
        Assert.Equal(0, shifted.intensity, 2);
        Assert.Equal(0.5f, sine.intensity, 2);
        Player.Wait(0.76f - Time.time);
        // Falling linearly from 1 at 0.5 s at 2 a second gives 1 − 0.26 × 2 = 0.48 at 0.76 s.
        Assert.Equal(0.48f, ping_pong.intensity, 2);
        Assert.Equal(0, sine.intensity, 2);

        sine.GetComponent<FlashBeacon>().set_state(ShipState.Disabled);
        // Disabled beacons turn their light off and leave its intensity at 0.
        Assert.False(sine.enabled);
        Assert.Equal(0, sine.intensity);
    }

    /// <summary>
    /// A beacon needs a Light, a Renderer with a Material, and a FlashBeacon set to the given flash
    /// type and cycle offset.
    /// </summary>
    static Light Beacon(BeaconFlashType flash, float offset) {
        var beacon = new GameObject("Beacon");
        var light = beacon.AddComponent<Light>();
        beacon.AddComponent<Renderer>().material = new Material();
        var flasher = beacon.AddComponent<FlashBeacon>();
        flasher.flashType = flash;
        flasher.cycleOffset = offset;
        return light;
    }
}
