using UnityEngine;

public class CollisionDetection : MonoBehaviour {
	public GameObject controls;
	public GameObject[] cashAnim;
	public TextMesh tmCash;

	void Start () {
		// reset the data
		destinationReached = false;
		val2 = false;
	}

	/// <summary>
	/// Static: shared by every instance and kept across scene reloads, so Start clears it each run.
	/// </summary>
	static bool destinationReached = false;
	static bool val2 = false;

	void Update () {
	}

	void OnControllerColliderHit (ControllerColliderHit hit) {

		// for debugging: logs a message on console.
		Debug.Log(hit.collider.name);

		// Matched by exact object name; renaming the goal object stops the award.
		if(hit.collider.name == "destination"){
			Debug.Log(hit.collider.name);
			// if destination is not touched before
			if(destinationReached == false){
				// set cash
				PlayerPrefs.SetInt("myCash",PlayerPrefs.GetInt("myCash") + 100);
				tmCash.text = PlayerPrefs.GetInt("myCash").ToString();
				// set the success value and forbid to run the same code again
				destinationReached = true;
				// stop movement of control
				Time.timeScale = 0;
				 // success dialogue
				GameObject.FindWithTag("MainCamera").GetComponent<GameDialogs>().Dia_Success();
				// hide control pad
				controls.SetActive(false);


			}
		}

		// Unguarded, so each hazard hit calls the fail dialog again.
		if(hit.collider.tag == "fail"){
			// call the fail dialogue
			GameObject.FindWithTag("MainCamera").GetComponent<GameDialogs>().Dia_Failed();
			// stop the movement of control
			Time.timeScale = 0;
			// hide the control pad
			controls.SetActive(false);
		}

	}



}
