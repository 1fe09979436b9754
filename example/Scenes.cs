// The host's part: the game's scenes as the Unity scene files would hold them, in build order,
// with the level designer's inspector values.
using System;
using UnityEngine;

/// <summary>
/// Each private method builds the objects of one scene, and Boot hands PlayerLoop the name and
/// builder of each.
/// </summary>
public static class Scenes {
    /// <summary>
    /// The placeholder texture is registered before the scenes are handed over, so it is already in
    /// Resources before any scene builder can run.
    /// </summary>
    public static void Boot() {
        // Missing art: a blank placeholder.
        Resources.Register("title_graphic", new Texture2D(1, 1) { name = "title_graphic" });
        // A scene's index is its place in this list: Title is 0, Levels 1, Thrust 2, and so on to
        // OrientV2 at 8.
        PlayerLoop.Boot(("Title", Title), ("Levels", Levels),
            ("Thrust", Thrust), ("Torque", Torque), ("Velocity", Velocity),
            ("Sensor", Sensor), ("Sensor-v2", SensorV2), ("Orient", Orient), ("Orient-v2", OrientV2));
    }

    static void Title() {
        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.UISkin = new GUISkin { name = "UISkin" };
        // A custom style carries only its name, and the GUI stub's GetStyle matches styles by
        // name. These seven names, plus box, button and label, therefore resolve; any other name
        // logs a message and yields a blank style.
        gm.UISkin.customStyles = Array.ConvertAll(new[] { "WinLabel", "DimBox", "BigHeader", "OptionHeader", "SmallHeader", "TextParagraph", "CodeText" },
            style => new GUIStyle { name = style });
        // Each length is how many real seconds the stub AudioSource reports isPlaying after Play:
        // for example, 1 s for acceptSound and 0.2 s for clickSound.
        gm.acceptSound = Sound(gm, 1);
        gm.clickSound = Sound(gm, 0.2f);
        gm.cancelSound = Sound(gm, 0.2f);
        gm.slideSound = Sound(gm, 0.5f);
        gm.computerSound = Sound(gm, 1);
        gm.spaceSound = Sound(gm, 60);
        gm.successSound = Sound(gm, 2);
        gm.countdownSound = Sound(gm, 2);
        // With loop set, isPlaying stays true until Stop is called, so the 60-second length never
        // ends the space sound.
        gm.spaceSound.loop = true;
        gm.spaceSound.Play();

        var rig = new GameObject("CameraRig");
        Child(rig, "Camera").AddComponent<Camera>();
        var hero = new GameObject("HeroShip");
        hero.AddComponent<SimShipController>();
        hero.AddComponent<Rigidbody2D>();
        hero.AddComponent<SCFXEngine>();
        hero.AddComponent<SCThruster>();
        Effects(hero, BeaconFlashType.Navigation);
        var title = new GameObject("TitleScreen").AddComponent<TitleScreen>();
        title.heroShip = hero;
        title.camera_rig = rig;

        var field = new GameObject("AsteroidField").AddComponent<FieldGenerator>();
        field.gameObject.AddComponent<ParticleSystem>();
        field.objectCount = 20;
        // The template is built like any GameObject, so it joins PlayerLoop.objects and stays in
        // the scene, besides being the field's object.
        field.@object = new GameObject("Asteroid");
        field.@object.AddComponent<TurnAndMove>();
    }

    static void Levels() {
        new GameObject("GameManager").AddComponent<GameManager>();
        var sim = new GameObject("SimController");
        sim.AddComponent<SimController>();
        sim.AddComponent<WinLevels>();
        new GameObject("LevelSelect").AddComponent<LevelSelect>();
    }

