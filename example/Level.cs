/*
 * Builds one level's objects in memory and hands them to the host as public fields. The
 * constructor opens a fresh player for the scene number, makes each object through Make, which
 * registers it with the player, and wires the GameDialogs, LevelStart, CollisionDetection and
 * Detection2 fields to them. Spot adds bare reference points, while Put and Target add objects
 * with colliders. Trigger, Crash and Leave send collision messages to the car's behaviours, and
 * Walk sends one to the walker; each message carries the other object's Collider.
 */
using UnityEngine;

/// <summary>
/// Builds in code the objects that a level's scene would hold, wired as the scene wires them, on a
/// freshly opened player; the example and the tests play on it. Physics doesn't run on the stand-in,
/// so Trigger, Crash, Leave and Walk send the messages that it would send.
/// </summary>
public class Level
{
    public GameObject camera, pause, controls, walker, car;
    public GameObject parking, parking2, parking3, parking4, parking5, destination, hazard;
    public GameDialogs dialogs;
    public LevelStart start;
    public Detection2 detection;

    public Level(int scene)
    {
        // This must come first, because opening the player clears its object list, so anything
        // made before this line would drop out of the scene.
        Player.Open(scene);
        camera = Make("Main Camera", tag: "MainCamera");
        camera.transform.position = new Vector3(0, 50, -10);
        camera.AddComponent<TimeController>().enabled = false;
        var controllers = Make("controllers");
        pause = Make("pause", parent: controllers, tag: "pause");
        pause.AddComponent<BoxCollider>().enabled = false;
        controls = Make("controls", false);
        // The walker test reads the cash through dialogs.tmcash after the walker has earned it, so
        // the dialogs and the walker's CollisionDetection must hold this one TextMesh.
        var cash = Make("cash").AddComponent<TextMesh>();

        dialogs = camera.AddComponent<GameDialogs>();
        dialogs.success = Make("success", false);
        dialogs.failed = Make("failed", false);
        dialogs.timesup = Make("timesup", false);
        dialogs.gameover = Make("gameover", false);
        dialogs.paused = Make("paused", false);
        dialogs.allBG = Make("allBG", false);
        dialogs.gearpad = Make("gearpad", parent: controllers);
        dialogs.breakpad = Make("breakpad", parent: controllers);
        dialogs.racepad = Make("racepad", parent: controllers);
        dialogs.tmcash = cash;
        dialogs.loading = Make("loading", false);
        dialogs.joystickcontrols = controls;

        start = Make("level start").AddComponent<LevelStart>();
        start.MD = Make("mission", false);
        start.LSB = Put("start button");
        // With the button parented under the mission dialog, Physics.Raycast skips it whenever the
        // dialog is hidden, since only objects active in the hierarchy are searched.
        start.LSB.transform.parent = start.MD.transform;
        // The button sits one unit in front of the camera. A click at screen point (0,0,0) becomes
        // a ray from (0,50,-10) along +z, which enters this 1-unit box at z -9.5, so the start
        // click of the example and the tests lands here.
        start.LSB.transform.position = new Vector3(0, 50, -9);
        start.Loading = dialogs.loading;
        start.pizzaWalkChar = walker = Make("walker", false);
        start.gamescontrols = controls;
        start.cam = camera.AddComponent<Camera>();
        var walk = walker.AddComponent<CollisionDetection>();
        walk.controls = controls;
        walk.tmCash = cash;

        car = Make("car");
        // Height 1 matters, because AssertParkedAt expects a parked car at the reference spot's x
        // and z but still at y 1, while Spot puts its points at y 0.
        car.transform.position = new Vector3(0, 1, 0);
        // The tests read isKinematic through detection.rigidbody, which looks the Rigidbody up on
        // Detection2's own object, so both must stay on the car.
        car.AddComponent<Rigidbody>();
        car.AddComponent<AudioSource>();
        car.AddComponent<CarController>();
        car.AddComponent<Rotation>();
        detection = car.AddComponent<Detection2>();
        detection.arrow2 = Make("arrow2");
        detection.arrow3 = Make("arrow3", false);
        detection.arrow4 = Make("arrow4", false);
        detection.parking33 = Make("parking33", false);
        detection.parking44 = Make("parking44", false);
        detection.destinationPoint = Make("destination point", false);
        // Each turn pair has squares summing to 1, so Spot gets a unit quaternion turning about y,
        // and (1, 0) is a half turn. The parking test expects the car to take these positions and
        // rotations exactly.
        detection.parkingRef = Spot("parkingRef", 10, 20, 0.6f, 0.8f);
        detection.parkingRef2 = Spot("parkingRef2", -15, 5, 0.8f, 0.6f);
        detection.parkingRef4 = Spot("parkingRef4", 30, -8, 1, 0);
        detection.targetCounter = Make("target counter").AddComponent<TextMesh>();
        // The names make PlayOneShot print "Sound: complete" or "Sound: fail", the lines the tests
        // look for.
        detection.completeSound = new AudioClip { name = "complete" };
        detection.failSound = new AudioClip { name = "fail" };
        detection.gamecontrol = controls;

        parking = Put("Parking");
        parking2 = Put("Parking2");
        parking3 = Put("Parking3");
        parking4 = Put("Parking4");
        parking5 = Put("Parking5");
        destination = Put("destination");
        hazard = Put("water", "fail");
    }

    static GameObject Make(string name, bool active = true, GameObject parent = null, string tag = "Untagged")
    {
        var made = new GameObject(name) { tag = tag };
        made.SetActive(active);
        if (parent) made.transform.parent = parent.transform;
        return made;
    }

    static GameObject Spot(string name, float x, float z, float turnY, float turnW)
    {
        var made = Make(name);
        made.transform.position = new Vector3(x, 0, z);
        made.transform.rotation = new Quaternion(0, turnY, 0, turnW);
        return made;
    }

    /// <summary>An object with a BoxCollider, such as a bay, a wall or the ground.</summary>
    public GameObject Put(string name, string tag = "Untagged")
    {
        var made = Make(name, tag: tag);
        made.AddComponent<BoxCollider>();
        return made;
    }

    /// <summary>A target car or a pedestrian, tagged as the scene tags it.</summary>
    public GameObject Target(string tag)
    {
        var made = Put(tag, tag);
        made.AddComponent<CharterScript>();
        made.AddComponent<Animation>();
        return made;
    }

    /// <summary>
    /// This passes the other object's first Collider. Every MonoBehaviour on the car that has an
    /// OnTriggerEnter method gets it, and if none has one, a no-receiver line is printed instead.
    /// </summary>
    public void Trigger(GameObject other) => car.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());

    /// <summary>
    /// The collider is wrapped in a Collision, the form OnCollisionEnter receives. Leave does the
    /// same for OnCollisionExit, which the crash test needs before a second crash counts.
    /// </summary>
    public void Crash(GameObject other) => car.SendMessage("OnCollisionEnter", new Collision { collider = other.GetComponent<Collider>() });

    public void Leave(GameObject other) => car.SendMessage("OnCollisionExit", new Collision { collider = other.GetComponent<Collider>() });

    /// <summary>
    /// This goes to the walker rather than the car, and the walker's only behaviour,
    /// CollisionDetection, receives it.
    /// </summary>
    public void Walk(GameObject other) => walker.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = other.GetComponent<Collider>() });
}
