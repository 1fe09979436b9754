/*
 * Drives the game through its own scenes, as a player would, and checks what each job leaves on
 * the screen and in its components. Some tests run Player.Main with a list of steps and read the
 * screens it printed under "--- " headings through Host.Screen. Others reboot the world with
 * Scenes.Boot, play steps with Host.Steps or Player.Wait, and then read PlayerLoop.screen or
 * component fields directly. Some build a small world of their own with Host.Build. Steps are
 * button captions or waits such as wait:4.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// One test a job, through the example's scenes as the player drives them.
public class JobTests {
    /// <summary>
    /// The seven levels that have scenes. Each must show a button on the list and play through to
    /// its win text.
    /// </summary>
    static readonly string[] levels = { "Fire Engines", "Turn Thrusters", "Velocity", "Sensors", "Sensors - V2", "Orientation", "Orientation - V2" };

    [Fact]
    public void Title_shows_its_image_and_Start_while_the_sound_fades_in_the_camera_orbits_and_the_effects_run() {
        Host.Log(Scenes.Boot);
        // The first sample is taken about one second in, while the sound is still fading and the
        // rig is moving. The later wait of 2.5 s gives the fade time to finish before the asserts.
        Host.Log(() => Player.Wait(1));
        AudioSource ambient = Host.Find<GameManager>().spaceSound;
        Transform rig = Host.Find<TitleScreen>().camera_rig.transform;
        float early_volume = ambient.volume;
        Quaternion early_angle = rig.rotation;
        Host.Log(() => Player.Wait(2.5f));

        // An exact match, so the title screen draws nothing but the image and the Start button.
        Assert.Equal(new[] { "(image: title_graphic)", "[Start]" }, PlayerLoop.screen);
        Assert.InRange(early_volume, 0.2f, 0.5f);
        Assert.Equal(1, ambient.volume);
        Assert.NotEqual(early_angle, rig.rotation);
        Assert.Equal(1, Host.Find<EngineParticleEffect>().GetComponent<ParticleSystem>().startSize);
        Assert.True(Host.Find<FlashBeacon>().GetComponent<Light>().enabled);
        // The title scene holds 21 TurnAndMove objects.
        Assert.Equal(21, UnityEngine.Object.FindObjectsOfType(typeof(TurnAndMove)).Length);
    }

    [Fact]
    public void Start_fades_to_the_level_list_where_each_level_with_a_scene_has_a_button_and_Pause_does_nothing() {
        // Pause is clicked on the list screen, and the screen printed last must not show a pause
        // banner.
        var (code, output) = Host.Run("Start", "wait:4", "Pause");
        string list = Host.Screen(output, "final screen");

        Assert.Equal(0, code);
        Assert.All(levels, level => Assert.Contains("[" + level + "] ", list));
        // The leading newline means these levels start a line of plain text with no button. That
        // text is the description after the level's name.
        Assert.Contains("\nMultiple Bogeys You'll often face more than one enemy", list);
        Assert.Contains("\nEnergy Weapons Lasers are the most common offensive weapon", list);
        // Only seven lines start with a bracket, so the levels listed here as plain text have no
        // button.
        Assert.Equal(7, Regex.Matches(list, @"^\[", RegexOptions.Multiline).Count);
        Assert.DoesNotContain("PAUSED", list);
    }

    [Theory]
    [InlineData("Fire Engines", @"Look at her go\.\.\.")]
    [InlineData("Turn Thrusters", @"Nice job with your throttle control\.")]
    [InlineData("Velocity", @"Nice job\. You'll be needing that steady hand soon\.")]
    [InlineData("Sensors", @"\n\d+\.\d seconds\. You'll need to do much better\.")]
    [InlineData("Sensors - V2", @"That was a lot better that time, Trainee\.")]
    [InlineData("Orientation", @"Smooth moves\.|You're using too much gas")]
    [InlineData("Orientation - V2", @"Smooth moves\.|You're using too much gas")]
    public void Each_level_plays_from_its_button_to_its_win_text_and_back_to_the_list(string level, string win_text) {
        // The screen printed under the heading of the Exit click must hold the win text. The final
        // screen must be the list again.
        var (code, output) = Host.Run("Start", level, "Begin Simulation", "Exit to Main Menu");

        Assert.Equal(0, code);
        Assert.Matches(win_text, Host.Screen(output, "click \"Exit to Main Menu\""));
        Assert.Contains("[" + level + "] ", Host.Screen(output, "final screen"));
    }

    [Fact]
    public void HUD_shows_the_player_and_drone_figures_changing_as_the_ship_flies() {
        Host.Log(Scenes.Boot);
        // Four seconds into the Orientation level, so the ship has had time to turn.
        Host.Steps("Start", "Orientation", "Begin Simulation", "wait:4");
        string hud = string.Join("\n", PlayerLoop.screen);

        foreach (string label in new[] { "Trainee", "Drone", "Health", "Energy", "Compute Units", "Ship Mass 1.00", "Ship Inertia 20.00" })
            Assert.Contains(label, hud);
        Assert.Matches(@"^Ship Angular Velocity -?\d+\.\d\d", PlayerLoop.screen.First(line => line.StartsWith("Ship Angular Velocity")));
        // The angular velocity is printed with two decimals, and it is no longer zero.
        Assert.DoesNotMatch(@"^Ship Angular Velocity 0\.00", PlayerLoop.screen.First(line => line.StartsWith("Ship Angular Velocity")));
    }

    [Fact]
    public void Show_Code_lists_the_levels_code_and_Close_hides_it() {
        Host.Log(Scenes.Boot);
        // The wait gives the next OnGUI pass a chance to redraw PlayerLoop.screen after the click.
        Host.Steps("Start", "Sensors - V2", "Show Code", "wait:0.02");

        Assert.Contains("Trainee Code — ImprovedSensor.sc", PlayerLoop.screen);
        Assert.Contains("  ship.sensor.pulse(pulse_dir);", PlayerLoop.screen);
        Assert.DoesNotContain("[Show Code]", PlayerLoop.screen);

        Host.Steps("Close", "wait:0.02");
        Assert.DoesNotContain("Trainee Code — ImprovedSensor.sc", PlayerLoop.screen);
        Assert.Contains("[Show Code]", PlayerLoop.screen);
    }

    [Fact]
    public void Pause_stops_time_and_mutes_until_Continue_and_Exit_returns_to_the_list_with_the_sound_back() {
        Host.Log(Scenes.Boot);
        // The level's fade-in of the sound advances only before Begin Simulation.
        Host.Steps("Start", "Velocity", "wait:2", "Begin Simulation", "wait:4");
        float volume = AudioListener.volume;
        // While paused, the time scale is 0, so Time.Advance adds 0.02 × 0 to the clock each
        // frame. Time.time therefore stays at paused_at through the second-long wait.
        Host.Steps("Pause", "wait:0.1");
        float paused_at = Time.time;
        Host.Steps("wait:1");

        Assert.Contains("SIMULATION PAUSED", PlayerLoop.screen);
        Assert.Equal(paused_at, Time.time);
        Assert.Equal(0, AudioListener.volume);

        Host.Steps("Continue Simulation", "wait:1");
        // One second of running time after Continue. The 0.1 s of slack allows for the frame in
        // which the click is handled.
        Assert.True(Time.time > paused_at + 0.9f);
        Assert.Equal(volume, AudioListener.volume);

        // Exit is clicked from the pause menu, without pressing Continue first.
        Host.Steps("Pause", "Exit to Main Menu");
        // The list's scene is loaded with time running again, as after a level that was not paused.
        Assert.Equal(1, Time.timeScale);
        // One more frame so the list's OnGUI fills PlayerLoop.screen.
        Host.Steps("wait:0.02");
        Assert.Contains(PlayerLoop.screen, line => line.StartsWith("[Fire Engines] "));
        Assert.Equal(volume, AudioListener.volume);
    }

    [Fact]
    public void Laser_fires_bursts_between_recharges_and_a_ship_in_its_beam_loses_health_until_it_blows_up() {
        SimLaser laser = null;
        SimShipController drone = null;
        // A ship at the origin fires a laser with bursts of 1 s, recharges of 1 s and 80 damage a
        // second. It fires at a drone 5 units straight above, whose circle collider has a radius
        // of 1.
        string log = Host.Log(() => Host.Build(() => {
            var ship = new GameObject("Ship");
            ship.AddComponent<SimShipController>();
            ship.AddComponent<Rigidbody2D>();
            laser = ship.AddComponent<SimLaser>();
            laser.burstTime = 1;
            laser.rechargeTime = 1;
            laser.damagePerSec = 80;
            ship.AddComponent<ShipFireLaser>();
            var target = new GameObject("Drone");
            target.transform.position = new Vector3(0, 5, 0);
            drone = target.AddComponent<SimShipController>();
            target.AddComponent<Rigidbody2D>();
            target.AddComponent<CircleCollider2D>().radius = 1;
        }));
        // The test adds no LineRenderer, so the beam read here comes from the ship's own
        // components.
        LineRenderer beam = laser.GetComponent<LineRenderer>();

        log += Host.Log(() => Player.Wait(0.5f));
        Assert.True(beam.enabled);
        // Half a second of beam at 80 a second takes about 40 from the drone's 100, leaving near
        // 60. The range allows a frame either way.
        Assert.InRange(drone.health, 55, 65);

        log += Host.Log(() => Player.Wait(1));
        float after_burst = drone.health;
        Assert.False(beam.enabled);
        // The full one-second burst has taken about 80, leaving near 20. The beam is now off for
        // the recharge.
        Assert.InRange(after_burst, 15, 20);
        log += Host.Log(() => Player.Wait(0.4f));
        // During the recharge, health does not change.
        Assert.Equal(after_burst, drone.health);

        log += Host.Log(() => Player.Wait(0.7f));
        Assert.True(beam.enabled);
        // The next burst starts after the second-long recharge. About half a second more of beam
        // takes roughly 40 from the last 20 or so, which drives health below zero and logs the
        // explosion.
        Assert.True(drone.health < 0);
        Assert.Contains("Boom!", log);
    }

    [Fact]
    public void ShipTest_drives_the_engine_along_its_thrust_curve() {
        SCEngine engine = null;
        Host.Build(() => {
            var ship = new GameObject("Ship");
            ship.AddComponent<SimShipController>();
            ship.AddComponent<Rigidbody2D>();
            engine = ship.AddComponent<SCEngine>();
            ship.AddComponent<ShipTest>();
        });

        foreach (float t in new[] { 1f, 3f, 8f }) {
            // Waits by the difference so the checks fall at the absolute times 1, 3 and 8 s.
            Player.Wait(t - Time.time);
            // The expected thrust is |sin t| × 100 × t / 4, clamped to 0..100. At t = 1 that is
            // 0.841 × 100 × 0.25 ≈ 21.04, and at t = 3 it is 0.141 × 100 × 0.75 ≈ 10.58.
            Assert.Equal(Mathf.Clamp(Mathf.Abs(Mathf.Sin(Time.time)) * 100 * (Time.time / 4), 0, 100), engine.current_thrust, 3);
        }
        // At t = 8, 0.989 × 100 × 2 ≈ 198, which the clamp holds at the engine's limit of 100.
        Assert.Equal(100, engine.current_thrust);
    }
}