    /// <summary>
    /// Ship's arguments are mass, inertia, drag and angular drag. The Thrust and Velocity ships
    /// lose spin through angular drag 0.5, the Torque ship has none, and the four drone levels use
    /// inertia 20.
    /// </summary>
    static void Thrust() { Level<WinThrust>(Ship<ShipThrust>(1, 1, 0, 0.5f)); }
    static void Torque() { Level<WinTorque>(Ship<ShipTorque>(1, 1, 0, 0)); }
    static void Velocity() { Level<WinVelocity>(Ship<ShipSeekVelocity>(1, 1, 0, 0.5f)); }
    /// <summary>
    /// The drone is built first so that one object serves both as the sim's player2 and as the win
    /// condition's target.
    /// </summary>
    static void Sensor() { GameObject drone = Drone(); Level<WinSensor>(Ship<ShipFindTarget>(1, 20, 0, 0.5f), drone).target = drone; }
    static void SensorV2() { GameObject drone = Drone(); Level<WinSensor>(Ship<ShipSweepScanner>(1, 20, 0, 0.5f), drone).target = drone; }
    static void Orient() { GameObject drone = Drone(); Level<WinOrient>(Ship<ShipPointTarget>(1, 20, 0, 0.5f), drone).target = drone; }
    static void OrientV2() { GameObject drone = Drone(); Level<WinOrient>(Ship<ShipSweepAndAim>(1, 20, 0, 0.5f), drone).target = drone; }

    // A manager copy, which destroys itself, and the sim with the level's win condition.
    static T Level<T>(GameObject player, GameObject drone = null) where T : WinCondition {
        new GameObject("GameManager").AddComponent<GameManager>();
        var sim = new GameObject("SimController").AddComponent<SimController>();
        sim.player1 = player;
        sim.player2 = drone;
        // The win condition goes on the sim's own GameObject and is returned so the drone levels
        // can set its target.
        return sim.gameObject.AddComponent<T>();
    }

    // The player's ship, flown by the level's ship code T.
    static GameObject Ship<T>(float mass, float inertia, float drag, float angularDrag) where T : MonoBehaviour {
        var ship = new GameObject("PlayerShip");
        var controller = ship.AddComponent<SimShipController>();
        controller.type = ShipType.Player;
        controller.compute = 100000;
        var body = ship.AddComponent<Rigidbody2D>();
        body.mass = mass;
        body.inertia = inertia;
        body.drag = drag;
        body.angularDrag = angularDrag;
        // Player ships get collider radius 1; the drone in Drone gets 1.5.
        ship.AddComponent<CircleCollider2D>().radius = 1;
        ship.AddComponent<SCEngine>();
        ship.AddComponent<SCThruster>();
        ship.AddComponent<SCSensor>();
        ship.AddComponent<T>();
        Effects(ship, BeaconFlashType.SineWave);
        return ship;
    }

    // A passive drone 20 units to the player's left.
    static GameObject Drone() {
        var drone = new GameObject("Drone");
        // This is set before the drone has any parent, so its world and local position are both
        // (-20, 0, 0).
        drone.transform.position = new Vector3(-20, 0, 0);
        drone.AddComponent<SimShipController>().type = ShipType.Drone;
        drone.AddComponent<Rigidbody2D>();
        drone.AddComponent<CircleCollider2D>().radius = 1.5f;
        return drone;
    }

    // The exhaust, the two thruster jets and the beacon.
    static void Effects(GameObject ship, BeaconFlashType flash) {
        Child(ship, "Exhaust").AddComponent<EngineParticleEffect>();
        var jets = ship.AddComponent<ThrusterParticleEffect>();
        jets.portThruster = Child(ship, "PortJet");
        jets.portThruster.AddComponent<ParticleSystem>();
        jets.starboardThruster = Child(ship, "StarboardJet");
        jets.starboardThruster.AddComponent<ParticleSystem>();
        var beacon = Child(ship, "Beacon");
        beacon.AddComponent<Light>();
        beacon.AddComponent<Renderer>().material = new Material();
        // The colour goes on the material just assigned. GetComponent finds this Renderer because
        // it is the only Renderer on the beacon.
        beacon.GetComponent<Renderer>().material.SetColor("_EmissionColor", Color.red);
        beacon.AddComponent<FlashBeacon>().flashType = flash;
    }

    /// <summary>
    /// The parent setter keeps world position, and a new object stands at the origin, so the
    /// child's local position becomes the parent's position negated. Every parent here is itself at
    /// the origin when Child runs, so each child sits on its parent.
    /// </summary>
    static GameObject Child(GameObject parent, string name) {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    static AudioSource Sound(GameManager gm, float length) {
        // Every call adds another AudioSource to the manager's GameObject, so the eight sounds are
        // separate components on one object.
        var sound = gm.gameObject.AddComponent<AudioSource>();
        sound.length = length;
        return sound;
    }
}
