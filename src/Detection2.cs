/*
 * Turns the vehicle's triggers and collisions into level outcomes. Touching objects tagged "cars"
 * raises a shared static score, and Update compares it with a per-scene target to start
 * levelComplete. Pedestrian tags and most solid collisions start levelFailed. Named parking
 * triggers snap the vehicle into a reference pose, freeze it and switch which arrows and next bays
 * are active. Both outcome coroutines end by asking the camera's GameDialogs for a dialog and
 * setting Time.timeScale to 0. counterScore and pizzaboy are static and outlive a scene, so Start
 * resets them on each load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Detection2 : MonoBehaviour
{

    RaycastHit hit;
    public GameObject parking,parking3;
    public GameObject destinationPoint;
    public GameObject parkingRef;
    public GameObject parkingRef2;
    public GameObject parkingRef4;
    private bool parked =false,parked2 = false,parked11 = false,parked22 = false;
    Camera cam;
    public GameObject[] ayazLife;
    public AudioClip completeSound;
    public AudioClip crash;
    public Transform pi;
    public Transform water;
    public Transform waterfall;
    public Transform park;
    public Transform park2;
    public Transform parkTwo1;
    public Transform parkTwo2;
    private int levels;
    private bool charbost=false;
    public GameObject arrow1;
    public GameObject arrow2;
    public GameObject arrow3;
    public GameObject arrow4;
    public GameObject front;
    public GameObject hand;
    public GameObject woodsb;
    float direction;
    float direction2;

    public Transform target;
    public Transform parkk;
    public Transform parkk2;
    public TextMesh targetCounter;
    public GameObject parking22;
    public GameObject parking33;
    public GameObject parking44;
    public GameObject wall2;
    public GameObject liefs;
    /// <summary>
    /// Each flag lets its bay's branch in OnTriggerEnter run once; Parking5 has no such flag.
    /// </summary>
    private bool parking3Used=false,parking2Used=false,parking4Used=false;
    private bool parkingUsed=false;
    /// <summary>
    /// Static; set true when the "Parking" bay is reached and cleared again in Start.
    /// </summary>
    public static bool pizzaboy;
    public static bool c2 = false;
    public GameObject gamecontrol;
    public GameObject targetspot; 
    /// <summary>
    /// Static score of "cars" hits, shown on targetCounter every frame and compared with the
    /// scene's target in Update.
    /// </summary>
    public static int counterScore;

    public GameObject hukIcon;
    private int life = 150;
	public int lifeCount;
    private bool isCollided = false;
	public AudioClip failSound;
    /// <summary>
    /// Set by the first levelComplete run; later runs stop at once.
    /// </summary>
    private bool successStarted;

    void Start()
    {
        counterScore = 0;
        arrow2.SetActive(false);
        parked11 = false;
        parkingUsed = false;
        pizzaboy = false;
        charbost =false;
        GameObject.FindWithTag("pause").SetActive(true);
        levels = Application.loadedLevel;
        // cam is kept so levelComplete can reach its GameDialogs.
        cam = GameObject.FindWithTag("MainCamera").camera;
		successStarted = false;
    }
    void Update()
    {
        targetCounter.text = counterScore.ToString();
        // Targets by scene index: 3 for scenes 3 and 4, 5 for 6 and 7, 8 for 9 and 10, 10 for 12
        // and 13, 12 for 15, 15 for 16. The test needs the exact count, so in scene 6 a score of 5
        // starts levelComplete but a score of 4 does not.
        if (counterScore == 3)
        {
            if (Application.loadedLevel == 3 || Application.loadedLevel == 4)
            {
                StartCoroutine("levelComplete");
            }
        }
        else if (counterScore == 5)
        {
            if (Application.loadedLevel == 6 || Application.loadedLevel == 7)
            {
                StartCoroutine("levelComplete");
            }
        }
        else if (counterScore == 8)
        {
            if (Application.loadedLevel == 9 || Application.loadedLevel == 10)
            {
                StartCoroutine("levelComplete");
            }
        }
        else if (counterScore == 10)
        {
            if (Application.loadedLevel == 12 || Application.loadedLevel == 13)
            {
                StartCoroutine("levelComplete");
            }
        }
        else if (counterScore == 12)
        {
            if (Application.loadedLevel == 15)
            {
                StartCoroutine("levelComplete");
            }
        }
        else if (counterScore == 15)
        {
            if (Application.loadedLevel == 16)
            {
                StartCoroutine("levelComplete");
            }
        }

        // This flag completes the level whatever the score is; starting the coroutine on many
        // frames is absorbed by the successStarted guard.
        if (TimeController.levelCompl)
        { 
            StartCoroutine (
            "levelComplete"
            );
        }

        // Casts 20 units along the vehicle's local down axis and stores any hit in hit.
        Vector3 fwd = transform.TransformDirection(Vector3.up);
        if (Physics.Raycast(transform.position, -fwd, out hit, 20))
        {
        }                                            
    }

    /// <summary>
    /// The branches are separate ifs, not else-ifs, so a collider that matches several of them runs
    /// each one.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (col.collider.tag == "cars")
        {
            // Turning off the target's BoxCollider and CharterScript keeps it from entering the
            // trigger again and scoring twice.
            col.collider.gameObject.GetComponent<BoxCollider>().enabled = false;
            col.collider.gameObject.GetComponent<CharterScript>().enabled = false;
            counterScore++;
            col.collider.gameObject.animation.Play("death");
            Debug.Log("counter value " + counterScore);
            // targetspot is overwritten on each hit; spot copies it before waiting, so two hits
            // within 3 seconds each hide their own object.
            targetspot = col.collider.gameObject;
            StartCoroutine("spot");
        }
        // girl1 completes the level instead of failing it. The crash check in OnCollisionEnter
        // also skips this tag.
        if (col.collider.tag == "girl1")
        {
            rigidbody.isKinematic = true;
            col.collider.gameObject.GetComponent<CharterScript>().enabled = false;
            StartCoroutine("levelComplete");
           
        }
        // girl2, male1 and male2 each play their own death clip and fail the level.
        if (col.collider.tag == "girl2")
        {
            rigidbody.isKinematic = true;
            col.collider.gameObject.animation.Play("deathlady2");
            col.collider.gameObject.GetComponent<CharterScript>().enabled = false;

            StartCoroutine("levelFailed");
        }
        if (col.collider.tag == "male1")
        {
            rigidbody.isKinematic = true;
            col.collider.gameObject.animation.Play("deathboy");
            col.collider.gameObject.GetComponent<CharterScript>().enabled = false;
            StartCoroutine("levelFailed");
        }
        if (col.collider.tag == "male2")
        {
            rigidbody.isKinematic = true;
            col.collider.gameObject.animation.Play("deathboy2");
            col.collider.gameObject.GetComponent<CharterScript>().enabled = false;
            StartCoroutine("levelFailed");
        }
        // Matched by object name, not by tag.
        if (col.collider.name == "destination")
        {

            transform.rigidbody.isKinematic = true;
            StartCoroutine("levelComplete");
        }

        // Disabled MonoBehaviours still receive trigger messages, so parkingUsed is what stops this
        // bay from running a second time after this script disables itself.
        if (col.collider.name == "Parking" && parkingUsed == false)
        {
            // Hides the bay, freezes the vehicle, turns off driving, rotation and this script,
            // then shows destinationPoint.
            col.collider.gameObject.SetActive(false);
            transform.rigidbody.isKinematic = true;
            transform.GetComponent<CarController>().enabled = false;
            transform.GetComponent<Rotation>().enabled = false;
            transform.GetComponent<Detection2>().enabled = false;
            destinationPoint.SetActive(true);
            gamecontrol.SetActive(false);
            pizzaboy = true;
            parkingUsed = true;
        }

        if (col.collider.name == "Parking3" && parking3Used == false)
        {          
            // Snaps to parkingRef's x, z and rotation but keeps the current height. Parking3 then
            // sets TimeController.counter to 2, swaps arrow3 for arrow4, sends SetTar up from the
            // camera and enables parking44.
            transform.position = new Vector3(parkingRef.transform.position.x, transform.position.y, parkingRef.transform.position.z);
            transform.rotation = parkingRef.transform.rotation;
            col.collider.gameObject.SetActive(false);
            TimeController.counter=2;
            transform.rigidbody.isKinematic = true;
            arrow3.SetActive(false);
            arrow4.SetActive(true); 
            GameObject.FindWithTag("MainCamera").SendMessageUpwards("SetTar");
            parking44.SetActive(true);            
            gamecontrol.SetActive(false);
            parking3Used = true;
        }
        // Bays lead on in a chain: Parking2 enables parking33 and arrow3, and Parking3 enables
        // parking44 and arrow4.
        if (col.collider.name == "Parking2" && parking2Used == false)
        {
            transform.position = new Vector3(parkingRef2.transform.position.x, transform.position.y, parkingRef2.transform.position.z);
            transform.rotation = parkingRef2.transform.rotation;
            transform.rigidbody.isKinematic = true;
            gamecontrol.SetActive(false);
            parking33.SetActive(true);
            arrow2.SetActive(false);
            arrow3.SetActive(true);
            col.collider.gameObject.SetActive(false);
            parking2Used = true;
        }
        if (col.collider.name == "Parking4" && parking4Used == false)
        {
            parking44.SetActive(true);
            arrow3.SetActive(false);
            col.collider.gameObject.SetActive(false);
            transform.rigidbody.isKinematic = true;
            gamecontrol.SetActive(false);
            transform.position = new Vector3(parkingRef4.transform.position.x, transform.position.y, parkingRef4.transform.position.z);
            transform.rotation = parkingRef4.transform.rotation;
            parking4Used = true;
        }

        // Uses parkingRef4's pose like Parking4, but completes the level rather than opening
        // another bay.
        if (col.collider.name == "Parking5")
        {
            col.collider.gameObject.SetActive(false);
            transform.rigidbody.isKinematic = true;
            gamecontrol.SetActive(false);
            transform.position = new Vector3(parkingRef4.transform.position.x, transform.position.y, parkingRef4.transform.position.z);
            transform.rotation = parkingRef4.transform.rotation;
            StartCoroutine("levelComplete");
        }

    }

    /// <summary>
    /// Waits before hiding the hit target so its death animation can play. WaitForSeconds runs on
    /// scaled time, so while Time.timeScale is 0 the hide is held back.
    /// </summary>
    IEnumerator spot()
    {
        GameObject hitTarget = targetspot;
        yield return new WaitForSeconds(3);
        hitTarget.SetActive(false);
    }

    /// <summary>
    /// After a one-second delay it freezes the vehicle, plays the complete sound, shows the success
    /// dialog and hides gamecontrol. Setting timeScale to 0 comes last.
    /// </summary>
    IEnumerator levelComplete()
    {
        // Update starts this on every frame while the count holds, so only the first run goes on.
        if (successStarted) yield break;
        successStarted = true;
        yield return new WaitForSeconds(1);
        transform.rigidbody.isKinematic = true;
        audio.clip = completeSound;
        audio.PlayOneShot(completeSound);        
        cam.GetComponent<GameDialogs>().Dia_Success();
        gamecontrol.SetActive(false);
        Time.timeScale = 0;
    }



    /// <summary>
    /// Any contact with a collider not tagged ground, girl1, cars or parkref fails the level.
    /// isCollided blocks repeats until OnCollisionExit clears it; life only appears in the log.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        if (col.collider.tag != "ground" && col.collider.tag != "girl1" && col.collider.tag != "cars" && col.collider.tag !="parkref" && !isCollided)
		{
           
            
            Debug.Log("Bus Takra with Cone "+ life); 
            StartCoroutine("levelFailed");  
            isCollided = true;
        }
		
        if (col.collider.name == "cone")
        {
            Debug.Log("Bus Takra with Cone");
        }
        
    }
    /// <summary>
    /// Freezes the vehicle and turns off its driving, rotation and this script after a short delay.
    /// After two more seconds it shows the failure dialog, stops time and plays failSound.
    /// </summary>
    IEnumerator levelFailed()
    {
        yield return new WaitForSeconds(.02f);

        rigidbody.isKinematic = true;
        transform.GetComponent<CarController>().enabled = false;
        transform.GetComponent<Rotation>().enabled = false;
        transform.GetComponent<Detection2>().enabled = false;
        yield return new WaitForSeconds(2);
        GameObject.FindWithTag("MainCamera").GetComponent<GameDialogs>().Dia_Failed();
        Time.timeScale = 0;
        audio.clip = failSound;
        audio.PlayOneShot(failSound); 
    }

    /// <summary>
    /// Leaving any collider not tagged ground re-arms the crash check above.
    /// </summary>
    void OnCollisionExit(Collision col)
    {

        if (col.collider.tag != "ground")
        {
            isCollided = false;
        }
    }
}
